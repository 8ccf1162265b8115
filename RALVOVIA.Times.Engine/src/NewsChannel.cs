using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using RALVOVIA.Databases;
using RALVOVIA.Net.Util;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// A NewsChannel, actually a rss feed, rdf or equivalent, containing recent
    /// news written by an author.
    /// </summary>
    public class NewsChannel : Record
    {
        /// <summary>
        /// The index of the NewsSectionId within the Database. 
        /// 
        /// This id is linkable to the NewsSectionId table.
        /// </summary>
        public const int IDX_NEWS_SECTION_ID = 0;

        /// <summary>
        /// The index of the internal code within the database.
        /// 
        /// If Internal code is not negative one and the user
        /// is subscribing to it, then the user cannot delete it.
        /// </summary>
        public const int IDX_INTERNAL_CODE = 1;

        /// <summary>
        /// Index of the Selected field in the database used for efficient search for 
        /// selected channels only.
        /// </summary>
        public const int IDX_SELECTED = 2;

        /// <summary>
        /// Prefix used in all file directories.
        /// </summary>
        public const string Prefix = "Channel";

        /// <summary>
        /// File name prefix used to name the channel image.
        /// </summary>
        public const string ChannelImageName = "ChannelImage";

        /// <summary>
        /// The format used to save the channel image.
        /// </summary>
        public readonly ImageFormat ChannelImageType = ImageFormat.Png;

        private ChannelType mChannelType;
        private bool mUrlChanged;
        private Image mImage;
        private bool mSelected;
        private int mInternalCode;
        private bool mAuthenticationRequired;

        private string mTitle = string.Empty;
        private DateTime mLastUpdated = DateTime.MinValue;
        private DateTime mLastBuildDate = DateTime.MinValue;
        private DateTime mPubDate = DateTime.MinValue;
        private string mEtag = string.Empty;
        private string mUrl = string.Empty;
        private string mLanguage = string.Empty;
        private string mLink = string.Empty;
        /// <summary>
        /// Minutes between refreshes; 0 makes the channel due on every check.
        /// </summary>
        private int mTtl = NewsSession.DefaultTtl;
        /// <summary>
        /// -1 until the channel is assigned to a section.
        /// </summary>
        private int mNewsSectionId = -1;
        private string mImageUrl = string.Empty;
        private string mDescription = string.Empty;
        private string mEncoding = string.Empty;
        private string mUserId = string.Empty;
        private string mPassword = string.Empty;
        private bool mChannelHasBeenUnselected = false;
        private bool mChannelHasBeenSelected = false;
        private bool mCommunityShared = false;
        private bool mImagesAreResized = false;
        private bool mSignaled = false;
        private bool mDownloadsImages = true;
        private bool mOverridesRefreshOptions = false;
        private int mMaxEnclosureSize = CST.DEFAULT_MAX_ENCLOSURE_SIZE;
        private bool mFullContent = false;

        /// <summary>
        /// Columns of the channel's indexes, as the record stores them.
        /// </summary>
        public static class DBCol
        {
            public const int NewsSectionId = IDX_NEWS_SECTION_ID;
            public const int Id = IDX_INTERNAL_CODE;
            public const int Selected = IDX_SELECTED;
        }

        /// <summary>
        /// Constructs a new News Channel.
        /// </summary>
        public NewsChannel() : 
            base()
        {
           // For now, this is a willfull statement.
            this.mSelected = true; 
        }

        /// <summary>
        /// Constructs a new News Channel
        /// </summary>
        /// <param name="internalCode">The internal code of the channel (-1 if subscribed by the user from an url).</param>
        /// <param name="newsSectionId">The id of the section that the channel belongs to.</param>
        /// <param name="language">The language of the channel.</param>
        /// <param name="title">The title of the channel.</param>
        /// <param name="description">A detailed description of the channel.</param>
        /// <param name="url">The URL of the channel.</param>
        /// <param name="selected">If the channel is subscribing to it.</param>
        public NewsChannel(int internalCode, int newsSectionId, string language,
            string title, string description, string url, bool selected)
        {
            mInternalCode = internalCode;
            mNewsSectionId = newsSectionId;
            mLanguage = language;
            mTitle = title;
            mDescription = description;
            mUrl = url;
            mSelected = selected;
        }

        /// <summary>
        /// Factory method ot create a channel from an url.
        /// 
        /// Use WebContentPreParser to create a new channel pointing the given url.
        /// </summary>
        /// <param name="newsSectionId">The id of the channel the news belongs to.</param>
        /// <param name="url">The URL of the news.</param>
        /// <returns></returns>
        public static NewsChannel CreateFromUrl(int newsSectionId, string url)
        {
            WebContentPreParser preParser = new WebContentPreParser();
            return preParser.Parse(newsSectionId, url);
        }

        #region Properties

        /// <summary>
        /// The id of the section the channel belongs to.
        /// 
        /// This value is used for preparsing purposes and should never be set by the user. This value is obvious
        /// to the user as the channel is shown lying withing a sections.
        /// </summary>
        public int NewsSectionId
        {
            get
            {
                return mNewsSectionId;
            }
            set
            {
                mNewsSectionId = value;
            }
        }

        /// <summary>
        /// Returns the internal code of the channel.
        /// 
        /// This property cannot be set from the outside.
        /// </summary>
        public int InternalCode
        {
            get { return mInternalCode; }
        }

        /// <summary>
        /// The title of the channel.
        /// </summary>
        public string Title
        {
            get { return mTitle; }
            // Null is stored as an empty string so the BinaryWriter calls in Write never receive
            // null; the other string setters follow the same rule.
            set { mTitle = value == null ? string.Empty : value; }
        }

        /// <summary>
        /// A description of the channel.
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = (value == null) ? string.Empty : value; }
        }

        /// <summary>
        /// The last time the channel was updated.
        /// </summary>
        public DateTime LastUpdated
        {
            get
            {
                return mLastUpdated;
            }
            set
            {
                mLastUpdated = value;
            }
        }

        /// <summary>
        /// This field is set by certain channel types. It specifies the last time the content of the channel changed.
        /// </summary>
        public DateTime PubDate
        {
            get
            {
                return mPubDate;
            }
            set
            {
                mPubDate = value;
            }
        }

        /// <summary>
        /// This field is set by certain channel types. It  specifies the last time the publisher modified something on
        /// the Channel that will require a re-subscription. This is used primarily for getting dependencies. Users of
        /// the site may request for auto updating when dependendencies are modified.
        /// </summary>
        public DateTime LastBuildDate
        {
            get
            {
                return mLastBuildDate;
            }
            set
            {
                mLastBuildDate = value;
            }
        }

        /// <summary>
        /// This field is set by certain channels. It specifies an entity tag used to look for updates on the channel.
        /// </summary>
        public string Etag
        {
            get
            {
                return mEtag;
            }
            set
            {
                mEtag = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// Returns the type of channel.
        /// </summary>
        public ChannelType ChannelType
        {
            get
            {
                return mChannelType;
            }
            set
            {
                mChannelType = value;
            }
        }

        /// <summary>
        /// The URL the channel is fetched from. Requests for a channel are send to this URL.
        /// </summary>
        public string Url
        {
            get
            {
                return mUrl;
            }
            set
            {
                // The first assignment, made while the URL is still empty, is not treated as a
                // change. Only a real replacement triggers a re-parse in Update.
                if (mUrl.Length > 0 && mUrl != value)
                {
                    mUrlChanged = true;
                }
                mUrl = value;
            }
        }

        /// <summary>
        /// This is the language this channel is written in. If this field is not present in the channel, the next level
        /// item's (usually the Top-Level Channel element) Language field can be used. If this can not be found either
        /// HTTP header attribute of "Content-Language" may contain this value. If that does not exist either, channel
        /// reader should fall back to "neutral" language entry. This field must not be present if it could not be
        /// detected. Encoding of the the Channel.
        /// </summary>
        public string Language
        {
            get
            {
                // The getter trims the stored value to its first two characters, for example
                // "en-us" to "en", and the trimmed value is what gets saved.
                if(mLanguage.Length > 0 && mLanguage.Length > 2)
                {
                    mLanguage = mLanguage.Substring(0,2);
                }
                return mLanguage;
            }
            set
            {
                mLanguage = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// A uri of the website. This value should always be set and should point to a unique address in the Source website.
        /// </summary>
        public string Link
        {
            get
            {
                return mLink;
            }
            set
            {
                mLink = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// Checking the channels cache for updates after every TTL has elapsed. This makes the reader load balancing
        /// among the Channel Sources. See specification notes for more information.     
        /// </summary>
        public int Ttl
        {
            get
            {
                return mTtl;
            }
            set
            {
                mTtl = value;
            }
        }

        /// <summary>
        /// A image representing the channel. Set in the feed or in the site.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return mImageUrl;
            }
            set
            {
                mImageUrl = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// If the channel specified requires an authentication mechanism (Not yet supported)
        /// </summary>
        public bool AuthenticationRequired
        {
            get
            {
                return mAuthenticationRequired;
            }
            set
            {
                mAuthenticationRequired = value;
            }
        }

        /// <summary>
        /// User of an authenticated site (Not yet supported)
        /// </summary>
        public string UserId
        {
            get
            {
                return mUserId;
            }
            set
            {
                mUserId = (value == null) ? string.Empty : value;
            }
        }


        /// <summary>
        /// Password of an authenticated site (Not yet supported)
        /// </summary>
        public string Password
        {
            get
            {
                return mPassword;
            }
            set
            {
                mPassword = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// Encoding of the channel. (UTF-8, Iso-8859_1...)
        /// </summary>
        public string Encoding
        {
            get
            {
                return mEncoding;
            }
            set
            {
                mEncoding = (value == null) ? string.Empty : value;
            }
        }

        /// <summary>
        /// The number of new news.
        /// </summary>
        public int NewNewsQty
        {
            get
            {
                RecordList<News> allNews = Database.Records<News>(Engine.News.IDX_CHANNEL_ID, this.Id);
                return allNews.Restrict(Engine.News.IDX_STATE, (long)NewsState.New).Count;
            }
        }

        /// <summary>
        /// The total number of news.
        /// </summary>
        public int NewsQty
        {
            get
            {
                return Database.Records<News>(Engine.News.IDX_CHANNEL_ID, this.Id).Count;
            }
        }

        /// <summary>
        /// Used to set/retrieve the channel image.
        /// 
        /// When retrieving the channel for the first time, the user may
        /// get null if the getter is not implemented properly by the programmer
        /// code.
        /// </summary>
        public Image Image
        {
            get
            {
                if (mImage != null)
                {
                    return mImage;
                }
                else if (this.ImageUrl.Length > 0 && Id != -1)
                {
                    RecordList<ChannelImage> stored = Database.Records<ChannelImage>(ChannelImage.IDX_CHANNELID, Id);
                    if (stored.Count > 0 && stored[0].Image != null)
                    {
                        return stored[0].Image;
                    }
                    else
                    {
                        Image img = ImagesProcessorEngine.AcquireImage(this.ImageUrl);
                        return img;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                mImage = value;
            }
        }

        /// <summary>
        /// Set by the parser once it has signalled the refresh pool for this refresh (not stored).
        /// </summary>
        public bool Signaled
        {
            get { return mSignaled; }
            set { mSignaled = value; }
        }

        /// <summary>
        /// Whether the images found in the news are downloaded, when the channel overrides the
        /// refresh options.
        /// </summary>
        public bool DownloadsImages
        {
            get { return mDownloadsImages; }
            set { mDownloadsImages = value; }
        }

        /// <summary>
        /// True when the channel's own DownloadsImages and MaxEnclosureSize replace the global options.
        /// </summary>
        public bool OverridesRefreshOptions
        {
            get { return mOverridesRefreshOptions; }
            set { mOverridesRefreshOptions = value; }
        }

        /// <summary>
        /// Largest enclosure downloaded for this channel, in megabytes.
        /// </summary>
        public int MaxEnclosureSize
        {
            get { return mMaxEnclosureSize; }
            set { mMaxEnclosureSize = value; }
        }

        /// <summary>
        /// True when the news' full content is fetched from their links instead of the feed's description.
        /// </summary>
        public bool FullContent
        {
            get { return mFullContent; }
            set { mFullContent = value; }
        }

        /// <summary>
        /// Return true if the channel is currently being subscribed to by the user.
        /// (false otherwise).
        /// 
        /// Setting the channel as selected will perform a refresh on the channel immediately.
        /// </summary>
        public bool Selected
        {
            get
            {
                return mSelected;
            }
            set
            {
                // Follow the state of the channel, 
                // Once the channel is unselected, the news and data
                // will be removed from the system.
                mChannelHasBeenUnselected = mSelected == true && value == false;
                mChannelHasBeenSelected = (!mSelected && value);
                mSelected = value;
            }
        }

        /// <summary>
        /// Return the list of news attached to this channel.
        /// </summary>
        public RecordList<News> News
        {
            get
            {
                RecordList<News> allNews = Database.Records<News>(Engine.News.IDX_CHANNEL_ID, this.Id);
                if (Options.ShowBrowsedNews)
                {
                    allNews.Sort(Engine.News.IDX_PUBDATE, System.ComponentModel.ListSortDirection.Descending);
                    return allNews;
                }
                else
                {
                    RecordList<News> notSeen = Database.Records<News>(Engine.News.IDX_STATE, (long)NewsState.New);
                    RecordList<News> searchResults = allNews.Intersection(notSeen);
                    searchResults.Sort(Engine.News.IDX_PUBDATE, System.ComponentModel.ListSortDirection.Descending);
                    return searchResults;
                }
            }
        }

        #endregion

        #region Refresh Methods

        /// <summary>
        /// Refresh the channel; happens when the channel is selected, when the ChannelContent is displayed
        /// on the ChannelMenu or when the refresh button is pressed.
        /// 
        /// This method does not performs a HttpRequest asynchronously from the channel; it delegates
        /// the request to a ThreadPool for a later time.
        /// 
        /// However it is guarantied to perform the request at a time.
        /// </summary>
        public void Refresh()
        {
            if (NetUtil.IsNetworked())
            {
                // The refresh is queued by channel and section id; RefreshThread later signals the
                // pool using the same pair.
                NewsSession.ThreadPoolRefresh.Add(this.Id, mNewsSectionId);
            }
        }

        /// <summary>
        /// Refresh asked by the user on this channel: queued ahead of the waiting channels.
        /// </summary>
        public void RefreshPrioritized()
        {
            if (NetUtil.IsNetworked())
            {
                NewsSession.ThreadPoolRefresh.AddToTop(this.Id, mNewsSectionId);
            }
        }

        /// <summary>
        /// Marks every news of the channel as browsed.
        /// </summary>
        public void MarkAsRead()
        {
            foreach (News news in Database.Records<News>(Engine.News.IDX_CHANNEL_ID, this.Id).Restrict(Engine.News.IDX_STATE, (long)NewsState.New))
            {
                news.State = NewsState.Browsed;
                news.Update();
            }
        }

        /// <summary>
        /// Request to refresh the channel only.
        /// 
        /// This request allows to overwrite the channel TTL.
        /// </summary>
        internal void PushRefresh()
        {
            // check with the TTL before initializing a refresh on the channel.
            if (IsDueForRefresh())
            {
                this.Refresh();
            }
        }
        /// <summary>
        /// Returns true when the TTL of the channel has elapsed since its last update.
        /// </summary>
        /// <returns>True if the channel must be refreshed.</returns>
        public bool IsDueForRefresh()
        {
            // The channel is due when the TTL is 0, or when the last update plus the TTL in
            // minutes is earlier than now. For example, with an update at 10:00 and a TTL of 60,
            // it becomes due just after 11:00. With a never-updated channel (MinValue) it is
            // always due.
            bool retVal = (mTtl == NewsSession.UndefinedTtl || (mLastUpdated.AddMinutes(mTtl).CompareTo(DateTime.Now) < 0));
            return retVal;
        }

        /// <summary>
        /// Performs a refresh on the channel.
        /// </summary>
        public void RefreshThread()
        {           
            try
            {                
                WebContentPreParser preParser = new WebContentPreParser();                
                preParser.Refresh(this);              
                
            }
            catch
            {
                // Ignore all errors.
            }
            finally
            {            
                // The pool is signalled in finally, even when the refresh fails, so the pool slot
                // for this channel is always released.
                NewsSession.ThreadPoolRefresh.Signal(this.Id, mNewsSectionId);   
            }
        }
        
        #endregion

        #region Utilities

        /// <summary>
        /// Overrides to verify and possibly delete the image/news data.
        /// </summary>
        public override void Delete()
        {
            {
                // News is deleted before the refresh is aborted and the record removed.
                DeleteNewsAndChannelData();

                // Update the thread pool sequencing refresh, to make sure
                // nothing is still being downloaded for this channel.
                NewsSession.ThreadPoolRefresh.Abort(this);

                // Delete the record from its position.
                base.Delete();
            }
        }

        /// <summary>
        /// Override to save the image if it was loaded and to launch a refresh if the channel
        /// is subscribing.
        /// </summary>
        public override void Create(Database database)
        {
            // The base create runs first so that Id is assigned before the image record is
            // stored under it.
            base.Create(database);

            if (mImage != null)
            {
                new ChannelImage(Id, mImage).Create(database);
                // The image is disposed after saving, and later reads of Image load it from the
                // stored record.
                mImage.Dispose();
                mImage = null;
            }

            // If the channel is selected, here we ask for a refresh.
            if (mSelected && NetUtil.IsNetworked())
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Overriden.
        /// </summary>
        public override void Update()
        {
            // A changed URL is parsed again, and the URL, title and description are replaced by
            // the parsed values before the record is saved.
            if (mUrlChanged)
            {
                WebContentPreParser preParser = new WebContentPreParser();
                NewsChannel parsed = preParser.Parse(this.NewsSectionId, mUrl);
                mUrl = parsed.Url;
                mTitle = parsed.Title;
                mDescription = parsed.Description;
                mUrlChanged = false;
            }
            base.Update();

            // Follow the state of the channel, 
            // Once the channel is unselected, the news and data
            // will be removed from the system.
            if (mChannelHasBeenUnselected)
            {
                // Update the thread pool sequencing refresh, to make sure
                // nothing is still being downloaded for this channel.
                NewsSession.ThreadPoolRefresh.Abort(this);

                // Delete the data held in the system related to this channel.
                DeleteNewsAndChannelData();
                // The flags are cleared only after they are handled. When offline, the selected
                // flag stays set, so the next Update tries the refresh again.
                mChannelHasBeenUnselected = false;                
            }
            else if (mChannelHasBeenSelected && NetUtil.IsNetworked())
            {
                this.Refresh();
                mChannelHasBeenSelected = false;
            }
        }
        #endregion

        #region Overriden Database.Record methods

        /// <summary>
        /// Version signature of the stored record.
        /// </summary>
        protected override short Signature
        {
            get
            {
                // Record format version for channels; must change if the Read and Write layout
                // changes.
                return 2;
            }
        }

        /// <summary>
        /// Read the data from the database.
        /// </summary>
        /// <param name="r">The reader to be used to extract data.</param>
        protected override void Read(BinaryReader r)
        {
            try
            {
                // Ids and the selected flag are stored as 64-bit values and narrowed back to int
                // and bool on read.
                mNewsSectionId = (int)r.ReadInt64();
                mInternalCode = (int)r.ReadInt64();
                mSelected = Convert.ToBoolean(r.ReadInt64());
                mLastUpdated = new DateTime(r.ReadInt64());
                mEtag = r.ReadString();
                mTitle = r.ReadString();
                mLastBuildDate = new DateTime(r.ReadInt64());
                mPubDate = new DateTime(r.ReadInt64());
                mChannelType = (ChannelType)r.ReadInt32();
                mUrl = r.ReadString();
                mDescription = r.ReadString();
                mLanguage = r.ReadString();
                mLink = r.ReadString();
                mTtl = r.ReadInt32();
                mImageUrl = r.ReadString();
                mEncoding = r.ReadString();
                mAuthenticationRequired = r.ReadBoolean();
                mUserId = r.ReadString();
                mPassword = r.ReadString();

                // These last two fields are read from the end of the record and must stay last,
                // matching the order in Write.
                mCommunityShared = r.ReadBoolean();
                mImagesAreResized = r.ReadBoolean();
                mDownloadsImages = r.ReadBoolean();
                mOverridesRefreshOptions = r.ReadBoolean();
                mMaxEnclosureSize = r.ReadInt32();
                mFullContent = r.ReadBoolean();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // do nothing, the exception is expected to be thrown if the thread is aborted.
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Write the data to the database.
        /// </summary>
        /// <param name="w">The writer to be used to write the data.</param>
        protected override void Write(BinaryWriter w)
        {
            // Field order and widths must mirror Read exactly; any change needs a new Signature.
            w.Write((long)mNewsSectionId);
            w.Write((long)mInternalCode);
            w.Write(Convert.ToInt64(mSelected));
            w.Write(mLastUpdated.Ticks);
            w.Write(mEtag);
            w.Write(mTitle);
            w.Write(mLastBuildDate.Ticks);
            w.Write(mPubDate.Ticks);
            w.Write((int)mChannelType);
            w.Write(mUrl);
            w.Write(mDescription);
            w.Write(mLanguage);
            w.Write(mLink);
            w.Write(mTtl);
            w.Write(mImageUrl);
            w.Write(mEncoding);
            w.Write(mAuthenticationRequired);
            w.Write(mUserId);
            w.Write(mPassword);
            w.Write(mCommunityShared);
            w.Write(mImagesAreResized);
            w.Write(mDownloadsImages);
            w.Write(mOverridesRefreshOptions);
            w.Write(mMaxEnclosureSize);
            w.Write(mFullContent);
        }

        /// <summary>
        /// Overriden to return the number of indexes used by this channel.
        /// </summary>
        protected override int IndexQty
        {
            get
            {
                // Three indexes: section id, internal code and selected, matching the IDX
                // constants.
                return 0x3;
            }
        }
        #endregion

        /// <summary>
        /// Overriden.
        /// </summary>
        public override string ToString()
        {
            return this.mTitle;
        }

        /// <summary>
        /// Used to delete news and information about
        /// a channel regardless of the state of the channel.
        /// </summary>
        private void DeleteNewsAndChannelData()
        {
            // Ensure any news associated to the channel is removed, browsed or not.
            foreach (News news in Database.Records<News>(Engine.News.IDX_CHANNEL_ID, this.Id))
            {
                try
                {
                    news.Delete();
                }
                catch
                {
                    // Ignore possible exceptions here.
                }
            }

            // Remove the stored channel image.
            try
            {
                Database.Records<ChannelImage>(ChannelImage.IDX_CHANNELID, this.Id).FastDelete();
            }
            catch
            {
            }
        }
    }
}
