/*
 * Imports OPML outlines from a URL or a local file into NewsSection and NewsChannel records, and
 * exports sections with selected channels back to OPML. The whole-database variants also write and
 * read application Options as extra elements under head. Import loads the XML and calls LoadCache
 * to fill the static section-title and URL lookups. ParseOpmlFile then walks body, with
 * ParseOutline and CreateNewsChannel doing the nested work. Those static fields are valid only
 * between LoadCache and Import's finally block, which nulls them. Channel URLs are matched
 * case-insensitively by lower-casing both sides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Text;
using RALVOVIA.CoreLib;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
	public static class OpmlFile
	{
		#region Constants
		/// <summary>
		/// Element names for the Options values that ExportWholeDatabase places in head.
		/// ImportWholeDatabase switches on the same constants, so renaming one changes the file
		/// format in both directions.
		/// </summary>
		private const string SETTINGS_Alien6Root = "Alien6Root";
		private const string SETTINGS_FullScreen = "FullScreen";
		private const string SETTINGS_ShowBrowsedNews = "ShowBrowsedNews";
		private const string SETTINGS_ShowIconBar = "ShowIconBar";
		private const string SETTINGS_ShowNewsAuthors = "ShowNewsAuthors";
		private const string SETTINGS_MergeSectionHeadlines = "MergeSectionHeadlines";
		private const string SETTINGS_FontSize = "FontSize";
		private const string SETTINGS_DailyCheckInterval = "DailyCheckInterval";
		private const string SETTINGS_LastUpdateId = "LastUpdateId";
		private const string SETTINGS_SpeaksEnglish = "SpeaksEnglish";
		private const string SETTINGS_SpeaksFrench = "SpeaksFrench";
		private const string SETTINGS_BloglineRememberMe = "BloglineRememberMe";
		private const string SETTINGS_BlogLineEMail = "BlogLineEMail";
		private const string SETTINGS_BlogLinePassword = "BlogLinePassword";
		private const string SETTINGS_AllowAutomaticCommunication = "AllowAutomaticCommunication";
		private const string SETTINGS_WakeWifiOnManualRequest = "WakeWifiOnManualRequest";
		private const string SETTINGS_LastUpdateCheck = "LastUpdateCheck";
		private const string SETTINGS_RefreshThreadsQty = "RefreshThreadsQty";
		private const string SETTINGS_ImagesDownloadThreadsQty = "ImagesDownloadThreadsQty";
		private const string SETTINGS_FilesDownloadThreadsQty = "FilesDownloadThreadsQty";
		private const string SETTINGS_RefreshThreadInterval = "RefreshThreadInterval";
		private const string SETTINGS_DownloadNewsImages = "DownloadNewsImages";
		private const string SETTINGS_MaxEnclosureSize = "MaxEnclosureSize";
		private const string SETTINGS_FullManual = "FullManual";
		#endregion Constants
		
		#region Data Members
		/// <summary>
		/// Reset at the start of ParseOpmlFile and incremented only in CreateNewsChannel; it is the
		/// value Import returns.
		/// </summary>
		private static int totalChannelsImported;
		/// <summary>
		/// Lower-cased URLs of the channels that were in the database when LoadCache ran; records
		/// created during the import are not added.
		/// </summary>
		private static List<string> mExistingUrl;
		/// <summary>
		/// Maps a section title to its id; when titles repeat, the first section found wins.
		/// </summary>
		private static Dictionary<string, int> mSectionName;
		#endregion Data Members

		#region Methods
		public static int Import(string fileNameOrUrl, string bloglineUser, string bloglinePwd)
		{
			XmlDocument doc = new XmlDocument();
			// Charge the XmlDocument from a url or from a file
			fileNameOrUrl = fileNameOrUrl.Trim();
			Stream stream = null;
			HttpWebRequest request = null;
			HttpWebResponse response = null;
			XmlReader xr = null;
			try
			{
				// Only these two case-sensitive prefixes count as a URL; anything else is tried as
				// a file path. If no such file exists, doc stays empty and ParseOpmlFile fails on
				// its missing root element.
				if (fileNameOrUrl.StartsWith("http://") || fileNameOrUrl.StartsWith("https://"))
				{
					request = RALVOVIA.Net.Util.Http.GetHttpWebRequest(fileNameOrUrl);
					request.AllowAutoRedirect = true;
					request.Timeout = ApplicationOptions.HttpWebRequestTimeout;
					request.UserAgent = Options.UserAgent;
					request.KeepAlive = false;
					// Credentials are attached only when a user name is given.
					if (bloglineUser.Length > 0)
					{
						NetworkCredential myNetworkCredential = new NetworkCredential(bloglineUser, bloglinePwd);
						request.PreAuthenticate = true;
						request.Credentials = myNetworkCredential;
					}
					response = (HttpWebResponse)request.GetResponse();
					// The charset from the Content-Type header is handed to XmlFactory by
					// reference; the file branch below passes null instead.
					Encoding encoding = RALVOVIA.Net.Util.Http.GetEncodingFromHttpHeader(response.GetResponseHeader("Content-Type"));
					stream = response.GetResponseStream();
					doc = XmlFactory.CreateDocument(stream, ref encoding);
                    response.Close();
					// Nulling these tells the finally block that the request completed, so it
					// neither closes the response again nor aborts the request.
					response = null;
					request = null;
				}
				else if (File.Exists(fileNameOrUrl))
				{
					FileStream fs = new FileStream(fileNameOrUrl, FileMode.Open, FileAccess.Read, FileShare.Read);
					Encoding encoding = null;
					doc = XmlFactory.CreateDocument(fs, ref encoding);
					fs.Close();
				}
				// LoadCache must run before parsing, since the parse helpers read mExistingUrl and
				// mSectionName.
				LoadCache();
				return ParseOpmlFile(doc);
			}
			finally
			{
				if (stream != null) stream.Close();
				if (xr != null) xr.Close();
				if (response != null) response.Close();
				if (request != null) request.Abort();
				// The caches are dropped on every exit, on success or exception, so the next
				// import reloads them from the current database.
				mExistingUrl = null;
				mSectionName = null;
			}
		}
		
		private static void LoadCache()
		{
			RecordList<NewsSection> sectionList = NewsSession.Database.Records<NewsSection>();
			mSectionName = new Dictionary<string, int>(sectionList.Count);
			foreach(NewsSection s in sectionList)
			{
				if (!mSectionName.ContainsKey(s.Title)) mSectionName.Add(s.Title, s.Id);
			}
			
			RecordList<NewsChannel> channelList = NewsSession.Database.Records<NewsChannel>();
			mExistingUrl = new List<string>(channelList.Count);
			foreach(NewsChannel c in channelList)
			{
				mExistingUrl.Add(c.Url.ToLower());
			}
		}
		
		private static int ParseOpmlFile(XmlDocument doc)
		{
			totalChannelsImported = 0;

			// Only the direct children of body are examined here, and each must be an element,
			// because the foreach casts every child node to XmlElement.
			XmlNode bodyNode = doc.DocumentElement.SelectSingleNode("body");
			bool newSectionCreated = false;
			NewsSection section = null;

			foreach(XmlElement childNode in bodyNode.ChildNodes)
			{
				// only works with rss: rss attributes
				if (childNode.HasAttribute("xmlUrl") || childNode.HasAttribute("url"))
				{
					// Feed outlines placed directly in body share one section, created at the
					// first such outline. It is named from the text of head's first child, or
					// "Import" plus today's short date when that text is empty.
					if (!newSectionCreated)
					{
						XmlNode head = doc.DocumentElement.SelectSingleNode("head");
						if (head.ChildNodes[0].InnerText.Length == 0)
						{
							section = new NewsSection("Import " + DateTime.Now.ToShortDateString());
						}
						else
						{
							section = new NewsSection(head.ChildNodes[0].InnerText);
						}
						section.Create(NewsSession.Database);
						newSectionCreated = true;
					}
					
					bool exists = false;
					// A URL already in the cache is skipped silently and is not counted.
					if (childNode.HasAttribute("xmlUrl") && mExistingUrl.Contains(childNode.Attributes["xmlUrl"].Value.ToLower())) exists = true;
					else if (childNode.HasAttribute("url") && mExistingUrl.Contains(childNode.Attributes["url"].Value.ToLower())) exists = true;
					if (!exists)
					{
						CreateNewsChannel(childNode, section);
					}
				}
				else
				{
					// An outline without a feed URL is a folder. Its text attribute, or failing
					// that its title, names a section that is reused if LoadCache found it and
					// created otherwise; the folder's subtree then goes into that section.
					if (childNode.HasAttribute("text"))
					{
						if (mSectionName.ContainsKey(childNode.Attributes["text"].Value)) section = NewsSession.Database.GetRecord<NewsSection>(mSectionName[childNode.Attributes["text"].Value]);
						else
						{
							// Sections created here are not added to mSectionName, so a second
							// folder with the same new title in one file creates another section.
							section = new NewsSection(childNode.Attributes["text"].Value);
							section.Create(NewsSession.Database);
						}
						ParseOutline(section, childNode);
					}
					else if (childNode.HasAttribute("title"))
					{
						if (mSectionName.ContainsKey(childNode.Attributes["title"].Value)) section = NewsSession.Database.GetRecord<NewsSection>(mSectionName[childNode.Attributes["title"].Value]);
						else
						{
							section = new NewsSection(childNode.Attributes["title"].Value);
							section.Create(NewsSession.Database);
						}
						ParseOutline(section, childNode);
					}
				}
			}
			return totalChannelsImported;
		}
		
		private static void ParseOutline(NewsSection section, XmlElement element)
		{
			// Nested outlines do not create sections: every descendant feed, however deep, goes
			// into the section passed in.
			foreach(XmlElement subElement in element)
			{
				// if subElement has child nodes then parse the child nodes first
				if (subElement.HasChildNodes) ParseOutline(section, subElement);
				else
				{
					// && binds tighter than ||, so a leaf is created when it has an xmlUrl not in
					// the cache or a url not in the cache; a leaf with neither attribute is
					// ignored.
					if (subElement.HasAttribute("xmlUrl") && !mExistingUrl.Contains(subElement.Attributes["xmlUrl"].Value.ToLower()) ||
					    subElement.HasAttribute("url") && !mExistingUrl.Contains(subElement.Attributes["url"].Value.ToLower()))
					{
						CreateNewsChannel(subElement, section);
					}
				}
			}
		}
		
		private static void CreateNewsChannel(XmlElement element, NewsSection section)
		{
			NewsChannel newsChannel = new NewsChannel();
			newsChannel.NewsSectionId = section.Id;
			// Only the exact, case-sensitive string "true" selects the channel; a missing
			// attribute leaves it unselected.
			newsChannel.Selected = (element.HasAttribute("selected") && element.Attributes["selected"].Value == "true");
			if (element.HasAttribute("text"))
			{
				newsChannel.Title = element.Attributes["text"].Value;
			}
			else if(element.HasAttribute("title"))
			{
				newsChannel.Title = element.Attributes["title"].Value;
			}
			else
			{
				// Placeholder title used when the outline has neither a text nor a title
				// attribute.
				newsChannel.Title = "????";
			}
			if (element.HasAttribute("description")) newsChannel.Description = element.Attributes["description"].Value;
			// Callers reach here only with xmlUrl or url present; xmlUrl is preferred when both
			// exist.
			if (element.HasAttribute("xmlUrl")) newsChannel.Url = element.Attributes["xmlUrl"].Value;
			else newsChannel.Url = element.Attributes["url"].Value;
			if (element.HasAttribute("htmlUrl")) newsChannel.Link = element.Attributes["htmlUrl"].Value;
			// Each channel is written to the database as soon as it is parsed, so a failure
			// partway through leaves the earlier sections and channels in place.
			newsChannel.Create(NewsSession.Database);
			totalChannelsImported++;
		}
		#endregion Methods
		
		#region Methods
		public static XmlDocument Export()
		{
			// Builds an OPML 1.0 tree. Head holds a fixed title, and body holds one outline per
			// section that has a selected channel, with one child outline per selected channel of
			// that section. Sections with no selected channel are left out entirely.
			XmlDocument doc = new XmlDocument();
			XmlElement e = null;
			XmlElement e1 = doc.CreateElement("opml");
			e1.SetAttribute("version","1.0");
			doc.AppendChild(e1);
			XmlElement e2 = doc.CreateElement("head");
			e = doc.CreateElement("title");
			e.InnerText = "RALVOVIA.Times Sections";
			e2.AppendChild(e);
			e1.AppendChild(e2);
			XmlElement e3 = doc.CreateElement("body");
			e1.AppendChild(e3);

			XmlElement e4;
			XmlElement e5;
			foreach(NewsSection s in NewsSession.Database.Records<NewsSection>())
			{
				if (s.ContainsSelectedChannel())
				{
					e4 = doc.CreateElement("outline");
					e4.SetAttribute("text", s.Title);
					e4.SetAttribute("type", "rss");
					// Channels of this section are looked up through the IDX_NEWS_SECTION_ID index
					// by the section id.
					foreach(NewsChannel c in NewsSession.Database.Records<NewsChannel>(NewsChannel.IDX_NEWS_SECTION_ID, (long)s.Id))
					{
						if (c.Selected)
						{
							e5 = doc.CreateElement("outline");
							e5.SetAttribute("text", c.Title);
							e5.SetAttribute("type", "rss");							
							e5.SetAttribute("description", c.Description);
							// Only xmlUrl is written; the channel's Link is not exported as
							// htmlUrl.
							e5.SetAttribute("xmlUrl", c.Url);
							// Import selects only the channels marked so; all exported ones are.
							e5.SetAttribute("selected", "true");
							e4.AppendChild(e5);
						}
					}
					e3.AppendChild(e4);
				}
			}

			return doc;
		}
		
		public static void Export(string fileName)
		{
			XmlDocument doc = Export();
			XmlWriterSettings xws = new XmlWriterSettings();
			xws.Encoding = Encoding.UTF8;
			// XmlWriter.Create with a file name creates the file or overwrites an existing one.
			XmlWriter xw = XmlWriter.Create(fileName, xws);
			doc.Save(xw);
			xw.Flush();
			xw.Close();
		}
		#endregion Methods
		
		#region Methods
		internal static void ExportWholeDatabase(string fileName)
		{
			// Starts from the same tree as Export, so the title stays head's first child and the
			// option elements follow it; Import names its top-level section from that first child.
			XmlDocument doc = Export();
			XmlNode head = doc.DocumentElement.SelectSingleNode("head");

			XmlElement e = doc.CreateElement(SETTINGS_Alien6Root);
			// Most values go in through InnerXml, which parses the string as markup; the e-mail
			// and password below use InnerText, which escapes it.
			e.InnerXml = Options.Alien6Root;
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_FullScreen);
			e.InnerXml = Options.FullScreen.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_ShowBrowsedNews);
			e.InnerXml = Options.ShowBrowsedNews.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_ShowIconBar);
			e.InnerXml = Options.ShowIconBar.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_ShowNewsAuthors);
			e.InnerXml = Options.ShowNewsAuthors.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_MergeSectionHeadlines);
			e.InnerXml = Options.MergeSectionHeadlines.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_FontSize);
			// FontSize is stored as its integer value and cast back to the enum on import.
			// LastUpdateCheck below is stored as its Int64 tick count and rebuilt with new
			// DateTime(ticks).
			e.InnerXml = Convert.ToString((int)(Options.FontSize));
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_DailyCheckInterval);
			e.InnerXml = Options.DailyCheckInterval.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_LastUpdateId);
			e.InnerXml = Options.LastUpdateId.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_SpeaksEnglish);
			e.InnerXml = Options.SpeaksEnglish.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_SpeaksFrench);
			e.InnerXml = Options.SpeaksFrench.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_BloglineRememberMe);
			e.InnerXml = Options.BloglineRememberMe.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_BlogLineEMail);
			e.InnerText = Options.BlogLineEMail;
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_BlogLinePassword);
			e.InnerText = Options.BlogLinePassword;
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_AllowAutomaticCommunication);
			e.InnerXml = Options.AllowAutomaticCommunication.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_WakeWifiOnManualRequest);
			e.InnerXml = Options.WakeWifiOnManualRequest.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_LastUpdateCheck);
			e.InnerXml = Options.LastUpdateCheck.Ticks.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_RefreshThreadsQty);
			e.InnerXml = Options.RefreshThreadsQty.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_ImagesDownloadThreadsQty);
			e.InnerXml = Options.ImagesDownloadThreadsQty.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_FilesDownloadThreadsQty);
			e.InnerXml = Options.FilesDownloadThreadsQty.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_RefreshThreadInterval);
			e.InnerXml = Options.RefreshThreadInterval.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_DownloadNewsImages);
			e.InnerXml = Options.DownloadNewsImages.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_MaxEnclosureSize);
			e.InnerXml = Options.MaxEnclosureSize.ToString();
			head.AppendChild(e);
			e = doc.CreateElement(SETTINGS_FullManual);
			e.InnerXml = Options.FullManual.ToString();
			head.AppendChild(e);
			
			XmlWriterSettings xws = new XmlWriterSettings();
			xws.Encoding = Encoding.UTF8;
			XmlWriter xw = XmlWriter.Create(fileName, xws);
			doc.Save(xw);
			xw.Flush();
			xw.Close();
		}

		internal static void ImportWholeDatabase(string fileName)
		{
			// Sections and channels are imported first through Import; the file is then loaded a
			// second time only to read the option elements from head.
			Import(fileName, string.Empty, string.Empty);
			
			XmlDocument doc = new XmlDocument();
			// With no XmlResolver, external resources referenced by the document are not fetched
			// while loading.
			doc.XmlResolver = null;
			doc.Load(fileName);
			XmlNode head = doc.DocumentElement.SelectSingleNode("head");
			// Elements with other names, such as the title, match no case and are skipped. Every
			// child of head must be an element, because the foreach casts it.
			foreach(XmlElement node in head.ChildNodes)
			{
				switch(node.Name)
				{
					case SETTINGS_Alien6Root:
						Options.Alien6Root = node.InnerXml;
						break;
					case SETTINGS_FullScreen:
						// Boolean.Parse accepts the "True"/"False" text that ToString wrote. A
						// malformed value throws and stops the loop, leaving the options already
						// read before it applied.
						Options.FullScreen = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_ShowBrowsedNews:
						Options.ShowBrowsedNews = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_ShowIconBar:
						Options.ShowIconBar = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_ShowNewsAuthors:
						Options.ShowNewsAuthors = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_MergeSectionHeadlines:
						Options.MergeSectionHeadlines = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_FontSize:
						Options.FontSize = (FontSize)Int32.Parse(node.InnerXml);
						break;
					case SETTINGS_DailyCheckInterval:
						Options.DailyCheckInterval = Int32.Parse(node.InnerXml);
						break;
					case SETTINGS_LastUpdateId:
						Options.LastUpdateId = Int32.Parse(node.InnerXml);
						break;
					case SETTINGS_SpeaksEnglish:
						Options.SpeaksEnglish = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_SpeaksFrench:
						Options.SpeaksFrench = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_BloglineRememberMe:
						Options.BloglineRememberMe = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_BlogLineEMail:
						Options.BlogLineEMail = node.InnerText;
						break;
					case SETTINGS_BlogLinePassword:
						Options.BlogLinePassword = node.InnerText;
						break;
					case SETTINGS_AllowAutomaticCommunication:
						Options.AllowAutomaticCommunication = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_WakeWifiOnManualRequest:
						Options.WakeWifiOnManualRequest = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_LastUpdateCheck:
						Options.LastUpdateCheck = new DateTime(Int64.Parse(node.InnerXml));
						break;	
					case SETTINGS_RefreshThreadsQty:
						Options.RefreshThreadsQty = Int32.Parse(node.InnerXml);
						break;
					case SETTINGS_ImagesDownloadThreadsQty:
						Options.ImagesDownloadThreadsQty = Int32.Parse(node.InnerXml);
						break;
					case SETTINGS_FilesDownloadThreadsQty:
						Options.FilesDownloadThreadsQty = Int32.Parse(node.InnerXml);
						break;
					case SETTINGS_RefreshThreadInterval:
						Options.RefreshThreadInterval = Int32.Parse(node.InnerXml);
						break;
					case SETTINGS_DownloadNewsImages:
						Options.DownloadNewsImages = Boolean.Parse(node.InnerXml);
						break;
					case SETTINGS_MaxEnclosureSize:
						Options.MaxEnclosureSize = Int32.Parse(node.InnerXml);
						break;
					case SETTINGS_FullManual:
						Options.FullManual = Boolean.Parse(node.InnerXml);
						break;	
				}
			}
		}
		#endregion Methods
	}
}
