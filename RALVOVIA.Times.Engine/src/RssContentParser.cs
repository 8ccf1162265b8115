/*
 * Reads an RSS document into the NewsChannel in mChannel, a field of the base parser.
 * RefreshContent starts a single scan of the stream in ProcessChannelElement, which sets channel
 * fields from elements outside items and hands each item to ProcessItemElement. That method builds
 * a News and its enclosure list and passes them to ProcessParsedNews unless the item's guid is
 * already a key in mNewsGuid, a keyed collection from the base parser.
 */
using System;
using System.Collections.Generic;
using RALVOVIA.CoreLib;
using RALVOVIA.Times.Engine;
using System.Xml;
using System.IO;
using RALVOVIA.Net.Util;

namespace RALVOVIA.Times.Engine
{
    public class RssContentParser : WebContentSyndicationParser
    {
        internal RssContentParser(NewsChannel channel)
            : base(channel)
        {
        }

        /// <summary>
        /// Skips closing tags, comments and the XML declaration, then hands the rest of the stream
        /// to the channel scan. Any exception, including the wrapped one thrown by that scan, goes
        /// to the caller, so a broken feed is no finished refresh.
        /// </summary>
        protected override void RefreshContent(XmlReader reader)
        {
            // The first node that is not an end tag, comment or declaration, normally the root
            // element, starts the scan; that scan reads to the end of the stream, so this loop
            // then stops.
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.Comment
                    && reader.NodeType != XmlNodeType.XmlDeclaration)
                {
                    this.ProcessChannelElement(reader);
                }
            }
        }

        private void ProcessChannelElement(XmlReader reader)
        {
            try
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.Comment)
                    {
                        // Names are lowercased, so "pubDate" matches "pubdate". Item and image
                        // contents are consumed by their own loops. For the other names a repeated
                        // element overwrites the earlier value, except title, which is kept once
                        // set, and ttl, which is kept once defined.
                        switch (reader.Name.ToLower())
                        {
                            case "channel":
                                break;
                            case "title":
                                if (mChannel.Title.Length == 0)
                                    mChannel.Title = ParserUtil.DecodeCharSet(reader.ReadString());
                                break;
                            case "link":
                                mChannel.Link = reader.ReadString();
                                break;
                            case "description":
                                mChannel.Description = ParserUtil.DecodeCharSet(reader.ReadString());
                                break;
                            case "language":
                                mChannel.Language = reader.ReadString();
                                break;
                            case "pubdate":
                                mChannel.PubDate = ConvertUtil.GetDate(reader.ReadString());
                                break;
                            case "ttl":
                                // A non-numeric ttl makes Convert.ToInt32 throw, which ends the
                                // whole scan through the catch below.
                                if (mChannel.Ttl == NewsSession.UndefinedTtl)
                                    mChannel.Ttl = Convert.ToInt32(reader.ReadString().Trim());
                               break;
                            case "image":
                                // Reads up to </image> and keeps only the url child's text, so the
                                // image's own title and link never reach the channel fields.
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name.ToLower() == "image")
                                        break;

                                    if (reader.Name.ToLower() == "url")
                                        mChannel.ImageUrl = reader.ReadString();
                                }
                                break;
                            case "item":
                                // Exceptions from one item are swallowed so later items are still
                                // read; a non-numeric enclosure length, for instance, loses only
                                // that item.
                                try
                                {
                                    this.ProcessItemElement(reader);
                                }
                                catch
                                {
                                }
                                break;
                        }
                    }
                }
                // Reached when the stream ends; a feed without ttl gets the session default.
                if (mChannel.Ttl == NewsSession.UndefinedTtl)
                    mChannel.Ttl = NewsSession.DefaultTtl;
            }
            catch (Exception e)
            {
                // The original failure is kept as the inner exception.
                throw new InvalidRssDocumentException(ChannelType.RSS, "Error processing RSS channel", e);
            }
        }

        private void ProcessItemElement(XmlReader reader)
        {
            News news = new News();
            news.ChannelId = mChannel.Id;

            List<Enclosure> enclosures = new List<Enclosure>();
            // Set once content:encoded supplies text, so a later description cannot replace it; a
            // description read earlier is overwritten by content:encoded instead.
            bool descriptionLoaded = false;

            bool valid = true;
            // A duplicate guid marks the item invalid; the loop still reads up to the item's
            // closing tag.
            while (reader.Read())
            {
                // Without a closing </item> the loop runs to the end of the stream.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.ToLower() == "item")
                    break;

                if (reader.NodeType != XmlNodeType.Comment)
                {
                    switch (reader.Name.ToLower())
                    {
                        case "title":
                            news.Title = ParserUtil.DecodeCharSet(reader.ReadString());
                            break;
                        case "link":
                            news.Link = reader.ReadString().Trim();
                            break;
                        case "description":
                            // With FullContent set, neither description nor content:encoded is
                            // read; RefreshWithFullContent fills the item after the loop.
                            if (descriptionLoaded || mChannel.FullContent)
                                break;
                            news.Description = ParserUtil.DecodeCharSet(reader.ReadString());
                            VerifyIfNewsHasImages(news.Description, enclosures);
                            break;
                        case "content:encoded":
                            if (mChannel.FullContent)
                                break;
                            string encodedContent = ParserUtil.DecodeCharSet(reader.ReadString());
                            // Empty encoded content is ignored, leaving any description already
                            // read.
                            if (encodedContent.Length == 0)
                                break;
                            news.Description = encodedContent;
                            VerifyIfNewsHasImages(news.Description, enclosures);
                            descriptionLoaded = true;
                            break;
                        case "omn:thumbnail":
                            // Thumbnails are added with an empty file name and a length of 0.
                            enclosures.Add(new ImageEnclosure(mChannel.NewsSectionId, mChannel.Id, String.Empty, reader.ReadString(), 0));
                            break;
                        case "author":
                            news.Author = ParserUtil.DecodeCharSet(reader.ReadString());
                            break;
                        case "enclosure":
                            string url = reader.GetAttribute("url");
                            int len;
                            // An absent length becomes Int32.MaxValue; a non-numeric one makes
                            // int.Parse throw, and the item is not stored.
                            if (reader.GetAttribute("length") != null)
                                len = int.Parse(reader.GetAttribute("length"));
                            else
                                len = Int32.MaxValue;

                            string fileName = String.Empty;
                            if (url != null)
                            {
                                string type = reader.GetAttribute("type");
                                fileName = Path.GetFileNameWithoutExtension(url);

                                if (type == null || type.Length == 0)
                                    type = Enclosure.DetermineTypeFromFileName(url);

                                // Only an image seen while the list is still empty becomes an
                                // EmbeddedImageEnclosure, e.g. url "photos/a.jpg" with type
                                // "image/jpeg" gives one named "a". Other types go through
                                // Enclosure.Create, and an empty type adds nothing.
                                if (enclosures.Count == 0 && type.ToLower().IndexOf("image") != -1)
                                    enclosures.Add(new EmbeddedImageEnclosure(mChannel.NewsSectionId, mChannel.Id, fileName, url, len));
                                else if (type.Length > 0)
                                    enclosures.Add(Enclosure.Create(mChannel.NewsSectionId, mChannel.Id, fileName, url, type, len));
                            }
                            else
                            {
                                url = reader.ReadString();
                                if (url.StartsWith(@"url=""")) 
                                {
                                    // Strips the leading url=" and the final quote: url="a.mp3"
                                    // has 11 characters, and Substring(5, 5) gives a.mp3.
                                    url = url.Substring(5, url.Length - 6);
                                    fileName = Path.GetFileNameWithoutExtension(url);

                                    enclosures.Add(Enclosure.Create(mChannel.NewsSectionId, mChannel.Id, fileName, url, Enclosure.DetermineTypeFromFileName(url), len));
                                }
                            }

                            break;
                        case "guid":
                            news.Guid = reader.ReadString();
                            if (mNewsGuid.ContainsKey(news.Guid))
                            {
                                valid = false;
                                // The discarded item's enclosures are cleared and the list's
                                // capacity is released, and the guid is taken out of mNewsGuid.
                                enclosures.Clear();
                                enclosures.TrimExcess();
                                mNewsGuid.Remove(news.Guid);
                            }
                            break;
                        case "pubdate":
                            news.PubDate = ConvertUtil.GetDate(reader.ReadString());
                            break;
                    }
                }
            }

            // Full-content refresh runs for every item before the validity check; only items that
            // passed the guid check reach ProcessParsedNews.
            if (mChannel.FullContent)
                this.RefreshWithFullContent(news);

            if (valid)
                this.ProcessParsedNews(news, enclosures);
        }
    }
}
