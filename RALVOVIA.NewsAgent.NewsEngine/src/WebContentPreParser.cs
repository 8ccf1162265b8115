/*
 * Downloads syndication feeds over HTTP. Parse fetches a new URL and reads the XML forward-only,
 * stopping at the first item, entry or icon element, to fill in a preview channel with its type,
 * title, description, language and image. It returns null on any failure. Refresh downloads a
 * known channel again, sending its stored date and ETag. It loads the whole document, updates the
 * URL, encoding and ETag, works out the format if it is still unknown, and hands the document to
 * the parser for that format. Errors in Refresh are swallowed.
 */
#region Using Directives
using System;
using System.IO;
using System.Web;
using System.Net;
using System.Xml;
using System.Text;
#endregion

namespace RALVOVIA.NewsAgent.NewsEngine
{
	/// <summary>
	/// Defines static methods used to parse web content and create 
	/// instances of the RALVOVIA.NewsAgent.NewsEngine.NewsChannel class.
	/// </summary>
	public sealed class WebContentPreParser
	{

		/// <summary>
		/// Parses a web syndication channel at the specified URL
		/// and creates a new NewsChanel instance containing
		/// a preview of the channel.
		/// For improved performance for authenticated channels
		/// use Parse(string url, string userId, string password)
		/// </summary>
		public NewsChannel Parse(int newsSectionId, string url) {
			// Empty credentials make the request use the default credentials.
			return this.Parse(newsSectionId, url, string.Empty, string.Empty);
		}

		public NewsChannel Parse(int newsSectionId, string url, string userId, string password) {
			NewsChannel channel = new NewsChannel();

			// The trimmed URL must be absolute; otherwise null is returned.
			Uri uri;
			// An invalid URL returns null before any request is made.
			if(!Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri))
				return null;
			HttpWebRequest webRequest = (HttpWebRequest) WebRequest.Create(uri);
			HttpWebResponse webResponse = null;
			XmlReader reader = null;
			Stream responseStream = null;
			webRequest.AllowWriteStreamBuffering = false;

			// set credential information
			if(userId != string.Empty) {
				NetworkCredential credential = new NetworkCredential(userId, password);
				webRequest.PreAuthenticate = true;
				webRequest.Credentials = credential;
				// Stored on the channel so that Refresh can send the same credentials later.
				channel.AuthenticationRequired = true;
				channel.UserId = userId;
				channel.Password = password;
			}
			else
				webRequest.Credentials = CredentialCache.DefaultCredentials;

			// This sets the process-wide certificate policy, so it applies to every later request,
			// not just this one.
			System.Net.ServicePointManager.CertificatePolicy = new ValidCertificatePolicy();
			webRequest.AllowAutoRedirect = true;
			webRequest.Timeout = Options.HttpWebRequestTimeout;
			webRequest.UserAgent = Options.UserAgent;
			webRequest.KeepAlive = false;
			Encoding designatedEncoding;

			bool readyForParsing = false;

			bool imageSpottedOnCurrentStackLocation = false;
			bool channelSpotedOnCurrentDepth = false;
			try {
				webResponse = (HttpWebResponse) webRequest.GetResponse();
				// Takes the charset from Content-Type, e.g. "text/xml; charset=utf-8" gives
				// "utf-8"; without a charset, or with an unknown name, the encoding is null.
				designatedEncoding = Http.GetEncodingFromHttpHeader(webResponse.GetResponseHeader("Content-Type"));
				responseStream = webResponse.GetResponseStream();
				reader = XmlFactory.CreateTextReader(responseStream, designatedEncoding);
				channel.NewsSectionId = newsSectionId;
				// ResponseUri is the address after any redirects, so the final URL is the one
				// stored.
				channel.Url = webResponse.ResponseUri.OriginalString;
				channel.Selected = true;
				webResponse.Dispose();
				webResponse = null;
				

				while(reader.Read()) 
				{
					// Ignore DTD
					if(reader.NodeType != XmlNodeType.DocumentType) 
					{
						// Names are matched in lower case with their prefix, so "rdf:RDF" matches
						// "rdf:rdf".
						switch(reader.Name.ToLower()) 
						{
							case "xml":
								if(reader.GetAttribute("encoding") != null) 
								{
									// Refresh later prefers this declared encoding over the HTTP
									// header.
									channel.Encoding = reader.GetAttribute("encoding");
								}
								break;
							case "rss":
								channel.ChannelType = ChannelType.RSS;
								break;
								
							case "feed":
								channel.ChannelType = ChannelType.Atom;
								// Lets the first title inside an Atom feed become the channel
								// title.
								channelSpotedOnCurrentDepth = true;
								break;
							case "rdf:rdf":
							case "rdf:":
							case "rdf":
								channel.ChannelType = ChannelType.RDF;
								break;
							case "channel":
								// The start tag of channel arms the title capture and its end tag
								// disarms it.
								if(reader.IsStartElement())
								{
									channelSpotedOnCurrentDepth = true;
								}
								else
								{
									channelSpotedOnCurrentDepth = false;
								}
								break;
							case "title":
								if(!channelSpotedOnCurrentDepth)
								{
									break;
								}
								channel.Title = ParserUtil.DecodeCharSet(reader.ReadString());
								// Cleared after the first match, so later titles, such as those of
								// the image or items, are ignored.
								channelSpotedOnCurrentDepth = false;
								break;
								
							case "description":
								// Not gated, so each description read before the loop stops
								// overwrites the previous one.
								channel.Description = ParserUtil.DecodeCharSet(reader.ReadString());
								break;
								
							case "dc:language":
								channel.Language = reader.ReadString();
								break;
								
							case "url":
								if(!imageSpottedOnCurrentStackLocation)
								{
									break;
								}
								channel.ImageUrl = reader.ReadString();
								imageSpottedOnCurrentStackLocation = false;
								break;
								
							case "image":
								if(channel.ChannelType == ChannelType.RSS)
								{
									// An RSS image URL is taken only from a url element read after
									// an image element.
									imageSpottedOnCurrentStackLocation = true;
								}
								else if (channel.ChannelType == ChannelType.RDF)
								{
									// RDF gives the image as an attribute: rdf:resource is tried
									// first, then rdf:about.
									if(reader.GetAttribute("rdf:resource") != null)
									{
										channel.ImageUrl = reader.GetAttribute("rdf:resource");
									}
									else if(reader.GetAttribute("rdf:about") != null)
									{
										channel.ImageUrl = reader.GetAttribute("rdf:about");
									} 
								}
								break;
							
							case "logo":
								if(channel.ChannelType != ChannelType.Atom)
								{
									break;
								}
								channel.ImageUrl = reader.Value;
								break;
								
							// Got enough here breakout.
							case "icon": 
							case "entry":
							case "item":
								// The first item, entry or icon ends the scan, so nothing after it
								// is read.
								readyForParsing = true;
								break;
						}
					}
	
					if (readyForParsing)
					{
						break;
					}
				}
				
				if(channel.ImageUrl.Length > 0)
					channel.Image = ImagesProcessorEngine.AcquireImage(channel.ImageUrl);

				return channel;
			}
			catch (Exception)
			{
				// Any network, XML or image error gives the same null result as an invalid URL.
				return null;
			}
			finally
			{
				if(webResponse != null)
					webResponse.Dispose();
				if (reader != null)
					reader.Close();
				if (responseStream != null)
					responseStream.Close();
			}
		}

		public void Refresh(NewsChannel channel) {
			if(channel == null) return;

			HttpWebRequest request = null;
			HttpWebResponse response = null;
			Stream responseStream = null;

			try {
				// A malformed stored URL throws here, and the swallowing catch leaves the channel
				// unchanged.
				Uri uri = new Uri(channel.Url.Trim());
				request = (HttpWebRequest) WebRequest.Create(uri);
				if(channel.AuthenticationRequired) {
					NetworkCredential credential = new NetworkCredential(channel.UserId, channel.Password);
					request.PreAuthenticate = true;
					request.Credentials = credential;
				}
				else
					request.Credentials = CredentialCache.DefaultCredentials;

				System.Net.ServicePointManager.CertificatePolicy = new ValidCertificatePolicy();
				request.AllowAutoRedirect = true;
				request.KeepAlive = false;
				request.Timeout = Options.HttpWebRequestTimeout;
				// Conditional GET: a 304 Not Modified answer makes GetResponse throw a
				// WebException, which is caught, so the channel is left as it was.
				request.IfModifiedSince = channel.LastUpdated;
				request.Headers.Add("If-None-Match",channel.Etag);
				request.UserAgent = Options.UserAgent;

				response = (HttpWebResponse) request.GetResponse();
				Encoding documentEncoding = null;
				XmlDocument doc = null;

				if (channel.Encoding.Length > 0)
				{
					try 
					{
						// An unrecognised name leaves documentEncoding null, so CreateDocument
						// gets no encoding.
						documentEncoding = Encoding.GetEncoding (channel.Encoding);
					}
					catch 
					{
						// bad encoding specified? just let the guess stand 
					}
				}
				else
				{
					documentEncoding = Http.GetEncodingFromHttpHeader(response.GetResponseHeader("Content-Type"));
				}
				
				responseStream = response.GetResponseStream();
				// The encoding is passed by reference and may be replaced; its WebName is stored
				// below for the next refresh.
				doc = XmlFactory.CreateDocument(responseStream, ref documentEncoding);
				responseStream.Close();
				responseStream = null;
				
				if (documentEncoding != null)
				{
					channel.Encoding = documentEncoding.WebName;
				}

				// Setup channel meta
				channel.Url				= response.ResponseUri.OriginalString;
				channel.LastBuildDate	= response.LastModified;
				// Saved so the next Refresh can send it as If-None-Match.
				channel.Etag			= response.Headers["ETag"];
				response.Dispose();
				response = null;
				request = null;

				// A type that still resolves to Unknown matches no case below, so nothing is
				// parsed.
				if(channel.ChannelType == ChannelType.Unknown)
				{
					channel.ChannelType = this.DetermineChannelType(doc);
				}
				switch (channel.ChannelType) 
				{
					case ChannelType.Atom:
						AtomContentParser atomParser = new AtomContentParser(channel);
						atomParser.Refresh(doc);
						break;
					case ChannelType.RSS:
						RssContentParser rssParser = new RssContentParser(channel);
						rssParser.Refresh(doc);
						break;
					case ChannelType.RDF:
						RdfContentParser rdfParser = new RdfContentParser(channel);
						rdfParser.Refresh(doc);
						break;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// The request is still set only when the code failed before the response was
				// handled, so only then is it aborted.
				if(request != null)
					request.Abort();
				if(response != null)
					response.Dispose();
				if(responseStream != null)
					responseStream.Close();
			}
		}
		
		private ChannelType DetermineChannelType(XmlDocument doc) 
		{
			// Only the root element decides: "rss" gives RSS, "feed" gives Atom, the rdf names
			// give RDF, and anything else gives Unknown.
			switch (doc.DocumentElement.Name.ToLower())
			{
				case "rss":
					return ChannelType.RSS;
				case "feed":
					return ChannelType.Atom;
				case "rdf:rdf":
				case "rdf:":
				case "rdf":
					return ChannelType.RDF;
			}
			
			return ChannelType.Unknown;
		}
	}
}
