/*
 * Parses an Atom feed from an XmlReader into the channel's fields and into News items, each with a
 * list of enclosures. RefreshContent walks the document and hands a feed element to ParseDocument,
 * which reads channel-level children up to </feed> and sends each entry it meets to ParseEntry.
 * ParseEntry builds a News from the entry's children and passes it with its enclosures to
 * ProcessParsedNews, unless the entry's id is already a key of mNewsGuid. The feed-level author
 * name is kept in mKnownAuthor and used for entries without an author, so only entries read after
 * the feed's author element receive it. Element names are matched on the reader's qualified name,
 * lowercased.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ConvertUtil = RALVOVIA.CoreLib.ConvertUtil;
using System.IO;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Atom.xml parser - see http://www.ietf.org/rfc/rfc4287
    /// </summary>
    public class AtomContentParser : WebContentSyndicationParser
    {
        /// <summary>
        /// Namespace URIs for Atom 0.3 and Atom 1.0, and the 0.3 version label; the element
        /// matching below compares names only.
        /// </summary>
        private const string VERSION_03 = "http://purl.org/atom/ns#";
        private const string VERSION_1 = "http://www.w3.org/2005/Atom";
        private const string VERSION_03_STRING = "0.3";

        /// <summary>
        /// Feed-level author name, empty until ParseDocument reads an author/name element;
        /// ParseEntry copies it into entries whose own author is empty.
        /// </summary>
        private string mKnownAuthor = String.Empty;

        #region Constructors

        internal AtomContentParser(NewsChannel channel)
            : base(channel)
        { 
        }

        #endregion


        #region Methods

        /// <summary>
        /// Reads the whole document, passing a feed element to ParseDocument and handing any other
        /// start node to ParseEntry as if it were an entry. Any exception ends the read and goes to
        /// the caller: items parsed before the failure stay processed and the rest are dropped.
        /// </summary>
        protected override void RefreshContent(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement ||
                    reader.NodeType == XmlNodeType.Comment ||
                    reader.NodeType == XmlNodeType.XmlDeclaration)
                    continue;

                // ParseDocument consumes everything up to </feed>, so the next Read continues
                // after the feed element.
                if (reader.Name.ToLower() == "feed")
                {
                    ParseDocument(reader);
                    continue;
                }
                else
                {
                    ParseEntry(reader);
                }
            }
        }

        /// <summary>
        /// Fills the channel from the feed element's attributes and children until &lt;/feed&gt;,
        /// passing each entry child to ParseEntry.
        /// </summary>
        private void ParseDocument(XmlReader reader)
        {
            // Only an undefined Ttl is replaced by the session default; a Ttl already set on the
            // channel is kept.
            if (mChannel.Ttl == NewsSession.UndefinedTtl)
                mChannel.Ttl = NewsSession.DefaultTtl;

            // set language
            if (reader.GetAttribute("xml:lang") != null)
                mChannel.Language = reader.GetAttribute("xml:lang");

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.ToLower() == "feed")
                    break;

                if (reader.NodeType == XmlNodeType.Comment)
                    continue;

                switch (reader.Name.ToLower())
                {
                    case "author": // Use only if none to be found in the entries.
                        // Reads up to the next node named author, normally </author>; each name
                        // child found on the way overwrites mKnownAuthor, so the last one wins.
                        while (reader.Read())
                        {
                            if (reader.Name.ToLower() == "author")
                                break;
                            
                            if (reader.Name.ToLower() == "name")
                                mKnownAuthor = ParserUtil.DecodeCharSet(reader.ReadString());                                            
                        }
                        continue;
                    case "link":
                        // At feed level only rel="alternate" with an href sets the channel link; a
                        // link without rel is ignored here, unlike in ParseEntry.
                        string rel = reader.GetAttribute("rel");
                        if (rel != null && rel == "alternate" && reader.GetAttribute("href") != null)
                            mChannel.Link = reader.GetAttribute("href");
                        continue;
                    case "logo":
                        // The logo text is stored as read, without DecodeCharSet.
                        mChannel.ImageUrl = reader.ReadString();
                        continue;
                    case "title":
                        // Only the first title is taken, and a channel that already has a title
                        // keeps it.
                        if (mChannel.Title == string.Empty)
                            mChannel.Title = ParserUtil.DecodeCharSet(reader.ReadString());
                        continue;
                    case "subtitle":
                        // subtitle fills the description only when it is empty, while tagline
                        // always overwrites it, so tagline wins in either order: subtitle then
                        // tagline ends with tagline, and tagline then subtitle skips the subtitle.
                        if (mChannel.Description.Length == 0)
                            mChannel.Description = ParserUtil.DecodeCharSet(reader.ReadString());
                        continue;
                    case "tagline":
                        mChannel.Description = ParserUtil.DecodeCharSet(reader.ReadString());
                        continue;
                    // updated and modified both set LastUpdated, so whichever comes later in the
                    // feed wins.
                    case "updated":
                        mChannel.LastUpdated = ConvertUtil.GetDate(reader.ReadString());
                        continue;
                    case "modified":
                        mChannel.LastUpdated = ConvertUtil.GetDate(reader.ReadString());
                        continue;
                    case "entry":
                        // An exception from one entry is swallowed so the rest of the feed is
                        // still read; the loop resumes from wherever the failed entry left the
                        // reader.
                        try
                        {
                            ParseEntry(reader);
                        }
                        catch { }
                        continue;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Builds one News from the children of an entry up to &lt;/entry&gt;, gathering its
        /// enclosures in a local list; the feed author fills a missing author, and the news is
        /// handed to ProcessParsedNews only if its id was not found in mNewsGuid.
        /// </summary>
        private void ParseEntry(XmlReader reader)
        {
            News news = new News();
            news.ChannelId = mChannel.Id;
            
            List<Enclosure> tempListEnclosures = new List<Enclosure>();
            bool processedNews = true;
            

            // A known entry (processedNews false) is still read to its end tag; it is not saved below.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.ToLower() == "entry")
                    break;

                if (reader.NodeType == XmlNodeType.Comment)
                    continue;

                string name = reader.Name.ToLower();
                switch (name)
                {
                    case "author":
                        while (reader.Read())
                        {
                            if (reader.Name.ToLower() == "author")
                                break;

                            // A later name overwrites an earlier one, so with several author
                            // elements the last name is kept.
                            if (reader.Name.ToLower() == "name")
                                news.Author = ParserUtil.DecodeCharSet(reader.ReadString());
                        }
                        continue;
                    case "content":
                        string type = reader.GetAttribute("type");

                        // A typed content element is handled inside this switch and never reaches
                        // the src check below, so type="image/png" with a src leaves the
                        // description unchanged.
                        if (type != null)
                        {
                            switch (type)
                            {
                                case "text/plain":
                                case "text":
                                    news.Description = ParserUtil.DecodeCharSet(reader.ReadString());
                                    VerifyIfNewsHasImages(news.Description, tempListEnclosures);
                                    continue;
                                case "text/html":
                                case "application/xhtml+xml":
                                case "html":
                                case "xhtml":
                                    // ReadInnerXml keeps the markup of html and xhtml bodies,
                                    // whereas ReadString would drop child elements. It is read from
                                    // a subtree, whose closing leaves the reader on </content>, as
                                    // ReadString does, so the loop's next Read does not skip the
                                    // node after it (</entry> or the next element).
                                    using (XmlReader content = reader.ReadSubtree())
                                    {
                                        content.MoveToContent();
                                        news.Description = ParserUtil.DecodeCharSet(content.ReadInnerXml());
                                    }
                                    VerifyIfNewsHasImages(news.Description, tempListEnclosures);
                                    continue;
                                case "image/png":
                                    continue;
                                default:
                                    continue;
                            }
                        }

                        // Only content without a type attribute gets here; a src attribute turns
                        // the description into a link to that address.
                        string src = reader.GetAttribute("src");

                        if (src != null)
                        {
                            string encodedSrc = HtmlEncode(src);
                            // The address is escaped for both the attribute and the text; for
                            // example src="a?x=1&y=2" gives <a
                            // href="a?x=1&amp;y=2">a?x=1&amp;y=2</a>.
                            news.Description = "<a href=\"" + encodedSrc + "\">" + encodedSrc + "</a>";
                            continue;
                        }

                        // Content with neither type nor src is taken as plain text.
                        news.Description = ParserUtil.DecodeCharSet(reader.ReadString());
                        continue;
                    case "id":
                        // The guid is the raw id text, not decoded.
                        news.Guid = reader.ReadString();
                        // A known id marks the entry as not to be saved, drops the enclosures
                        // collected so far and removes the id from mNewsGuid; the rest of the
                        // entry is still read to </entry>.
                        if (mNewsGuid.ContainsKey(news.Guid))
                        {
                            processedNews = false;
                            tempListEnclosures.Clear();
                            tempListEnclosures.TrimExcess();
                            mNewsGuid.Remove(news.Guid);
                            continue;
                        }
                        continue;
                    case "link":
                        string rel = reader.GetAttribute("rel");

                        if (rel != null)
                        {
                            switch (rel)
                            {
                                case "alternate":
                                    if (reader.GetAttribute("href") != null)
                                        news.Link = reader.GetAttribute("href").Trim();
                                    continue;
                                case "enclosure":
                                    string type2 = (reader.GetAttribute("type") == null) ? String.Empty : reader.GetAttribute("type");
                                    string href2 = (reader.GetAttribute("href") == null) ? String.Empty : reader.GetAttribute("href");

                                    // An enclosure link without href is skipped; a missing type is
                                    // treated as empty.
                                    if (href2.Length == 0)
                                        continue;

                                    // Only an image enclosure found while the list is still empty
                                    // becomes an EmbeddedImageEnclosure; a second image enclosure
                                    // goes through Enclosure.Create like any other type.
                                    if ((tempListEnclosures.Count == 0) && type2.ToLower().IndexOf("image") != -1)
                                    {
                                        tempListEnclosures.Add(new EmbeddedImageEnclosure(mChannel.NewsSectionId, mChannel.Id,
                                            (reader.GetAttribute("title") == null) ? Path.GetFileNameWithoutExtension(reader.GetAttribute("href")) : ParserUtil.DecodeCharSet(reader.GetAttribute("title")), 
                                            href2, 
                                            (reader.GetAttribute("length") == null) ? 0 : Int32.Parse(reader.GetAttribute("length"))
                                            ));
                                    }
                                    else
                                    {
                                        tempListEnclosures.Add(
                                            Enclosure.Create(mChannel.NewsSectionId, mChannel.Id,
                                            (reader.GetAttribute("title") == null) ? Path.GetFileNameWithoutExtension(reader.GetAttribute("href")) : ParserUtil.DecodeCharSet(reader.GetAttribute("title")), 
                                            href2,
                                            type2,
                                            (reader.GetAttribute("length") == null) ? 0 : Int32.Parse(reader.GetAttribute("length"))
                                            ));
                                    }
                                    continue;
                                case "related":
                                case "via":
                                    // The hyperlink takes news.Title as read so far, so a title
                                    // element that comes after this link is not reflected in it.
                                    if (reader.GetAttribute("href") != null)
                                        tempListEnclosures.Add(new HyperlinkEnclosure(mChannel.NewsSectionId, mChannel.Id,
                                            news.Title, 
                                            reader.GetAttribute("href")));
                                    continue;
                                default:
                                    continue;
                            }
                        }

                        // A link without rel also sets the news link; with several such links the
                        // last wins.
                        if (reader.GetAttribute("href") != null)
                            news.Link = reader.GetAttribute("href").Trim();
                        
                        continue;
                    case "updated":
                        // updated and modified both set PubDate; the later one in the entry wins.
                        news.PubDate = ConvertUtil.GetDate(reader.ReadString());
                        continue;
                    case "modified":
                        news.PubDate = ConvertUtil.GetDate(reader.ReadString());
                        continue;
                    case "summary":
                        // summary and content both write Description, so whichever appears later
                        // in the entry is kept.
                        news.Description = ParserUtil.DecodeCharSet(reader.ReadString());
                        continue;
                    case "title":
                        news.Title = ParserUtil.DecodeCharSet(reader.ReadString());
                        continue;
                    default:
                        continue;
                }
            }

            // Cached web contents may not have any author, so we use the one for the section.
            if (news.Author == string.Empty)
                news.Author = mKnownAuthor;

            // An entry without an id element stays processed, as processedNews starts true.
            if (processedNews)
                ProcessParsedNews(news, tempListEnclosures);
        }

        /// <summary>
        /// Escapes the five HTML-special characters; the ampersand is replaced first so the
        /// entities added by the later replacements are not escaped again, e.g. "&lt;" becomes
        /// "&amp;lt;" rather than "&amp;amp;lt;".
        /// </summary>
        private static string HtmlEncode(string value)
        {
            return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")
                .Replace("\"", "&quot;").Replace("'", "&#39;");
        }
        #endregion
    }
}
