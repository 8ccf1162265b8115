/*
 * Holds the process-wide state of the news engine in static fields: the database, three worker
 * pools (text refresh, embedded images, file downloads), timers, licence status and device-state
 * watchers. Initialize() must run before the refresh and progress methods, which use the pools it
 * creates. The string overload only opens a database. A janitor timer starts a thread that
 * refreshes the selected channels whenever CanInitiateCommunication allows it. Phone calls, sync
 * changes, hibernation and database problems lead to StopAllCommunications, which aborts the pools
 * and reports the final progress of each section to event listeners.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RALVOVIA.Databases;
using RALVOVIA.Net.Util;
using RALVOVIA.Information;
using System.IO;
using System.Threading;
using Microsoft.WindowsMobile.Status;
using RALVOVIA.Times.Engine.LanraRiaComm;
using RALVOVIA.CoreLib;
using RALVOVIA.Times.Engine.Properties;
using System.Windows.Forms;
using ActivationStatus = RALVOVIA.CoreLib.ActivationStatus;
using Timer = System.Threading.Timer;

namespace RALVOVIA.Times.Engine
{
    public static class NewsSession
    {
        #region Private Fields

        /// <summary>
        /// Passed to Database; a mismatch with the stored file raises DatabaseVersionException,
        /// which Initialize answers with an upgrade.
        /// </summary>
        private const int SchemaVersion = 1;
        private const string MagicValue = "Les carotte sont cuites";
        public const string ImageFormatExtension = ".png";
        public const int DefaultTtl = 60;
        public const int UndefinedTtl = 0;
        private const int JanitorDelayedStartupSecs = 5;

        /// <summary>
        /// Passed with SchemaVersion to ProceedWithUpgrade when opening fails on a version
        /// mismatch.
        /// </summary>
        private static int mLastUpdateIdForThisSchema = 2;
        private static int mProductId = 1;
        /// <summary>
        /// Last seen sync connection state; CheckActiveSyncThread compares against it to detect
        /// connect and disconnect transitions.
        /// </summary>
        private static bool mActiveSyncState = false;
        private static Timer mJanitorTimer = null;
        private static Timer mActiveSyncConnectionChecker = null;
        private static Database mDb = null;
        private static string mAppPath = string.Empty;
        private static Thread mCheckMissingImagesThread = null;
        private static bool mIsHibernating = false;
        private static string mAppVersion = string.Empty;
        /// <summary>
        /// The licence is checked against the server once per process; later calls reuse
        /// mLicenseProblem.
        /// </summary>
        private static bool mLicenseVerificationDone = false;
        private static bool mLicenseProblem = false;
        /// <summary>
        /// Set when the daily check is found not due or when its thread ends; until then, each call
        /// to CanInitiateCommunication that finds communication possible runs the check again.
        /// </summary>
        private static bool mDayliCheckDone;
        private static SystemState mActiveSyncStateReported;
        private static SystemState mPhoneCallCalling;
        private static SystemState mPhoneCallÌncomingCalling;

        #endregion Private Fields

        #region Public Events

        public static event NewMessageEventDelegate NewMessage;
        public static event NewLanguageEventDelegate NewLanguage;
        public static event SectionListChangedDelegate SectionListChanged;
        public static event NewsSectionEventDelegate NewsSectionRefreshed;
        public static event DatabaseInitializationDelegate DatabaseInitializationChanged;
        public static event SeriousProblemDelegate SeriousProblemOccured;

        #endregion Public Events

        #region Public Methods

        public static void SetProductId(int productId)
        {
            mProductId = productId;
        }

        public static void Initialize(string database)
        {
            // Opens only the database and hooks its problem event; no pools, timers or watchers
            // are created.
            mDb = new Database(database, SchemaVersion, Options.FileThresholdInKBytes);
            mDb.DatabaseProblem += new Database.DatabaseProblemDelegate(mDb_DatabaseProblem);
        }

        /// <summary>
        /// On a database failure all network work is stopped first, and only then are listeners
        /// told.
        /// </summary>
        private static void mDb_DatabaseProblem()
        {
            StopAllCommunications();

            if (SeriousProblemOccured != null)
                SeriousProblemOccured();
        }

        public static void Initialize()
        {
            // The pools are created before the try, so they exist even when a later step fails.
            mThreadPoolRefresh = new ChannelsRefreshThreadPool(Options.RefreshThreadsQty, ThreadPriority.BelowNormal);
            mThreadPoolImagesDownload = new EnclosuresDownloadThreadPool<EmbeddedImageEnclosure>(Options.ImagesDownloadThreadsQty, ThreadPriority.BelowNormal);
            mThreadPoolFilesDownload = new EnclosuresDownloadThreadPool<FileEnclosure>(Options.FilesDownloadThreadsQty, ThreadPriority.BelowNormal);
            string databaseFile = Options.Database;

            try
            {
                mActiveSyncState = NetUtil.IsActiveSyncConnection();
                
                // A missing AppVersion option marks a first run, which starts the trial today and
                // records the current version.
                if (!Options.Exists("AppVersion"))
                {
                    // this is a first run
                    Options.TrialStartDate = DateTime.Today;	
                    Options.AppVersion = NewsSession.AppVersion;
                }

                // When a database file sits inside the folder named by Options.Database, that
                // whole folder is deleted before the database is opened.
                if (File.Exists(databaseFile + "\\RALVOVIA.Times.db"))
                    Directory.Delete(databaseFile, true);

                if (!Directory.Exists(Path.GetDirectoryName(databaseFile)))
                    Directory.CreateDirectory(Path.GetDirectoryName(databaseFile));

                if (!Directory.Exists(Options.EnclosuresLocation))
                    Directory.CreateDirectory(Options.EnclosuresLocation);

                mAppPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

                try
                {
                    AccurateTimer.Start();
                    mDb = new Database(databaseFile, SchemaVersion, Options.FileThresholdInKBytes);
                    mDb.DatabaseProblem += new Database.DatabaseProblemDelegate(mDb_DatabaseProblem);
                    AccurateTimer.Stop();
                    // An empty database is filled through DatabaseUpdater.
                    if (mDb.RecordQty == 0)
                    {
                        // this condition should come true only once, when the application 
                        // is first launched. So the source selection will get populated
                        // with a few levels
                        new DatabaseUpdater().UpdateInformation();
                    }
                }
                catch (DatabaseVersionException)
                {
                    // The failed constructor assigned nothing, so mDb keeps its earlier value and
                    // must be non-null after the upgrade. Otherwise attaching the handler throws
                    // and the outer catch raises SeriousProblemOccured.
                    new DatabaseUpdater().ProceedWithUpgrade(mLastUpdateIdForThisSchema, SchemaVersion);
                    mDb.DatabaseProblem += new Database.DatabaseProblemDelegate(mDb_DatabaseProblem);
                }

                // Forces a header-image check on the next RefreshAll or daily check.
                Options.CheckForMissingSectionImages = true;

                // The first tick comes after JanitorDelayedStartupSecs (5 s), then one every
                // RefreshThreadInterval minutes.
                mJanitorTimer = new Timer(new TimerCallback(StartJanitor), null, new TimeSpan(0, 0, JanitorDelayedStartupSecs), new TimeSpan(0, Options.RefreshThreadInterval, 0));

                // From OS major version 5, change notifications for syncing and for outgoing and
                // incoming calls are used. Older versions poll the sync connection with a timer
                // whose first delay of 5 is in milliseconds.
                if (MobileSystem.OperatingSystem.Version.Major >= 5)
                {
                    mActiveSyncStateReported = new SystemState(SystemProperty.ActiveSyncSyncing);
                    mActiveSyncStateReported.Changed += new ChangeEventHandler(mActiveSyncStateReported_Changed);

                    mPhoneCallCalling = new SystemState(SystemProperty.PhoneCallCalling);
                    mPhoneCallCalling.Changed += new ChangeEventHandler(mPhoneCallCalling_Changed);

                    mPhoneCallÌncomingCalling = new SystemState(SystemProperty.PhoneIncomingCall);
                    mPhoneCallÌncomingCalling.Changed += new ChangeEventHandler(mPhoneCallCalling_Changed);
                }
                else
                    mActiveSyncConnectionChecker = new Timer(new TimerCallback(CheckActiveSync), null, 5, Options.ActiveSyncCheckInterval);

            }
            catch (Exception)
            {
                // Any failure above skips the remaining setup steps and only raises
                // SeriousProblemOccured.
                if (SeriousProblemOccured != null)
                    SeriousProblemOccured();
            }
        }

        public static List<FileSystemBaseEnclosure> GetAllEnclosures()
        {
            return GetEnclosures(false);
        }

        public static List<FileSystemBaseEnclosure> GetDownloadedEnclosures()
        {
            return GetEnclosures(true);
        }

        /// <summary>
        /// Collects image, audio/video and file enclosures of all news, in that order. With
        /// showDownloadedOnly set, only those whose OnlineStatus is Downloaded are kept.
        /// </summary>
        private static List<FileSystemBaseEnclosure> GetEnclosures(bool showDownloadedOnly)
        {
            List<FileSystemBaseEnclosure> enclosures = new List<FileSystemBaseEnclosure>();
            RecordList<ImageEnclosure> imageEnclosures = Database.Records<ImageEnclosure>();

            foreach (ImageEnclosure imageEnclosure in imageEnclosures)
            {
                if (!showDownloadedOnly || imageEnclosure.OnlineStatus == DownloadedState.Downloaded)
                    enclosures.Add(imageEnclosure);
            }

            RecordList<AudioVideoEnclosure> avEnclosures = Database.Records<AudioVideoEnclosure>();

            foreach (AudioVideoEnclosure avEnclosure in avEnclosures)
            {
                if (!showDownloadedOnly || avEnclosure.OnlineStatus == DownloadedState.Downloaded)
                    enclosures.Add(avEnclosure);
            }
            
            RecordList<FileEnclosure> fileEnclosures = Database.Records<FileEnclosure>();

            foreach (FileEnclosure fileEnclosure in fileEnclosures)
            {
                if (!showDownloadedOnly || fileEnclosure.OnlineStatus == DownloadedState.Downloaded)
                    enclosures.Add(fileEnclosure);
            }

            enclosures.TrimExcess();
            return enclosures;
        }

        public static void ExportDatabaseAndSettings(DatabaseInitializationDelegate progressDel)
        {
            // Export and import use the same fixed file in the temp folder, so an import reads
            // what the last export wrote unless the file was replaced. Progress is reported as 0,
            // then 1.
            string fileLocation = Path.GetTempPath() + "RALVOVIA.Times.xml";

            if (progressDel != null)
                progressDel(0);

            OpmlFile.ExportWholeDatabase(fileLocation);

            if (progressDel != null)
                progressDel(1);
        }

        public static void ImportDatabaseAndSettings(DatabaseInitializationDelegate progressDel)
        {
            string fileLocation = Path.GetTempPath() + "RALVOVIA.Times.xml";

            if (progressDel != null)
                progressDel(0);

            OpmlFile.ImportWholeDatabase(fileLocation);

            if (progressDel != null)
                progressDel(1);
        }

        public static RecordList<NewsSection> NewsSections
        {
            get { return mDb.Records<NewsSection>(); }
        }

        public static List<int> GetNewsSectionsIds()
        {
            return mDb.Records<NewsSection>().InternalRecordIds;
        }

        public static Database Database
        {
            get { return mDb; }
            internal set { mDb = value; }
        }

        public static string AppVersion
        {
            get
            {
                // Built once from the assembly version and cached for later calls.
                if (mAppVersion.Length == 0)
                {
                    // The following notes are somewhat useful when changing the version number
                    // on the assembly
                    //
                    //assemble version = X.Y.Z.W (where Z is 0 for alpha, 1 for beta, 2 for RC and 3 for final releases)

                    Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;
                    string onlyRomanAlphaReleaseType = "";
                    string revisionNumberString = appVersion.Revision.ToString();
                    
                    switch (appVersion.Build)
                    {
                        case 0:
                            onlyRomanAlphaReleaseType = "a";
                            break;
                        case 1:
                            onlyRomanAlphaReleaseType = "b";
                            break;
                        case 2:
                            onlyRomanAlphaReleaseType = "RC";
                            break;
                        case 3:
                            if (appVersion.Revision == 0)
                                revisionNumberString = "";
                            else
                                onlyRomanAlphaReleaseType = ".";
                            break;
                    }

                    mAppVersion = String.Format("{0}.{1}{2}{3}", appVersion.Major, appVersion.Minor, onlyRomanAlphaReleaseType, revisionNumberString);
                }

                return mAppVersion;
            }
        }

        /// <summary>
        /// Build number 1 marks a beta, for which VerifyLicense accepts the licence without any
        /// check.
        /// </summary>
        public static bool IsBetaSoftware()
        {
            Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;
            return appVersion.Build == 1;
        }


        public static string AppPath
        {
            get { return mAppPath; }
        }

        /// <summary>
        /// The refresh runs on a background thread. The header-image check, when flagged, starts
        /// its own thread from here.
        /// </summary>
        public static void RefreshAll()
        {
            Thread thread = new Thread(new ThreadStart(RefreshAllThread));
            thread.Name = "RefreshAll";
            thread.Priority = ThreadPriority.BelowNormal;
            thread.IsBackground = true;
            thread.Start();

            if (Options.CheckForMissingSectionImages)
                CheckForMissingSectionHeaderImages(true);
        }

        /// <summary>
        /// Timers and threads are stopped before the pools, and the database is disposed last. An
        /// exception skips the remaining steps without being reported.
        /// </summary>
        public static void Dispose()
        {
            try
            {
                if (mJanitorTimer != null)
                    mJanitorTimer.Dispose();

                if (mActiveSyncConnectionChecker != null)
                    mActiveSyncConnectionChecker.Dispose();

                if (mCheckMissingImagesThread != null)
                    mCheckMissingImagesThread.Abort();

                if (mThreadPoolRefresh != null)
                    mThreadPoolRefresh.Dispose();

                if (mThreadPoolImagesDownload != null)
                    mThreadPoolImagesDownload.Dispose();

                if (mThreadPoolFilesDownload != null)
                    mThreadPoolFilesDownload.Dispose();

                if (mDb != null)
                    mDb.Dispose();
            }
            catch
            {
            }
        }

        public static void GetSectionRefreshProgress(int sectionId, out float txtProgress, out float imgProgress, out float etcProgress)
        {
            txtProgress = mThreadPoolRefresh.GetSectionRefreshProgress(sectionId);
            imgProgress = mThreadPoolImagesDownload.GetSectionRefreshProgress(sectionId);
            etcProgress = mThreadPoolFilesDownload.GetSectionRefreshProgress(sectionId);
        }

        /// <summary>
        /// Communication needs a valid licence, no active phone call on OS 5 and later, and a
        /// network path. Because &amp;&amp; binds tighter than ||, a sync connection alone is
        /// enough; otherwise automatic communication must be allowed and a network present.
        /// </summary>
        public static bool CanInitiateCommunication()
        {
            if (!VerifyLicense(false))
                return false;

            if (MobileSystem.OperatingSystem.Version.Major >= 5)
            {
                if (SystemState.PhoneCallTalking)
                    return false;
            }

            bool isSynced = NetUtil.IsActiveSyncConnection();
            bool differedCheck = isSynced || Options.AllowAutomaticCommunication && NetUtil.IsNetworked();

            // The first time communication is possible, the daily check is started.
            if (differedCheck && !mDayliCheckDone)
                ExecuteDailyCheck();

            return differedCheck;
        }

        public static bool VerifyLicense(bool forceMessageBox)
        {
            // After a verification with no problem, later calls return true at once.
            if (mLicenseVerificationDone && !mLicenseProblem) // this last condition is there in case a test user reset its state
                return true;

            // when doing a beta version, don't do any license activation
            // making life easier when testing beta features
            //
            // Once a beta has become a public Release, update the appVersion assembly attributes

            if (IsBetaSoftware())
                return true;

            string caption = Resources.LicenseProblemTitle;
            string message = String.Empty;

            // With a result already stored, the server is not asked again. A message box appears
            // only when forceMessageBox is set and a problem exists, and the stored
            // ActivationStatus picks its text.
            if (mLicenseVerificationDone)
            {
                if (mLicenseProblem && forceMessageBox)
                {
                    switch (Options.ActivationStatus)
                    {
                        case ActivationStatus.NotActivated:
                            message = Resources.LicenseProblemEvaluationPeriodExpired;
                            break;
                        case ActivationStatus.Activated:
                        case ActivationStatus.NotActivatedCounterParty:
                        case ActivationStatus.ResettedByCustomerCareService:
                        default:
                            message = String.Format(Resources.LicenseProblemViolation, Options.ActivationStatus.ToString());
                            break;
                    }

                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                }

                return !mLicenseProblem;
            }

            try
            {
                ServerCommunications comm = new ServerCommunications();

                // retrieve the licensing information here
                // we want to know how many days are left on the trial period
                // and the activation status of this unique product

                string guid = String.Empty;
                LanraRiaComm.ActivationStatus activationStatus = LanraRiaComm.ActivationStatus.DoesNotExist;
                int evaluationPeriodLeft = 0;
                long trialStartDate = 0;

                // Without a stored activation guid a new licence is requested and its guid kept if
                // one is returned; otherwise the stored guid is checked. Both calls send the
                // device id.
                if (Options.ActivationGuid == null)
                {
                    // retrieve new license informatin and verify the state of this license
                    comm.GetNewLicense(mProductId, MobileSystem.GetDeviceID(), ref guid, ref activationStatus, ref evaluationPeriodLeft, ref trialStartDate);

                    if (guid != String.Empty)
                        Options.ActivationGuid = new Guid(guid);
                }
                else
                    comm.GetLicenseInfo(Options.ActivationGuid.ToString(), MobileSystem.GetDeviceID(), ref activationStatus, ref evaluationPeriodLeft, ref trialStartDate);

                // The trial start date and activation status returned by the server are stored
                // whatever the outcome.
                Options.TrialStartDate = new DateTime(trialStartDate);
                Options.ActivationStatus = (ActivationStatus)activationStatus;

                // Abused, DoesNotExist and Retired count as violations. Any other status is
                // accepted only while evaluationPeriodLeft is above zero.
                switch (activationStatus)
                {
                    case LanraRiaComm.ActivationStatus.Abused:
                    case LanraRiaComm.ActivationStatus.DoesNotExist:
                    case LanraRiaComm.ActivationStatus.Retired:
                        mLicenseProblem = true;
                        message = String.Format(Resources.LicenseProblemViolation, activationStatus.ToString());
                        break;
                    default:
                        if (evaluationPeriodLeft > 0)
                            mLicenseProblem = false;
                        else
                        {
                            message = Resources.LicenseProblemEvaluationPeriodExpired;
                            mLicenseProblem = true;
                        }

                        break;
                }

                if (mLicenseProblem)
                {
                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                    return false;
                }

                return true;
            }
            catch
            {
                // if for any reason we can't verify the license
                // we let it live, the next time this application
                // will be launched things might be working out better.
                // this verification is only done one time per program execution
                mLicenseProblem = false;
                return true;
            }
            finally
            {
                // Marks the verification done on every path, including failures, so later calls
                // use the stored result.
                mLicenseVerificationDone = true;
            }
        }

        /// <summary>
        /// In threaded mode the thread is kept in mCheckMissingImagesThread, so Dispose and
        /// StopAllCommunications can abort it; otherwise the check runs on the caller's thread.
        /// </summary>
        public static void CheckForMissingSectionHeaderImages(bool threaded)
        {
            if (threaded)
            {
                mCheckMissingImagesThread = new Thread(new ThreadStart(CheckForMissingSectionHeaderImagesThread));
                mCheckMissingImagesThread.Name = "CheckForMissingSectionHeaderImagesThread";
                mCheckMissingImagesThread.Priority = ThreadPriority.BelowNormal;
                mCheckMissingImagesThread.Start();
            }
            else
                CheckForMissingSectionHeaderImagesThread();
        }

        /// <summary>
        /// Entering hibernation stops all communication once, and while the flag is set the janitor
        /// and sync-poll ticks do nothing. Leaving only clears the flag.
        /// </summary>
        public static void Hibernate(bool value)
        {
            if (value)
            {
                if (mIsHibernating)
                    return;

                StopAllCommunications();
                mIsHibernating = true;
            }
            else
                mIsHibernating = false;
        }

        public static ActivationStatus ActivateLicense(string userEmail)
        {
            ServerCommunications comm = new ServerCommunications();
            LanraRiaComm.ActivationStatus activationStatus = LanraRiaComm.ActivationStatus.NotActivated;

            // Without a guid, a verification is tried first to obtain one.
            if (Options.ActivationGuid == null)
                // Just to make sure in the case of test user this would have been already called
                VerifyLicense(false);

            // When the email equals MagicValue or still no guid exists, nothing is sent: the
            // licence is marked verified without a problem, and NotActivatedCounterParty is
            // returned.
            if (userEmail == MagicValue || Options.ActivationGuid == null)
            {
                // we exit here because of small video indicating
                // how a crack can be made on this process. The use of Magical
                // passwords here is great, but it renders the whole obfuscation process
                // so easily crackable that I had to do something to prevent weak hackers to gain pleasure by just looking
                // at this assembly. This will stop them (for a while)
                //
                // New remark: We always have to be carfeful when test users want to activate a license
                // but have already one. My giving a working guid will just be sending back activated results
                // to the customer and won't allow the license activation to ever take place.

                mLicenseVerificationDone = true;
                mLicenseProblem = false;    // to make sure we don't have a problem somewhere left
                return ActivationStatus.NotActivatedCounterParty;
            }

            activationStatus = LanraRiaComm.ActivationStatus.NotActivated;

            // If the activation call throws, the same result is returned and the licence is also
            // marked fine.
            try
            {
                activationStatus = comm.ActivateProduct(Options.ActivationGuid.ToString(), userEmail, MobileSystem.GetDeviceID());
            }
            catch
            {
                // we ignore all exceptions here, just go on with the application
                mLicenseVerificationDone = true;
                mLicenseProblem = false;
                return ActivationStatus.NotActivatedCounterParty;
            }

            // A DoesNotExist answer drops the stored guid, verifies again and retries the
            // activation once.
            if (activationStatus == LanraRiaComm.ActivationStatus.DoesNotExist)
            {
                Options.ActivationGuid = null;
                VerifyLicense(false);
                activationStatus = comm.ActivateProduct(Options.ActivationGuid.ToString(), userEmail, MobileSystem.GetDeviceID());
            }

            Options.ActivationStatus = (ActivationStatus)activationStatus;

            // Only Activated clears the problem flag; any other answer leaves the flag as it was.
            if (Options.ActivationStatus == ActivationStatus.Activated)
                mLicenseProblem = false;

            return (ActivationStatus)activationStatus;
        }

        #endregion Public Methods

        #region Internal Methods

        internal static void SendMessage(string message)
        {
            if (NewMessage != null)
                NewMessage(message);
        }

        internal static ChannelsRefreshThreadPool ThreadPoolRefresh
        {
            get { return mThreadPoolRefresh; }
        }

        internal static EnclosuresDownloadThreadPool<EmbeddedImageEnclosure> ThreadPoolImagesDownload
        {
            get { return mThreadPoolImagesDownload; }
        }

        public static EnclosuresDownloadThreadPool<FileEnclosure> ThreadPoolFilesDownload
        {
            get { return mThreadPoolFilesDownload; }
        }

        /// <summary>
        /// A progress of 1 left from an earlier run is reported as 0, so a new refresh starts from
        /// empty bars.
        /// </summary>
        internal static void SignalNewsSectionBeginRefresh(int sectionId)
        {
            float txtProgress = mThreadPoolRefresh.GetSectionRefreshProgress(sectionId);
            float imgProgress = mThreadPoolImagesDownload.GetSectionRefreshProgress(sectionId);
            float fileProgress = mThreadPoolFilesDownload.GetSectionRefreshProgress(sectionId);

            if (txtProgress == 1)
                txtProgress = 0;

            if (imgProgress == 1)
                imgProgress = 0;

            if (fileProgress == 1)
                fileProgress = 0;

            if (NewsSectionRefreshed != null)
            {
                NewsSection section = mDb.GetRecord<NewsSection>(sectionId);
                NewsSectionRefreshed(section, txtProgress, imgProgress, fileProgress);
            }
        }

        /// <summary>
        /// LastUpdate is stamped only when text progress has reached 1. Any exception, for example
        /// from the lookup or the listeners, is swallowed.
        /// </summary>
        internal static void SignalNewsSectionRefreshed(int sectionId)
        {
            try
            {
                float txtProgress = mThreadPoolRefresh.GetSectionRefreshProgress(sectionId);
                float imgProgress = mThreadPoolImagesDownload.GetSectionRefreshProgress(sectionId);
                float fileProgress = mThreadPoolFilesDownload.GetSectionRefreshProgress(sectionId);
                NewsSection section = mDb.GetRecord<NewsSection>(sectionId);

                if (txtProgress == 1)
                {
                    section.LastUpdate = DateTime.Now;
                    section.Update();
                }

                if (NewsSectionRefreshed != null)
                    NewsSectionRefreshed(section, txtProgress, imgProgress, fileProgress);
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Each stage has its own guard, so a failure in one does not skip the others. The final
        /// reports run in finally, so listeners get the current progress of every section even if
        /// aborting failed. Only the refresh pool is null-checked; the other two are created with
        /// it by Initialize().
        /// </summary>
        internal static void StopAllCommunications()
        {
            try
            {
                if (mCheckMissingImagesThread != null)
                    mCheckMissingImagesThread.Abort();
            }
            catch
            {
            }

            try
            {
                if (mThreadPoolRefresh != null)
                {
                    mThreadPoolRefresh.AbortAll();
                    mThreadPoolImagesDownload.AbortAll();
                    mThreadPoolFilesDownload.AbortAll();
                }
            }
            catch
            {
            }
            finally
            {
                try
                {
                    foreach (int id in GetNewsSectionsIds())
                        SignalNewsSectionRefreshed(id);

                    if (Options.DebugMode && NewMessage != null)
                        NewMessage("StopAllCommunications called!");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Raised only while Options.InitialConfiguration is set.
        /// </summary>
        internal static void RaiseDbInitializationChanged(float value)
        {
            if (DatabaseInitializationChanged != null && Options.InitialConfiguration)
                DatabaseInitializationChanged(value);
        }

        internal static void RaiseNewMessage(string message)
        {
            if (NewMessage != null)
                NewMessage(message);
        }

        internal static void RaiseNewLanguage(string code, string description)
        {
            if (NewLanguage != null)
                NewLanguage(code, description);
        }

        internal static void RaiseSectionListChanged()
        {
            if (SectionListChanged != null)
                SectionListChanged();
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Assigned only by Initialize(); they stay null after the string overload.
        /// </summary>
        private static ChannelsRefreshThreadPool mThreadPoolRefresh;
        private static EnclosuresDownloadThreadPool<EmbeddedImageEnclosure> mThreadPoolImagesDownload;
        private static EnclosuresDownloadThreadPool<FileEnclosure> mThreadPoolFilesDownload;

        /// <summary>
        /// The licence is checked on the background thread. Sections are refreshed in turn, and an
        /// exception silently ends the loop.
        /// </summary>
        private static void RefreshAllThread()
        {
            try
            {
                if (!VerifyLicense(false))
                    return;

                foreach (NewsSection newsSection in NewsSections)
                    newsSection.Refresh();
            }
            catch
            { 
            }
        }

        private static void CheckForMissingSectionHeaderImagesThread()
        {
            try
            {
                foreach (NewsSection section in Database.Records<NewsSection>())
                {
                    if (section.IsSelected)
                        section.EnsureHeaderImagesDownloaded();
                }

                // The flag is cleared only after every selected section has been handled; an
                // exception leaves it set, so a later call repeats the check.
                Options.CheckForMissingSectionImages = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The timer callback only starts a background thread and then returns.
        /// </summary>
        private static void StartJanitor(object state)
        {
            if (mIsHibernating)
                return;

            Thread thread = new Thread(new ThreadStart(JanitorThread));
            thread.Name = "JanitorThread";
            thread.Priority = ThreadPriority.BelowNormal;
            thread.IsBackground = true;
            thread.Start();
        }

        private static void CheckActiveSync(object state)
        {
            if (mIsHibernating)
                return;

            Thread thread = new Thread(new ThreadStart(CheckActiveSyncThread));
            thread.Name = "CheckActiveSyncThread";
            thread.Priority = ThreadPriority.BelowNormal;
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// A disconnect stops communication only when the device was connected and automatic
        /// communication is off. A new connection waits ActiveSyncInitDelay before refreshing
        /// everything. Full manual mode skips both.
        /// </summary>
        private static void CheckActiveSyncThread()
        {
            try
            {
                if (Options.FullManual)
                    return;

                if (!NetUtil.IsActiveSyncConnection())
                {
                    if (mActiveSyncState && !Options.AllowAutomaticCommunication)
                        StopAllCommunications();

                    mActiveSyncState = false;
                }
                else
                {
                    if (!mActiveSyncState)
                    {
                        Thread.Sleep(Options.ActiveSyncInitDelay);
                        mActiveSyncState = true;
                        RefreshAll();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Skipped in full manual mode, and while a new database location is pending.
        /// </summary>
        private static void JanitorThread()
        {
            if (Options.FullManual)
                return;

            // nothing is refreshed while the folders are being moved
            if (Options.NewDatabaseLocation.Length > 0)
                return;

            try
            {
                bool differedCheck = CanInitiateCommunication();

                if (differedCheck)
                {
                    // Only channels whose IDX_SELECTED index holds 1 are pushed for refresh.
                    RecordList<NewsChannel> channels = mDb.Records<NewsChannel>(NewsChannel.IDX_SELECTED, 1L);

                    foreach (NewsChannel channel in channels)
                        channel.PushRefresh();
                }
            }
            catch
            {
            }
            finally
            {
                // Forces a collection after every janitor run, whatever its outcome.
                GC.Collect();
            }
        }

        private static void ExecuteDailyCheck()
        {
            // here we verify if it's time to upgrade the software or not. If it is,
            // we start the execution of the thread and pray for a constructive outcome

            if (DateTime.Now.Subtract(Options.LastUpdateCheck).TotalHours >= Options.DailyCheckInterval)
            {
                // The check runs only when at least DailyCheckInterval hours have passed since
                // LastUpdateCheck; otherwise it is marked done at once. When it does run, the done
                // flag is set only when the thread ends.
                Thread thread = new Thread(new ThreadStart(ExecuteDailyCheckThread));
                thread.Name = "DailyCheck";
                thread.Priority = ThreadPriority.BelowNormal;
                thread.IsBackground = true;
                thread.Start();
            }
            else
                mDayliCheckDone = true;

            if (Options.CheckForMissingSectionImages)
                CheckForMissingSectionHeaderImages(true);
        }

        private static void ExecuteDailyCheckThread()
        {
            // for the moment this only performs the check for new software
            // but later on it could just do much more in the background
            // while the user is sleeping

            // Note: from now on, the client is no longer resposible for determining
            // whether a new product is available or not. This job is delegated to the
            // server.
            try
            {
                lock(Thread.CurrentThread)
                    new DatabaseUpdater().UpdateInformation();

                // Updated only after a successful update. mDayliCheckDone is set even on failure,
                // so this process does not try again.
                Options.LastUpdateCheck = DateTime.Now;

                if (Options.DebugMode)
                    SendMessage("Daily Check has been ran.");
            }
            catch (Exception)
            {
            }
            finally
            {
                mDayliCheckDone = true;
            }
        }

        /// <summary>
        /// Copies every file below directory to the same relative path under NewDatabaseLocation by
        /// replacing Alien6Root in its full path; with root \A and new location \B, \A\x\f.db
        /// becomes \B\x\f.db. The originals stay. Target folders are created only as parents of
        /// entries, so empty folders are not recreated. File.Copy throws if the target exists.
        /// </summary>
        private static void MoveDirectory(string directory)
        {
            DirectoryInfo di = new DirectoryInfo(directory);

            foreach (FileSystemInfo fsInfo in di.GetFileSystemInfos())
            {
                // this is where we do the trick, changing the folder location
                string newFileName = fsInfo.FullName.Replace(Options.Alien6Root, Options.NewDatabaseLocation);

                if ((fsInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    if (!Directory.Exists(Path.GetDirectoryName(newFileName)))
                        Directory.CreateDirectory(Path.GetDirectoryName(newFileName));
                    
                    MoveDirectory(fsInfo.FullName);
                }
                else
                {
                    if (!Directory.Exists(Path.GetDirectoryName(newFileName)))
                        Directory.CreateDirectory(Path.GetDirectoryName(newFileName));
                    
                    // We copy the file to the new location
                    File.Copy(fsInfo.FullName, newFileName);
                }
            }
        }

        /// <summary>
        /// Shared by the outgoing and incoming call watchers; a call starting stops all
        /// communication.
        /// </summary>
        private static void mPhoneCallCalling_Changed(object sender, ChangeEventArgs args)
        {
            if (Convert.ToBoolean(args.NewValue))
                StopAllCommunications();
        }

        /// <summary>
        /// When syncing starts, this waits ActiveSyncInitDelay on the notification thread and then
        /// refreshes everything. When it ends, communication stops unless automatic communication
        /// is allowed.
        /// </summary>
        private static void mActiveSyncStateReported_Changed(object sender, ChangeEventArgs args)
        {
            if (Convert.ToBoolean(args.NewValue))
            {
                Thread.Sleep(Options.ActiveSyncInitDelay);
                RefreshAll();
            }
            else
            {
                if (!Options.AllowAutomaticCommunication)
                    StopAllCommunications();
            }
        }

        #endregion Private Methods
    }
}
