/*
 * Imports and exports RSS channel lists in OPML 1.0 format. Import fetches the outline over
 * HTTP(S) or reads a local file, then fills two static caches with the known section titles and
 * the lowercased channel URLs. The parse creates sections and channels and skips any feed URL
 * already present. The caches are cleared in Import's finally block, so the parse helpers only
 * work inside an Import call, and two overlapping imports would share and reset the same caches.
 * Export writes the selected channels of every section that has one as nested outline elements.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	/// <summary>
	/// Opml - http://www.opml.org
	/// </summary>
	public static class OpmlFile
	{
		/// <summary>
		/// Reset by ParseOpmlFile and incremented by CreateNewsChannel; this count is Import's
		/// return value.
		/// </summary>
		private static int totalChannelsImported;
		private static List<string> mExistingUrl;
		private static Dictionary<string, int> mSectionName;
		
		/// <summary>
		/// Import foreign format of rss channels into an RALVOVIA.ChannelsFinder database
		/// </summary>
		/// <param name="fileNameOrUrl">either an OPML 1.0 file or a url to a blogline url</param>
		/// <param name="bloglineUser">bloglin user</param>
		/// <param name="bloglinePwd">bloglin pwd</param>
		public static int Import (string fileNameOrUrl, string bloglineUser, string bloglinePwd)
		{
			XmlDocument doc = new XmlDocument ();
			doc.XmlResolver = null;
			fileNameOrUrl = fileNameOrUrl.Trim ();
			Stream responseStream = null;
			HttpWebRequest request = null;
			HttpWebResponse response = null;
			XmlReader reader = null;
			try
			{
				if (fileNameOrUrl.StartsWith ("http://") || fileNameOrUrl.StartsWith ("https://"))
				{
					request = (HttpWebRequest) WebRequest.Create (fileNameOrUrl);
					request.AllowAutoRedirect = true;
					request.Timeout = Options.HttpWebRequestTimeout;
					request.UserAgent = Options.UserAgent;
					request.KeepAlive = false;

					// Credentials are sent up front only when a user name is given; otherwise the
					// current Windows credentials are offered.
					if (bloglineUser.Length > 0)
					{
						System.Net.NetworkCredential credentials = new System.Net.NetworkCredential (bloglineUser, bloglinePwd);
						request.PreAuthenticate = true;
						request.Credentials = credentials;
					}
					else
					{
						request.Credentials = CredentialCache.DefaultCredentials;
					}
					response = (HttpWebResponse)	request.GetResponse ();

					// try to check an ancoding type from the HTTP header
					Encoding enc = Http.GetEncodingFromHttpHeader	(response.GetResponseHeader ("Content-Type"));

					responseStream = response.GetResponseStream ();

					// The encoding from the Content-Type header is handed to XmlFactory, which
					// decides how the bytes are decoded.
					doc = XmlFactory.CreateDocument (responseStream, ref enc);

					((IDisposable) response).Dispose ();
					// Nulling these after disposal keeps the finally block from disposing or
					// aborting them a second time.
					response = null;
					request = null;
				}
				else
					if (File.Exists (fileNameOrUrl))
						doc.Load (fileNameOrUrl);
					else
						throw new FileNotFoundException ("File not found.", fileNameOrUrl);

				LoadCache ();

				return ParseOpmlFile (doc);
			}
			finally
			{
				if (responseStream != null) 
					responseStream.Close ();
				if (reader != null) 
					reader.Close ();
				if (response != null) 
					((IDisposable) response).Dispose ();
				if (request != null) 
					request.Abort ();

				// Clearing the caches here means any later call into the parse helpers outside
				// Import would find null collections.
				mExistingUrl = null;
				mSectionName = null;
			}
		}

		private static void LoadCache ()
		{
			RecordList<NewsSection> rll = NewsSession.Database.Records<NewsSection>();
			mSectionName = new Dictionary<string, int>(rll.Count);
			foreach (NewsSection rev in rll) 
			{
				// Section titles are matched case-sensitively, and the first section with a given
				// title wins.
				if (!mSectionName.ContainsKey (rev.Title))
					mSectionName.Add (rev.Title, rev.Id);
			}
			RecordList<NewsChannel> rcl = NewsSession.Database.Records<NewsChannel>();
			mExistingUrl = new List<string> (rcl.Count);
			foreach (NewsChannel rcv in rcl) 
			{
				// URLs are stored lowercased so that duplicate checks ignore letter case.
				mExistingUrl.Add (rcv.Url.ToLower ());
			}
		}
		
		private static int ParseOpmlFile (XmlDocument doc)
		{
			totalChannelsImported = 0;
			// Only direct children of body are examined here; deeper levels are handled by
			// ParseOutline.
			XmlNode body = doc.DocumentElement.SelectSingleNode ("body");
			bool importAdded = false;
			NewsSection section = null;

			// extract Sections from OPML content
			foreach (XmlElement element in body.ChildNodes) 
			{
				// A feed placed directly under body goes into one import section, created at the
				// first such feed and named after head's first child, or "Import " plus today's
				// short date when that text is empty.
				if (element.HasAttribute ("xmlUrl") || element.HasAttribute ("url")) 
				{
					if (!importAdded) 
					{
						XmlNode otherNode = doc.DocumentElement.SelectSingleNode ("head");
						if (otherNode.ChildNodes [0].InnerText.Length == 0)
							section = new NewsSection ("Import " + DateTime.Now.ToShortDateString ());
						else
							section = new NewsSection (otherNode.ChildNodes [0].InnerText);

						section.Create (NewsSession.Database);
						importAdded = true;
					}
					
					bool exist = false;
					// xmlUrl is checked before url; a feed whose URL is already known is left out.
					if (element.HasAttribute ("xmlUrl") && mExistingUrl.Contains (element.Attributes ["xmlUrl"].Value.ToLower ()))
						exist = true;
					else
						if (element.HasAttribute ("url") && mExistingUrl.Contains (element.Attributes ["url"].Value.ToLower ()))
							exist = true;
							
					if (!exist)
						CreateNewsChannel (element, section);
				}
				else 
				{
					if (element.HasAttribute ("text")) 
					{
						// An outline without a URL names a section; an existing section with the
						// same title is reused, and an outline with neither text nor title is
						// skipped.
						if (mSectionName.ContainsKey (element.Attributes ["text"].Value))
							section = NewsSession.Database.GetRecord<NewsSection> (mSectionName [element.Attributes ["text"].Value]);
						else												
							section = new NewsSection (element.Attributes ["text"].Value);
					}
					else 
						if (element.HasAttribute ("title")) 
						{
							if (mSectionName.ContainsKey (element.Attributes ["title"].Value))
								section = NewsSession.Database.GetRecord<NewsSection> (mSectionName [element.Attributes ["title"].Value]);
							else
								section = new NewsSection (element.Attributes ["title"].Value);
						}
						else
							continue;

					// Create is called for both the reused and the new section, before any of its
					// channels are created.
					section.Create (NewsSession.Database);
					ParseOutline (section, element);
				}
			}

			return totalChannelsImported;
		}
		private static void ParseOutline (NewsSection section, XmlElement element)
		{
			// add items in the parent to the Section
			foreach (XmlElement e in element) 
			{
				// Nested outlines are flattened, so every feed below a top-level outline lands in
				// that one section.
				if (e.HasChildNodes)
					ParseOutline (section, e);
				else
					if ((e.HasAttribute ("xmlUrl") && mExistingUrl.Contains (e.Attributes ["xmlUrl"].Value.ToLower ()) == false) ||
					    (e.HasAttribute ("url") && mExistingUrl.Contains (e.Attributes ["url"].Value.ToLower ()) == false))
						CreateNewsChannel (e, section);
			}
		}

		private static void CreateNewsChannel (XmlElement element, NewsSection section)
		{
			NewsChannel rss = new NewsChannel ();
			rss.NewsSectionId = section.Id;

			// Unlike the update script, only the exact lowercase value "true" marks a channel as
			// selected.
			rss.Selected = (element.HasAttribute ("selected") && element.Attributes ["selected"].Value == "true");

			if (element.HasAttribute ("text"))
				rss.Title = element.Attributes ["text"].Value;
			else
				if (element.HasAttribute ("title"))
					rss.Title = element.Attributes ["title"].Value;
				else
					rss.Title = "????";

			if (element.HasAttribute ("description"))
				rss.Description = element.Attributes ["description"].Value;

			if (element.HasAttribute ("xmlUrl"))
				rss.Url = element.Attributes ["xmlUrl"].Value;
			else
				rss.Url = element.Attributes ["url"].Value;

			if (element.HasAttribute ("htmlUrl"))
				rss.Link = element.Attributes ["htmlUrl"].Value;
					
			rss.Create (NewsSession.Database);
			totalChannelsImported++;
		}

		/// <summary>
		/// Exports the RSS channels to an OPML file 1.0.
		/// </summary>
		/// <param name="fileName">the path to the file to write into</param>
		public static void Export (string fileName)
		{
			XmlDocument doc = new XmlDocument ();
			XmlElement textNode = null;
			XmlProcessingInstruction pi = doc.CreateProcessingInstruction ("xml", "version='1.0'");
			doc.AppendChild (pi);
			XmlElement outmlNode = doc.CreateElement ("opml");
			outmlNode.SetAttribute ("version", "1.0");
			doc.AppendChild (outmlNode);
			
			XmlElement headNode = doc.CreateElement ("head");
			textNode = doc.CreateElement ("title");
			textNode.InnerText = "RALVOVIA.Times 2006 Sections";
			headNode.AppendChild (textNode);
			outmlNode.AppendChild (headNode);
			
			XmlElement bodyNode = doc.CreateElement ("body");
			outmlNode.AppendChild (bodyNode);
			
			foreach (NewsSection section in NewsSession.Database.Records<NewsSection>()) 
			{
				// Sections without any selected channel are left out of the file entirely.
				if (section.ContainsSelectedChannel ()) 
				{
					XmlElement sectionNode = doc.CreateElement ("outline");
					sectionNode.SetAttribute ("text", section.Title);
					sectionNode.SetAttribute ("type", "rss");
					
					foreach (NewsChannel channel in NewsSession.Database.Records<NewsChannel>(0, section.Id)) 
					{
						if (channel.Selected) 
						{
							XmlElement channelNode = doc.CreateElement ("outline");
							channelNode.SetAttribute ("text", channel.Title);
							channelNode.SetAttribute ("type", "rss");
							// Each channel outline carries text, type, description and xmlUrl,
							// which Import reads back through ParseOutline.
							channelNode.SetAttribute ("description", channel.Description);
							channelNode.SetAttribute ("xmlUrl", channel.Url);
							sectionNode.AppendChild (channelNode);
						}
					}					
					bodyNode.AppendChild (sectionNode);
				}
			}
			
			// Save overwrites any existing file at the given path.
			doc.Save (fileName);
		}
	}
}
