/*
 * Exposes the application's settings as static properties stored as values under one key in the
 * current user's registry hive. Most getters read their value once through GetOption, substituting
 * a default when the value is absent, and keep it in a nullable or marker-valued field. Setters
 * update that field and write through SetOption, so later reads come from memory. Some properties
 * only build folder paths from Alien6Root or return fixed values. A few setters also resize
 * NewsSession thread pools or stop communications, and LastUpdateId lives in a Parameters record
 * of the current NewsSession database rather than in the registry.
 */
using System;
using System.IO;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using RALVOVIA.CoreLib;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Options statiques principales
    /// </summary>
    public static class Options
    {
        #region Variables
        public const string DATABASE_EXPORT_FILENAME = "RALVOVIA.Times.xml";
        // Racine des répertoires RALVOVIA
        private static string mAlien6Root = String.Empty;
        // Encodage par défaut des news. Repris si <encoding> absent
        private static string mDefaultEncoding = String.Empty;
        // Champs pour stocker les informations
        private static Parameters mParameters = null;
        /// <summary>
        /// Each nullable field from here on caches one registry value, and null means its getter
        /// has not read it yet. A setter fills the field directly, so assigning a property before
        /// reading it skips the registry read entirely.
        /// </summary>
        private static bool? mDebugMode = null;
        private static bool? mFullScreen = null;
        private static bool? mShowBrowsedNews = null;
        private static bool? mShowIconbar = null;
        private static bool? mShowNewsAuthor = null;
        private static bool? mMergeSectionHeadlines = null;
        private static bool? mFullManual = null;
        private static FontSize? mFontSize = null;
        private static int? mDailyCheckInterval = null;
        private static bool? mSpeaksEnglish = null;
        private static bool? mSpeaksFrench = null;
        private static bool? mCheckForMissingSectionImages = null;
        private static bool? mBloglineRememberMe = null;
        /// <summary>
        /// These string caches also use null as the not-read marker. Their getters turn an absent
        /// value into an empty string, so once read they hold a string.
        /// </summary>
        private static string mBlogLineEMail = null;
        private static string mBlogLinePassword = null;
        private static bool? mAllowAutomaticCommunication = null;
        private static bool? mWakeWifiOnManualRequest = null;
        private static DateTime? mLastUpdateCheck = null;
        private static int? mRefreshThreadsQty = null;
        private static int? mImagesDownloadThreadsQty = null;
        private static int? mFilesDownloadThreadsQty = null;
        private static int? mRefreshThreadInterval = null;
        private static string mNewDatabaseLocation = null;
        private static bool? mDownloadNewsImages = null;
        private static int? mMaxEnclosureSize = null;
        private static Guid? mActivationGuid = null;
        /// <summary>
        /// An enum field cannot be null, so the cast value 100 marks ActivationStatus as not yet
        /// read. The getter loads the registry value while the field still holds it.
        /// </summary>
        private static ActivationStatus mActivationStatus = (ActivationStatus)100;
        private static DateTime? mTrialStartDate = null;
        private static int? mFileThresholdInKBytes = null;
        /// <summary>
        /// This flag lives in memory only: unlike the options around it, it is never written to the
        /// registry and starts false in each process.
        /// </summary>
        private static bool mInitialConfiguration = false;
        private static NewsSortOrder? mNewsSortOrder = null;
        /// <summary>
        /// Like the other cached options these three start null, so their getters read the
        /// registry on first access.
        /// </summary>
        private static bool? mMediaManagerShowDownloadedOnly = null;
        private static bool? mDisplayBookmarkNote = null;
        private static bool? mSingleClickOpenBrowser = null;
        private static string mAppVersion = null;
        // Nombre de jours de période d'essai
        public const int TRIAL_PERIOD = 15;
        #endregion

        #region Proprietes
        // Mode premier démarrage?
        internal static bool InitialConfiguration
        {
            get { return mInitialConfiguration; }
            set { mInitialConfiguration = value; }
        }
        // Racine RALVOVIA
        internal static string Alien6Folder
        {
            // Relative folder with a trailing backslash, so the path properties below can append
            // either a subfolder name or nothing to Alien6Root plus this value.
            get { return @"Ixtemex\RALVOVIA.Times\"; }
        }
        // Racine Ixtemex
        public static string Alien6Root
        {
            get
            {
                // String.Empty is the not-read marker here, so a stored empty value sends every
                // call back to the registry. The default is the user's Personal folder plus a
                // backslash, which keeps the trailing separator that A6TimesRoot and the other
                // paths concatenate onto.
                if (mAlien6Root == String.Empty)
                    mAlien6Root = (string)GetOption("Alien6Root", Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\");
                return mAlien6Root;
            }
            set
            {
                // Callers must supply a value ending in a backslash, because the path properties
                // append Alien6Folder to it with no separator.
                mAlien6Root = value;
                SetOption("Alien6Root", value);
            }
        }
        // Racine de RALVOVIA.Times
        public static string A6TimesRoot
        {
            get { return Alien6Root + Alien6Folder; }
        }
        // Emplacement de la base de données a utiliser désormais
        public static string Database
        {
            // Returns exactly the same folder as A6TimesRoot.
            get { return Alien6Root + Alien6Folder; }
        }
        // Emplacement des images de fonds
        public static string BackgroundImagesLocation
        {
            // Background images, and the media folder in EnclosuresLocation, are subfolders of the
            // same root, each ending in a backslash so file names can be appended.
            get { return Alien6Root + Alien6Folder + @"BackgroundImages\"; }
        }
        // Url des images de fonds ?pour la ssynchro
        public static string TimesDataInternetUrl
        {
            get { return  "http://www.newsdata.example/timesData/"; }
        }
        // Encodage par défaut
        public static string DefaultEncoding
        {
            get
            {
                // Uses the same empty-string not-read marker as Alien6Root and defaults to the
                // Windows-1252 code page name.
                if (mDefaultEncoding == String.Empty)
                    mDefaultEncoding = (string)GetOption("DefaultEncoding", @"Windows-1252");
                return mDefaultEncoding;
            }
            set
            {
                mDefaultEncoding = value;
                SetOption("DefaultEncoding", value);
            }
        }
        public static bool DebugMode
        {
            get
            {
                // There is no setter, so debug mode changes only by editing the registry value.
                // Such a change is seen only by a process that has not read it yet.
                if (mDebugMode == null)
                    mDebugMode = Convert.ToBoolean(GetOption("DebugMode", false));
                return (bool)mDebugMode;
            }
        }
        // Mode d'affichage plein écran
        public static bool FullScreen
        {
            get
            {
                if (mFullScreen == null)
                    mFullScreen = Convert.ToBoolean(GetOption("FullScreen", false));
                return (bool)mFullScreen;
            }
            set
            {
                mFullScreen = value;
                SetOption("FullScreen", value);
            }
        }
        public static bool ShowBrowsedNews
        {
            get
            {
                if (mShowBrowsedNews == null)
                    mShowBrowsedNews = Convert.ToBoolean(GetOption("ShowBrowsedNews", true));
                return (bool)mShowBrowsedNews;
            }
            set
            {
                mShowBrowsedNews = value;
                SetOption("ShowBrowsedNews", value);
            }
        }
        public static bool ShowIconBar
        {
            get
            {
                if (mShowIconbar == null)
                    mShowIconbar = Convert.ToBoolean(GetOption("ShowIconBar", true));
                return (bool)mShowIconbar;
            }
            set
            {
                mShowIconbar = value;
                SetOption("ShowIconBar", value);
            }
        }
        public static bool ShowNewsAuthors
        {
            get
            {
                if (mShowNewsAuthor == null)
                    mShowNewsAuthor = Convert.ToBoolean(GetOption("ShowNewsAuthors", true));
                return (bool)mShowNewsAuthor;
            }
            set
            {
                mShowNewsAuthor = value;
                SetOption("ShowNewsAuthors", value);
            }
        }
        public static bool MergeSectionHeadlines
        {
            get
            {
                if (mMergeSectionHeadlines == null)
                    mMergeSectionHeadlines = Convert.ToBoolean(GetOption("MergeSectionHeadlines", false));
                return (bool)mMergeSectionHeadlines;
            }
            set
            {
                mMergeSectionHeadlines = value;
                SetOption("MergeSectionHeadlines", value);
            }
        }
        public static FontSize FontSize
        {
            get
            {
                // The stored value is unboxed straight to int, so it must be a DWORD. The setter
                // writes an int, which SetValue stores as a DWORD, keeping the pair consistent; a
                // text value would make this cast throw.
                if (mFontSize == null)
                    mFontSize = (FontSize)(int)GetOption("FontSize", (int)FontSize.Normal);
                return (FontSize)mFontSize;
            }
            set
            {
                mFontSize = value;
                SetOption("FontSize", (int)value);
            }
        }
        // Nombre d'heures minimum entre 2 checks journaliers ?
        public static int DailyCheckInterval
        {
            get
            {
                if (mDailyCheckInterval == null)
                    mDailyCheckInterval = Convert.ToInt32(GetOption("DailyCheckInterval", 6));
                return (int)mDailyCheckInterval;
            }
            set
            {
                mDailyCheckInterval = value;
                SetOption("DailyCheckInterval", value);
            }
        }
        public static int LastUpdateId
        {
            get
            {
                // The cached record is reused only while it belongs to the current
                // NewsSession.Database. On first use or after a database switch, the first
                // Parameters record is loaded, or one is created in that database when none
                // exists, so LastUpdateId then starts at the record's default of -1.
                if (mParameters == null || mParameters.Database != NewsSession.Database)
                {
                    RecordList<Parameters> recs = NewsSession.Database.Records<Parameters>();
                    if (recs.Count == 0)
                    {
                        Parameters parms = new Parameters();
                        parms.Create(NewsSession.Database);
                        mParameters = parms;
                    }
                    else
                        mParameters = recs[0];
                }
                return mParameters.LastUpdateId;
            }
            set
            {
                // This repeats the getter's lookup, so assigning before any read still targets the
                // current database's record; both copies must stay in step.
                if (mParameters == null || mParameters.Database != NewsSession.Database)
                {
                    RecordList<Parameters> recs = NewsSession.Database.Records<Parameters>();
                    if (recs.Count == 0)
                    {
                        Parameters parms = new Parameters();
                        parms.Create(NewsSession.Database);
                        mParameters = parms;
                    }
                    else
                        mParameters = recs[0];
                }
                mParameters.LastUpdateId = value;
                // Update persists the changed record; without it only the in-memory copy would
                // hold the new id.
                mParameters.Update();
            }
        }
        // Nb millisecondes entre 2 checks ActiveSync
        public static int ActiveSyncCheckInterval
        {
            get { return 5000; }
        }
        public static int ActiveSyncInitDelay
        {
            get { return 5000; }
        }
        public static bool SpeaksEnglish
        {
            get
            {
                // The default follows the UI culture. For example, en-US gives the two-letter code
                // en, so SpeaksEnglish defaults to true and SpeaksFrench to false. The culture is
                // looked up on every call but matters only for the first read.
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (mSpeaksEnglish == null)
                    mSpeaksEnglish = Convert.ToBoolean(GetOption("SpeaksEnglish", (language == "en")));
                return (bool)mSpeaksEnglish;
            }
            set
            {
                mSpeaksEnglish = value;
                SetOption("SpeaksEnglish", value);
            }
        }
        public static bool SpeaksFrench
        {
            get
            {
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (mSpeaksFrench == null)
                    mSpeaksFrench = Convert.ToBoolean(GetOption("SpeaksFrench", (language == "fr")));
                return (bool)mSpeaksFrench;
            }
            set
            {
                mSpeaksFrench = value;
                SetOption("SpeaksFrench", value);
            }
        }
        public static bool CheckForMissingSectionImages
        {
            get
            {
                if (mCheckForMissingSectionImages == null)
                    mCheckForMissingSectionImages = Convert.ToBoolean(GetOption("CheckForMissingSectionImages", true));
                return (bool)mCheckForMissingSectionImages;
            }
            set
            {
                mCheckForMissingSectionImages = value;
                SetOption("CheckForMissingSectionImages", value);
            }
        }
        public static bool BloglineRememberMe
        {
            get
            {
                if (mBloglineRememberMe == null)
                    mBloglineRememberMe = Convert.ToBoolean(GetOption("BlogLineRememberMe", false));
                return (bool)mBloglineRememberMe;
            }
            set
            {
                mBloglineRememberMe = value;
                SetOption("BlogLineRememberMe", value);
            }
        }
        public static string BlogLineEMail
        {
            get
            {
                if (mBlogLineEMail == null)
                    mBlogLineEMail = Convert.ToString(GetOption("BlogLineEMail", String.Empty));
                return mBlogLineEMail;
            }
            set
            {
                mBlogLineEMail = value;
                SetOption("BlogLineEMail", value);
            }
        }
        public static string BlogLinePassword
        {
            get
            {
                if (mBlogLinePassword == null)
                    mBlogLinePassword = Convert.ToString(GetOption("BlogLinePassword", String.Empty));
                return mBlogLinePassword;
            }
            set
            {
                mBlogLinePassword = value;
                SetOption("BlogLinePassword", value);
            }
        }
        public static bool AllowAutomaticCommunication
        {
            get
            {
                if (mAllowAutomaticCommunication == null)
                    mAllowAutomaticCommunication = Convert.ToBoolean(GetOption("AllowAutomaticCommunication", false));
                return (bool)mAllowAutomaticCommunication;
            }
            set
            {
                mAllowAutomaticCommunication = value;
                SetOption("AllowAutomaticCommunication", value);
                // Disabling runs NewsSession.StopAllCommunications on a background thread at
                // above-normal priority. The setter therefore returns without waiting, and the
                // thread cannot keep the process alive. Enabling only stores the flag.
                if (value == false)
                {
                    Thread abortThreadProcesses = new Thread(new ThreadStart(NewsSession.StopAllCommunications));
                    abortThreadProcesses.Priority = ThreadPriority.AboveNormal;
                    abortThreadProcesses.IsBackground = true;
                    abortThreadProcesses.Start();
                }
            }
        }
        public static string UserAgent
        {
            // Built from NewsSession.AppVersion, not from the stored AppVersion option below.
            get { return "RALVOVIA.Times " + NewsSession.AppVersion; }
        }
        // Url du service bloglines utilisé
        public static string BloglineUrl
        {
            get { return "http://rpc.bloglines.com/listsubs"; }
        }
        public static bool WakeWifiOnManualRequest
        {
            get
            {
                if (mWakeWifiOnManualRequest == null)
                    mWakeWifiOnManualRequest = Convert.ToBoolean(GetOption("WakeWifiOnManualRequest", false));
                return (bool)mWakeWifiOnManualRequest;
            }
            set
            {
                mWakeWifiOnManualRequest = value;
                SetOption("WakeWifiOnManualRequest", value);
            }
        }
        public static DateTime LastUpdateCheck
        {
            get
            {
                if (mLastUpdateCheck == null)
                {
                    // The setter stores Ticks, and SetValue writes a long as text, which is why a
                    // string is read here. An empty string means no check yet and yields
                    // DateTime.MinValue. Digits are taken as ticks, and any text that
                    // Convert.ToInt64 rejects is handed to ConvertUtil.GetDate instead.
                    string stringDate = (string)GetOption("LastUpdateCheck", String.Empty);
                    if (stringDate.Length == 0)
                        mLastUpdateCheck = DateTime.MinValue;
                    else
                    {
                        try
                        {
                            mLastUpdateCheck = new DateTime(Convert.ToInt64(stringDate));
                        }
                        catch
                        {
                            mLastUpdateCheck = ConvertUtil.GetDate(stringDate);
                        }
                    }
                }
                return (DateTime)mLastUpdateCheck;
            }
            set
            {
                mLastUpdateCheck = value;
                SetOption("LastUpdateCheck", value.Ticks);
            }
        }
        public static int RefreshThreadsQty
        {
            get
            {
                if (mRefreshThreadsQty == null)
                    mRefreshThreadsQty = Convert.ToInt32(GetOption("RefreshThreadsQty", 5));
                return (int)mRefreshThreadsQty;
            }
            set
            {
                mRefreshThreadsQty = value;
                SetOption("RefreshThreadsQty", value);
                // Besides persisting the count, the setter applies it at once to NewsSession's
                // refresh pool. The image and file download setters below do the same for their
                // own pools.
                NewsSession.ThreadPoolRefresh.MaxNumberOfThreads = value;
            }
        }
        public static int ImagesDownloadThreadsQty
        {
            get
            {
                if (mImagesDownloadThreadsQty == null)
                    mImagesDownloadThreadsQty = Convert.ToInt32(GetOption("ImagesDownloadThreadsQty", 4));
                return (int)mImagesDownloadThreadsQty;
            }
            set
            {
                mImagesDownloadThreadsQty = value;
                SetOption("ImagesDownloadThreadsQty", value);
                NewsSession.ThreadPoolImagesDownload.MaxNumberOfThreads = value;
            }
        }
        public static int FilesDownloadThreadsQty
        {
            get
            {
                if (mFilesDownloadThreadsQty == null)
                    mFilesDownloadThreadsQty = Convert.ToInt32(GetOption("FilesDownloadThreadsQty", 4));
                return (int)mFilesDownloadThreadsQty;
            }
            set
            {
                mFilesDownloadThreadsQty = value;
                SetOption("FilesDownloadThreadsQty", value);
                NewsSession.ThreadPoolFilesDownload.MaxNumberOfThreads = value;
            }
        }
        public static int RefreshThreadInterval
        {
            get
            {
                // Stored under the name RefreshIntervalMinutes rather than the property's own
                // name, with a default of 1.
                if (mRefreshThreadInterval == null)
                    mRefreshThreadInterval = Convert.ToInt32(GetOption("RefreshIntervalMinutes", 1));
                return (int)mRefreshThreadInterval;
            }
            set
            {
                mRefreshThreadInterval = value;
                SetOption("RefreshIntervalMinutes", value);
            }
        }
        public static Guid? ActivationGuid
        {
            get
            {
                try
                {
                    if (mActivationGuid == null)
                    {
                        // An absent value returns null without caching, so the registry is read
                        // again on every call until a GUID is stored. Text that is not a valid
                        // GUID makes the constructor throw, and the catch returns null as well.
                        string guidS = (string)GetOption("ActivationGuid", String.Empty);
                        if (guidS == String.Empty)
                            return null;
                        else
                            mActivationGuid = new Guid(guidS);
                    }
                    return mActivationGuid;
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                mActivationGuid = value;
                // Assigning null deletes the registry value instead of storing an empty string, so
                // the getter's absent-value path applies afterwards.
                if (value == null)
                    RemoveOption("ActivationGuid");
                else
                    SetOption("ActivationGuid", ((Guid)value).ToString());
            }
        }
        public static bool DownloadNewsImages
        {
            get
            {
                // Stored under the name NewsImagesDownload, not the property name.
                if (mDownloadNewsImages == null)
                    mDownloadNewsImages = Convert.ToBoolean(GetOption("NewsImagesDownload", true));
                return (bool)mDownloadNewsImages;
            }
            set
            {
                mDownloadNewsImages = value;
                SetOption("NewsImagesDownload", mDownloadNewsImages);
            }
        }
        public static int MaxEnclosureSize
        {
            get
            {
                if (mMaxEnclosureSize == null)
                    mMaxEnclosureSize = Convert.ToInt32(GetOption("MaxEnclosureSize", CST.DEFAULT_MAX_ENCLOSURE_SIZE));
                return (int)mMaxEnclosureSize;
            }
            set
            {
                mMaxEnclosureSize = value;
                SetOption("MaxEnclosureSize", value);
            }
        }
        public static bool FullManual
        {
            get
            {
                if (mFullManual == null)
                    mFullManual = Convert.ToBoolean(GetOption("FullManual", false));
                return (bool)mFullManual;
            }
            set
            {
                mFullManual = value;
                SetOption("FullManual", value);
            }
        }
        // Emplacement des fichiers associés aux news à télécharger
        public static string EnclosuresLocation
        {
            get { return Alien6Root + Alien6Folder + @"Medias\"; }
        }
        public static ActivationStatus ActivationStatus
        {
            get
            {
                if ((int)mActivationStatus == 100)
                    mActivationStatus = (ActivationStatus)GetOption("ActivationStatus", (int)ActivationStatus.NotActivated);
                return mActivationStatus;
            }
            set
            {
                mActivationStatus = value;
                SetOption("ActivationStatus", (int)mActivationStatus);
            }
        }
        public static NewsSortOrder NewsSortOrder
        {
            get
            {
                // Uses the same int storage as ActivationStatus and defaults to NewestFirst.
                if (mNewsSortOrder == null)
                    mNewsSortOrder = (NewsSortOrder)GetOption("NewsSortOrder", (int)NewsSortOrder.NewestFirst);
                return (NewsSortOrder)mNewsSortOrder;
            }
            set
            {
                mNewsSortOrder = value;
                SetOption("NewsSortOrder", (int)mNewsSortOrder);
            }
        }
        public static DateTime TrialStartDate
        {
            get
            {
                // When no value is stored, the current time becomes the cached start, but the
                // getter does not write it back. Until the setter runs, each new process takes its
                // own first-read time as the start.
                if (mTrialStartDate == null)
                    mTrialStartDate = new DateTime(Convert.ToInt64(GetOption("TrialStartDate", DateTime.Now.Ticks)));
                return (DateTime)mTrialStartDate;
            }
            set
            {
                mTrialStartDate = value;
                SetOption("TrialStartDate", ((DateTime)mTrialStartDate).Ticks);
            }
        }
        public static int FileThresholdInKBytes
        {
            get
            {
                if (mFileThresholdInKBytes == null)
                    mFileThresholdInKBytes = Convert.ToInt32(GetOption("FileThresholdInKBytes", 200));
                return (int)mFileThresholdInKBytes;
            }
            set
            {
                mFileThresholdInKBytes = value;
                SetOption("FileThresholdInKBytes", value);
            }
        }
        public static bool MediaManagerShowDownloadedOnly
        {
            get
            {
                if (mMediaManagerShowDownloadedOnly == null)
                    mMediaManagerShowDownloadedOnly = Convert.ToBoolean(GetOption("MediaManagerShowDownloadedOnly", false));
                return (bool)mMediaManagerShowDownloadedOnly;
            }
            set
            {
                mMediaManagerShowDownloadedOnly = value;
                SetOption("MediaManagerShowDownloadedOnly", value);
            }
        }
        public static bool DisplayBookmarkNote
        {
            get
            {
                if (mDisplayBookmarkNote == null)
                    mDisplayBookmarkNote = Convert.ToBoolean(GetOption("DisplayBookmarkNote", true));
                return (bool)mDisplayBookmarkNote;
            }
            set
            {
                mDisplayBookmarkNote = value;
                SetOption("DisplayBookmarkNote", value);
            }
        }
        public static bool SingleClickOpenBrowser
        {
            get
            {
                // On a Smartphone platform the result is true whatever the cached or stored
                // choice; the setter still stores whatever is assigned.
                if(RALVOVIA.Information.MobileSystem.GetPlatform() == RALVOVIA.Information.Platform.Smartphone)
                    return true;
                if (mSingleClickOpenBrowser == null)
                    mSingleClickOpenBrowser = Convert.ToBoolean(GetOption("SingleClickOpenBrowser", false));
                return (bool)mSingleClickOpenBrowser;
            }
            set
            {
                mSingleClickOpenBrowser = value;
                SetOption("SingleClickOpenBrowser", value);
            }
        }
        public static string AppVersion
        {
            get
            {
                // Defaults to the running NewsSession.AppVersion when nothing is stored; the
                // internal setter keeps writes inside the engine assembly.
                if (mAppVersion == null)
                    mAppVersion = Convert.ToString(GetOption("AppVersion", NewsSession.AppVersion));
                return mAppVersion;
            }
            internal set
            {
                mAppVersion = value;
                SetOption("AppVersion", value);
            }
        }
        #endregion

        #region Methodes
        public static bool Exists(string key)
        {
            // Passing null as the default makes GetOption return null only when the value is
            // missing. Any stored value, even an empty string or zero, therefore counts as
            // existing.
            return GetOption(key, null) != null;
        }
        #endregion

        #region Membres Internes
        internal static string NewDatabaseLocation
        {
            get
            {
                // Defaults to an empty string when nothing is stored.
                if (mNewDatabaseLocation == null)
                    mNewDatabaseLocation = Convert.ToString(GetOption("NewDatabaseLocation", String.Empty));
                return mNewDatabaseLocation;
            }
            set
            {
                mNewDatabaseLocation = value;
                SetOption("NewDatabaseLocation", value);
            }
        }
        #endregion

        #region Methodes Privees
        static private object GetOption(string key, object defaultValue)
        {
            // CreateSubKey opens the key or creates it if missing, so a missing key is not an
            // error, and the using block releases it. SetValue stores ints as DWORDs and
            // everything else as text, so booleans come back as True or False strings, which the
            // getters' Convert.ToBoolean calls parse.
            using (RegistryKey rkRacine = Registry.CurrentUser.CreateSubKey(@"Software\Ixtemex\Times"))
            {
                return rkRacine.GetValue(key,defaultValue);
            }
        }
        static private void SetOption(string key, object value)
        {
            // Opens or creates the same key as GetOption and closes it after writing; each setter
            // assigns its cache field before calling this.
            RegistryKey rkRacine = Registry.CurrentUser.CreateSubKey(@"Software\Ixtemex\Times");
            rkRacine.SetValue(key, value);
            rkRacine.Close();
        }
        static private void RemoveOption(string key)
        {
            RegistryKey rkRacine = Registry.CurrentUser.CreateSubKey(@"Software\Ixtemex\Times");
            // Deletes one named value from the same key; in the shown code only the ActivationGuid
            // setter calls it, when null is assigned.
            rkRacine.DeleteValue(key);
            rkRacine.Close();
        }
        #endregion
    }
}
