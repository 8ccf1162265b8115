using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading;
using RALVOVIA.Databases;
using RALVOVIA.Net.Util;

using System.Collections.Generic;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// A section in the News Agent is a representation of a collection
    /// of news channels.
    /// 
    /// There exist multiple predefined section templates, but the user may also
    /// define his own sections when he wishes to regroup new channels in an other
    /// way than the one predefined.
    /// </summary>
    public class NewsSection : Record
    {
        /// <summary>
        /// Prefix used within the News Agent to name the directories where
        /// channel and news data are located.
        /// </summary>
        public const string Prefix = "Section";

        /// <summary>
        /// Format re-used (from old versions of the news agent platform.)
        /// </summary>
        private readonly ImageFormat ImgFormat = ImageFormat.Png;
                
        private string mTitle = string.Empty;
        private DateTime mLastUpdate = DateTime.MinValue;
        private string mInternalCode = string.Empty;
   
        /// <summary>
        /// Constructs a new news section.
        /// </summary>
        public NewsSection() :
            base()
        {
            // Does nothing
        }

        /// <summary>
        /// Constructs a the title of a newly created section.
        /// </summary>
        /// <param name="title">The title of the section.</param>
        public NewsSection(string title) :
            this()
        {
            mTitle = title;
        }

        /// <summary>
        /// Constructs a the title of a newly created section.
        /// </summary>
        /// <param name="internalCode">A unique code which identifies this particular section to be pre-defined.</param>
        /// <param name="title">The Title of this sectionis a custom-sized section.</param>
        public NewsSection(string internalCode, string title) :
            this()
        {
            mInternalCode = internalCode;
            mTitle = title;
        }

        /// <summary>
        /// Return the list of news channels within the section.
        /// </summary>
        /// <param name="selectedOnly">Only returns selected channels (in the case of a custom sections, 
        /// this property could be set to false, given the fact that a particular section could wish to 
        /// display where feeds are currently subscribing.</param>
        /// <returns>The list of predefined new channels.</returns>
        public RecordList<NewsChannel> NewsChannels(bool selectedOnly)
        {
            if (selectedOnly)
            {
                // Index-based lookup first narrows to this section, then to channels whose
                // selected index equals 1.
                RecordList<NewsChannel> all = this.Database.Records<NewsChannel>(NewsChannel.IDX_NEWS_SECTION_ID, this.Id);
                return all.Restrict(NewsChannel.IDX_SELECTED, 1L);
            }
            else
            {
                return this.Database.Records<NewsChannel>(NewsChannel.IDX_NEWS_SECTION_ID, this.Id);
            }
        }
       /// <summary>
       /// Returns the newsChannels of the section sorted as per the section selection page.
       /// This is used in the screensaver configuration page.
       /// </summary>
        
        public List<NewsChannel> SortedNewsChannel
        {
            get
            {
                // list of newschannels retrieved from db
                List<NewsChannel> list = new List<NewsChannel>(Database.Records<NewsChannel>(NewsChannel.IDX_NEWS_SECTION_ID, Id));
                // A leading space sorts before letters in ordinal terms, so selected channels come
                // first, each group in title order.
                list.Sort(delegate(NewsChannel o1, NewsChannel o2)
                           {
                               string first = o1.Selected ? " " + o1.Title : o1.Title;
                               string second = o2.Selected ? " " + o2.Title : o2.Title;
                               return first.CompareTo(second);
                           });
                return list;

            }
        }
      

        /// <summary>
        /// The title of the section.
        /// </summary>
        public string Title
        {
            get
            {
                return mTitle;
            }
            set
            {
                mTitle = value;
            }
        }

        /// <summary>
        /// The last update of the section.  Used on predefined screens to show time since last update.
        /// </summary>
        public DateTime LastUpdate
        {
            get
            {
                return mLastUpdate;
            }
            set
            {
                mLastUpdate = value;
            }
        }

        /// <summary>
        /// Used to add/remove the default folder entry in the section list.
        /// </summary>
        public bool ContainsSelectedChannel()
        {
            RecordList<NewsChannel> channels = this.Database.Records<NewsChannel>(NewsChannel.IDX_NEWS_SECTION_ID, this.Id);
            // An empty section returns early without running the restrict step.
            if (channels.Count == 0)
            {
                return false;
            }
            return channels.Restrict(NewsChannel.IDX_SELECTED, 1L).Count > 0;
        }

        /// <summary>
        /// True when the section holds a selected channel (it is then part of the newspaper).
        /// </summary>
        public bool IsSelected
        {
            get { return ContainsSelectedChannel(); }
        }

        /// <summary>
        /// Marks every news of the section's channels as browsed.
        /// </summary>
        public void MarkAsRead()
        {
            foreach (NewsChannel channel in NewsChannels(false))
                channel.MarkAsRead();
        }

        /// <summary>
        /// Returns the total amount of new news qty in the section.
        /// </summary>
        public int NewNewsQty
        {
            get
            {
                RecordList<NewsChannel> channels = Database.Records<NewsChannel>(NewsChannel.IDX_NEWS_SECTION_ID, this.Id);
                // News of the channels, restricted to the state New to count news not yet seen.
                RecordList<News> allNews = Database.Records<News>(News.IDX_CHANNEL_ID, channels.InternalRecordIds);
                return allNews.Restrict(News.IDX_STATE, (long)NewsState.New).Count;
            }
        }

        /// <summary>
        /// Returns the total amount of news in the sections.
        /// </summary>
        public int NewsQty
        {
            get
            {
                RecordList<NewsChannel> channels = Database.Records<NewsChannel>(NewsChannel.IDX_NEWS_SECTION_ID, this.Id);
                return Database.Records<News>(News.IDX_CHANNEL_ID, channels.InternalRecordIds).Count;
            }
        }
        /// <summary>
        /// Refresh the channels pushed to the database.
        /// Only refreshes those that re due for refresh.
        /// </summary>
        internal void PushRefresh()
        {
            // gets the news section
            RecordList<NewsChannel> channels = this.NewsChannels(true);
            // loops thru the newschannels of the newssection and refresh all of them
            foreach (NewsChannel channel in channels)
            {
                // Each channel checks its own TTL, so only channels that are due get queued.
                channel.PushRefresh();
            }
            
        }

        /// <summary>
        /// Performs a dependent refresh on all the channels within the section.
        /// </summary>
        public void Refresh()
        {
            RecordList<NewsChannel> channels = this.NewsChannels(true);
            foreach (NewsChannel channel in channels)
            {
                // Unlike PushRefresh, this queues every selected channel no matter its TTL.
                channel.Refresh();
            }
        }

        /// <summary>
        /// Represents the pre-configured id of teh section.  Only applicable for auto-genreated sections.
        /// </summary>
        public string PreConfiguredId
        {
            get
            {
                return mInternalCode;
            }
            set
            {
                mInternalCode = value;
            }
        }

        /// <summary>
        /// Overriden.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.mTitle;
        }

        /// <summary>
        /// Overriden to make sure the preferences directories are created along.
        /// </summary>        
        public override void Create(Database database)
        {
            base.Create(database);
        }

        /// <summary>
        /// Deletes the section and al its contents.
        /// </summary>
        public override void Delete()
        {
            // Failures to delete a channel or the directory are ignored so the section record is
            // always deleted and the transaction committed.
            {
                foreach (NewsChannel channel in NewsChannels(false))
                {
                    try
                    {
                        channel.Delete();
                    }
                    catch
                    {
                        // Ignore thrown exception if delete attempt of image file fails.
                    }
                }
                base.Delete();
            }
        }

        /// <summary>
        /// Ensure the backgroung image is downloaded.  If the image is already downloaded,
        /// it will not download it again.
        /// </summary>
        public void EnsureHeaderImagesDownloaded()
        {
            EnsureHeaderImagesDownloaded(false, false);
        }

        internal void EnsureHeaderImagesDownloaded(bool forceDownload, bool threaded)
        {            
            // Only pre-defined sections, which have an internal code, have header images.
            if (mInternalCode.Length == 0)
            {
                return;
            }

            string path = Options.BackgroundImagesLocation;
            // All three image variants must already exist to skip downloading; if any one is
            // missing, all three are fetched again.
            if (File.Exists(path + mInternalCode + ".png") && File.Exists(path + mInternalCode + "SM.png") && File.Exists(path + mInternalCode + "FP.png") && !forceDownload)
            {
                return;
            }

            // download the images from the server.
            if (NetUtil.IsNetworked())
            {
                if (threaded)
                {
                    // With threaded set, the downloads run on a below-normal background thread and
                    // this call returns at once.
                    Thread thread = new Thread(new ThreadStart(EnsureHeaderImagesDownloadedThread));
                    thread.Priority = ThreadPriority.BelowNormal;
                    thread.Name = "SectionImage Download";
                    thread.Start();
                }
                else
                {
                    EnsureHeaderImagesDownloadedThread();
                }
            }
        }
        /// <summary>
        /// Downloads background image if not already downloaded
        /// </summary>
        private void EnsureHeaderImagesDownloadedThread()
        {
            string sectionDataDirectory = Options.BackgroundImagesLocation;
            string culture = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            // Images exist only for English and French; any other language falls back to English.
            if (culture != "en" && culture != "fr")
            {
                culture = "en";
            }

            // Creates the background images directory if it does not exist.
            if (!Directory.Exists(sectionDataDirectory))
            {
                Directory.CreateDirectory(sectionDataDirectory);
            }
            // Each download fails silently on its own, so one missing image does not stop the
            // other two.
            DownloadHeaderImagesThread(Options.TimesDataInternetUrl + culture + "/" + mInternalCode + ".png",
                                       sectionDataDirectory + mInternalCode + ".png");
            DownloadHeaderImagesThread(Options.TimesDataInternetUrl + culture + "/" + mInternalCode + "SM.png",
                                       sectionDataDirectory + mInternalCode + "SM.png");
            DownloadHeaderImagesThread(Options.TimesDataInternetUrl + culture + "/" + mInternalCode + "FP.png",
                                       sectionDataDirectory + mInternalCode + "FP.png");
        }
        /// <summary>
        /// Given an url, copies the file at the pointed location.
        /// 
        /// Uses a simple WebRequest, designed to be used in threaded environments with the 
        /// ThreadPriority set to low:
        /// Example:
        ///     Thread thread = new Thread(new ThreadStart(...));
        ///     thread.Priority = ThreadPriority.BelowNormal;
        ///     thread.Name = "Image Download";
        ///     thread.Start();
        /// </summary>
        private void DownloadHeaderImagesThread(string url, string output)
        {
            HttpWebRequest httpRequest = null;
            HttpWebResponse httpResponse = null;
            Stream netStream = null;
            FileStream fs = null;
            try
            {
                httpRequest = Http.GetHttpWebRequest(url.Trim());
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                netStream = httpResponse.GetResponseStream();
                // FileMode.Create truncates an existing file. A failed download can therefore
                // leave a partial or empty file, which then counts as present on the next check.
                fs = new FileStream(output, FileMode.Create);
                int readQty = 0, totalRead = 0;
                byte[] rBuffer = new byte[4096];

                // A zero-byte read marks the end of the stream; the final zero-length write has no
                // effect.
                do
                {
                    readQty = netStream.Read(rBuffer, 0, rBuffer.Length);
                    totalRead += readQty;
                    fs.Write(rBuffer, 0, readQty);
                }
                while (readQty != 0);

                netStream.Close();
                netStream = null;

                fs.Close();
                fs = null;

                httpResponse.Close();
                httpResponse = null;
                // Fields are nulled after a successful close so the finally block does not abort
                // or close them again. Only a failure leaves them set for cleanup.
                httpRequest = null;
            }
            catch
            {
                // do nothing if it fails.
            }
            finally
            {
                if (httpRequest != null)
                {
                    httpRequest.Abort();
                }
                if (netStream != null)
                {
                    netStream.Close();
                }
                if (httpResponse != null)
                {
                    httpResponse.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Overriden.
        /// </summary>
        protected override short Signature
        {
            get
            {
                // Record format version for sections; must change if the Read and Write layout
                // changes.
                return 1;
            }
        }

        /// <summary>
        /// Overriden.
        /// </summary>
        protected override void Read(BinaryReader r)
        {
            try
            {
                mInternalCode = r.ReadString();
                mTitle = r.ReadString();
                // The date is stored as ticks, which keeps the exact value and ignores
                // DateTimeKind.
                mLastUpdate = new DateTime(r.ReadInt64());
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Do nothing, exception is expected.
            }
            catch (Exception)
            {
                throw;
            }
        }       
        
        /// <summary>
        /// Overriden.
        /// </summary>
        protected override void Write(BinaryWriter w)
        {
            // Field order must match Read exactly: internal code, then title, then the last update
            // as ticks.
            w.Write(mInternalCode);
            w.Write(mTitle);
            w.Write(mLastUpdate.Ticks);
        }

        /// <summary>
        /// Overriden.
        /// </summary>
        protected override int IndexQty
        {
            get
            {
                // Sections define no indexes; they are only found by Id.
                return 0;
            }
        }
    }
}
