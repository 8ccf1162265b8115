/*
 * Fetches feeds over HTTP with requests built by CreateWebRequest. Parse reads a new feed only up
 * to its first item or entry to fill a fresh NewsChannel with type, title, description, image and
 * ttl, and returns null on any failure. Refresh downloads a known channel again, finds its type if
 * still unknown, and hands the same reader to the Atom, RSS or RDF parser. In its finally block it
 * signals the refresh thread pool, stamps LastUpdated and copies header fields into the channel's
 * database record. ValidCertificatePolicy is installed process-wide each time a request is built.
 */
using System;
using System.Text;
using RALVOVIA.Times.Engine;
using System.IO;
using System.Net;
using System.Xml;
using RALVOVIA.CoreLib;
using System.Windows.Forms;
using System.Web;
using RALVOVIA.Net.Util;

namespace RALVOVIA.Times.Engine
{
    public sealed class WebContentPreParser
    {
        public NewsChannel Parse(int newsSectionId, string url)
        {
            // Empty credentials mean no authentication is set up on the request.
            return this.Parse(newsSectionId, url, string.Empty, string.Empty);
        }

        public NewsChannel Parse(int newsSectionId, string url, string userId, string password)
        {
            NewsChannel channel = new NewsChannel();

            // A non-empty user id switches on both the request credentials and the channel's
            // stored login; a password alone has no effect.
            bool authenticationRequired = (userId.Length > 0) ? true : false;
            HttpWebRequest webRequest = WebContentPreParser.CreateWebRequest(url, authenticationRequired, userId, password);

            if (userId != String.Empty)
            {
                channel.AuthenticationRequired = true;
                channel.UserId = userId;
                channel.Password = password;
            }

            Encoding encoding;
            try
            {
                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    // The charset comes from the Content-Type header; encoding is passed by ref so
                    // the reader helper can replace it.
                    encoding = Http.GetEncodingFromHttpHeader(webResponse.GetResponseHeader("Content-Type"));

                    using (Stream responseStream = webResponse.GetResponseStream())
                    {
                        using (XmlReader reader = StreamUtil.GetXmlTextReader(responseStream, ref encoding))
                        {
                            channel.NewsSectionId = newsSectionId;
                            // ResponseUri reflects redirects, which the request follows, so the
                            // channel keeps the final address.
                            channel.Url = webResponse.ResponseUri.OriginalString;
                            channel.Selected = true;

                            bool validChannelRead = false;
                            bool readImageFromImageNode = false;
                            // readTitle is true only between a <channel> or <feed> start tag and
                            // the first title after it; titles read after that one are skipped.
                            bool readTitle = false;

                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.DocumentType)
                                    continue;

                                // Names are lowercased and end tags pass through the switch too,
                                // which is why the channel case checks IsStartElement: </channel>
                                // turns readTitle off.
                                switch (reader.Name.ToLower())
                                {
                                    case "xml":break;
                                    case "rss":
                                        channel.ChannelType = ChannelType.RSS;
                                        break;
                                    case "feed":
                                        channel.ChannelType = ChannelType.Atom;
                                        readTitle = true;
                                        break;
                                    case "rdf:rdf":
                                    case "rdf:":
                                    case "rdf":
                                        channel.ChannelType = ChannelType.RDF;
                                        break;
                                    case "channel":
                                        if (reader.IsStartElement())
                                            readTitle = true;
                                        else
                                            readTitle = false;
                                        break;
                                    case "title":
                                        if (readTitle == false)
                                            break;

                                        channel.Title = ParserUtil.DecodeCharSet(reader.ReadString());
                                        readTitle = false;
                                        break;
                                    case "description":
                                        // Every description before the first item overwrites the
                                        // previous one, so the last such value is kept.
                                        channel.Description = ParserUtil.DecodeCharSet(reader.ReadString());
                                        break;
                                    case "dc:language":
                                        channel.Language = reader.ReadString();
                                        break;
                                    case "url":
                                        // Only the first url after an RSS <image> start is taken
                                        // as the image address.
                                        if (readImageFromImageNode == false)
                                            break;

                                        channel.ImageUrl = reader.ReadString();
                                        readImageFromImageNode = false;
                                        break;
                                    case "ttl":
                                        // A non-numeric ttl makes int.Parse throw, and Parse then
                                        // returns null.
                                        channel.Ttl = int.Parse(reader.ReadString());
                                        break;
                                    case "image":   // image in rss only
                                        if (channel.ChannelType == ChannelType.RSS)
                                        {
                                            readImageFromImageNode = true;
                                        }
                                        else if (channel.ChannelType == ChannelType.RDF)
                                        {
                                            // RDF images give their address in an attribute:
                                            // rdf:resource is preferred, and rdf:about is the
                                            // fallback.
                                            if (reader.GetAttribute("rdf:resource") != null)
                                                channel.ImageUrl = reader.GetAttribute("rdf:resource");
                                            else if (reader.GetAttribute("rdf:about") != null)
                                                channel.ImageUrl = reader.GetAttribute("rdf:about");
                                        }
                                        break;
                                    case "logo": // image in atom only
                                        if (channel.ChannelType == ChannelType.Atom)
                                            channel.ImageUrl = reader.ReadString();
                                        break;
                                    case "entry": // atom
                                    case "item":
                                        validChannelRead = true;
                                        break;
                                    default:
                                        break;
                                }

                                // Stops at the first item or entry; the rest of the feed is not
                                // read.
                                if (validChannelRead)
                                    break;
                            }

                            if (channel.ImageUrl.Length > 0)
                                channel.Image = ImagesProcessorEngine.AcquireImage(channel.ImageUrl);

                            if (channel.Ttl == NewsSession.UndefinedTtl)
                                channel.Ttl = NewsSession.DefaultTtl;

                            return channel;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        public void Refresh(NewsChannel channel)
        {
            // A null channel is ignored; nothing is signaled or stored.
            if (channel == null)
                return;

            HttpWebRequest webRequest = CreateWebRequest(channel.Url, channel.AuthenticationRequired, channel.UserId, channel.Password);

            bool downloadErrored = false;
            try
            {

                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    Encoding encoding = Http.GetEncodingFromHttpHeader(webResponse.GetResponseHeader("Content-Type"));

                    using (Stream responseStream = webResponse.GetResponseStream())
                    {
                        using (XmlReader reader = StreamUtil.GetXmlTextReader(responseStream, ref encoding))
                        {
                            // DetermineChannelType leaves the reader on the root element, and the
                            // chosen parser continues reading from there.
                            if (channel.ChannelType == ChannelType.Unknown)
                                channel.ChannelType = this.DetermineChannelType(reader);

                            channel.Url = webResponse.ResponseUri.OriginalString;
                            // The ETag is null when the response has no such header.
                            channel.Etag = webResponse.Headers["ETag"];

                            switch (channel.ChannelType)
                            {
                                case ChannelType.Atom:
                                    AtomContentParser atomParser = new AtomContentParser(channel);
                                    atomParser.Refresh(reader);
                                    break;
                                case ChannelType.RSS:
                                    RssContentParser rssParser = new RssContentParser(channel);
                                    rssParser.Refresh(reader);
                                    break;
                                case ChannelType.RDF:
                                    RdfContentParser rdfParser = new RdfContentParser(channel);
                                    rdfParser.Refresh(reader);
                                    break;
                                // An unknown type parses nothing, yet the finally block still
                                // counts the refresh as successful and stamps LastUpdated.
                                default:
                                    break;
                            }
                        }
                    }
                    // Clearing webRequest after a complete read keeps the finally block from
                    // aborting it.
                    webRequest = null;
                }
            }
            catch (WebException webException)
            {
                // A 304 reply or a timeout is not an error when the channel already has news: the
                // exception is swallowed and LastUpdated becomes now. With NewsQty 0, LastUpdated
                // is reset to MinValue and the exception is rethrown after finally runs.
                if (webException.Message.IndexOf("304") >= 0 || webException.Status == WebExceptionStatus.Timeout)
                {
                    if (channel.NewsQty == 0)
                    {
                        channel.LastUpdated = DateTime.MinValue;
                        // Set before rethrowing so the finally block does not overwrite MinValue
                        // with the current time.
                        downloadErrored = true;
                        throw webException;
                    }
                }
                else
                    downloadErrored = true;
            }
            catch (Exception)
            {
                // Other failures, including parser exceptions such as InvalidRssDocumentException,
                // are swallowed; LastUpdated then keeps its earlier value.
                downloadErrored = true;
            }
            finally
            {
                // Runs on success and failure alike; the pool is signaled unless the channel is
                // already marked Signaled.
                if (channel.Signaled == false)
                    NewsSession.ThreadPoolRefresh.Signal(channel.Id, channel.NewsSectionId);

                if (downloadErrored == false)
                    channel.LastUpdated = DateTime.Now;

                // The record is read again from the database, so a channel that is no longer
                // selected is not written back; only the listed fields are copied, and an
                // undefined ttl is stored as the default.
                NewsChannel newChannel = NewsSession.Database.GetRecord<NewsChannel>(channel.Id);
                if (newChannel.Selected)
                {
                    newChannel.ChannelType = channel.ChannelType;
                    newChannel.Url = channel.Url;
                    newChannel.Etag = channel.Etag;
                    newChannel.Language = channel.Language;
                    newChannel.Link = channel.Link;
                    newChannel.ImageUrl = channel.ImageUrl;
                    newChannel.Title = channel.Title;
                    newChannel.LastUpdated = channel.LastUpdated;
                    newChannel.PubDate = channel.PubDate;
                    newChannel.Ttl =  channel.Ttl == NewsSession.UndefinedTtl ? NewsSession.DefaultTtl : channel.Ttl;
                    newChannel.Url = channel.Url;
                    newChannel.DownloadsImages = channel.DownloadsImages;
                    newChannel.Update();
                }



                // Only a request whose response was not fully processed is aborted.
                if (webRequest != null)
                    webRequest.Abort();
            }
        }

        /// <summary>
        /// Reads forward until the first node named rss, feed or an rdf form and stops on it; if
        /// none appears, the whole stream is consumed and Unknown is returned.
        /// </summary>
        private ChannelType DetermineChannelType(XmlReader reader)
        {
            bool validChannelRead = false;
            ChannelType channelType = ChannelType.Unknown;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.DocumentType)
                    continue;

                switch (reader.Name.ToLower())
                {
                    case "rss":
                        channelType = ChannelType.RSS;
                        validChannelRead = true;
                        break;
                    case "feed":
                        channelType = ChannelType.Atom;
                        validChannelRead = true;
                        break;
                    case "rdf:rdf":
                    case "rdf:":
                    case "rdf":
                        channelType = ChannelType.RDF;
                        validChannelRead = true;
                        break;
                    default:
                        break;
                }
                if (validChannelRead)
                    break;
            }
            return channelType;
        }

        /// <summary>
        /// Builds a request that follows redirects, closes its connection after the response, and
        /// uses the configured timeout and user agent; with authentication, it sets the credentials
        /// and PreAuthenticate.
        /// </summary>
        public static HttpWebRequest CreateWebRequest(string url, bool authenticationRequired, string userId, string password)
        {
            HttpWebRequest webRequest = Http.GetHttpWebRequest(url);
            webRequest.AllowWriteStreamBuffering = false;

            if (authenticationRequired)
            {
                NetworkCredential n = new NetworkCredential(userId, password);
                webRequest.PreAuthenticate = true;
                webRequest.Credentials = n;
            }

            // CertificatePolicy is a static, process-wide setting, so each call replaces the
            // policy for every HTTPS request in the process, not only this one.
            ServicePointManager.CertificatePolicy = new ValidCertificatePolicy();

            webRequest.AllowAutoRedirect = true;
            webRequest.Timeout = ApplicationOptions.HttpWebRequestTimeout;
            webRequest.UserAgent = Options.UserAgent;
            webRequest.KeepAlive = false;

            return webRequest;
        }
    }

    /// <summary>
    /// Accepts a server certificate only when the reported problem code is 0, meaning no validation
    /// error; any nonzero code rejects it.
    /// </summary>
    public class ValidCertificatePolicy : ICertificatePolicy
    {
        public ValidCertificatePolicy()
        { }

        public bool CheckValidationResult(ServicePoint sp, System.Security.Cryptography.X509Certificates.X509Certificate cert, WebRequest req, int problem)
        {
            return problem == 0;
        }
    }
}
