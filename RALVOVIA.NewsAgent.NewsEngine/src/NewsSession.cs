/*
 * Runs one news session: on construction it applies any pending database move, opens or rebuilds
 * the database, and applies the preconfigured update script. A janitor timer then periodically
 * starts a low-priority thread that queues a refresh of every section while auto-refresh is on and
 * the network is up. The database and the refresh thread pool live in static fields, so the static
 * Database and ThreadPoolRefresh reflect the most recently built session. A database move is
 * requested through RequestChangeDatabaseLocation but only carried out by the next constructor
 * call. The refresh pool reports back through SignalNewsSectionRefreshed, which stamps finished
 * sections and forwards progress to the caller's delegate.
 */
using System;
using System.IO;
using System.Xml;
using System.Web;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using RALVOVIA.NewsAgent.Framework;
using RALVOVIA.Databases;
using RALVOVIA.Net.Util;
using RALVOVIA.NewsAgent.NewsEngine.LanraRiaComm;

#pragma warning disable 67
namespace RALVOVIA.NewsAgent.NewsEngine
{
	public class NewsSession : IDisposable
	{
		/// <summary>
		/// Passed to the Database constructor; a stored file with a different schema raises
		/// SchemaMismatchException, which makes the constructor delete and rebuild the data.
		/// </summary>
		private const int SchemaVersion = 93;
		public const string ImageFormatExtension = ".png";
		public const int RefreshThreadCount = 5;
		public const int DefaultTtl = 60;
		private const int JanitorDelayedStartupSecs = 5;
        
		public event NewMessageEventDelegate NewMessage;
		public event NewLanguageEventDelegate NewLanguage;
		public event SectionListChangedDelegate SectionListChanged;

		private Timer mJanitorTimer;
		private string mAppPath = string.Empty;
		
		/// <summary>
		/// Static, so every later session replaces the database and pool seen by
		/// NewsSession.Database, OpmlFile and other static callers.
		/// </summary>
		private static Database mDb;
		private static NewsSectionEventDelegate mNewsSectionRefreshEvent;
		private DatabaseInitializationDelegate mDatabaseInitializationEvent;
        
		private static ChannelsRefreshThreadPool mThreadPoolRefresh;

		/// <summary>
		/// Maps a section's PreConfiguredId to its record Id; it exists only while
		/// UpdateInformation runs and is null before and after.
		/// </summary>
		private Dictionary<string, int> mSectionsCodeCache;

		// ctor
		public NewsSession (string database, NewsSectionEventDelegate newsSectionRefreshEvent, DatabaseInitializationDelegate databaseInitializationEvent)
		{
			// The pool is built before the database opens, so its construction must not touch
			// NewsSession.Database.
			mThreadPoolRefresh = new ChannelsRefreshThreadPool (this, RefreshThreadCount, ThreadPriority.Lowest);
			mDatabaseInitializationEvent = databaseInitializationEvent;
			mNewsSectionRefreshEvent = newsSectionRefreshEvent;

			try
			{
				// process this operation that was scheduled the run before
				if (Options.NewDatabaseLocation.Length > 0)
				{
					// The old root is captured first because ChangeDatabaseLocation overwrites
					// Alien6Root; for example, moving from "C:\A" to "D:\B" turns "C:\A\x\db" into
					// "D:\B\x\db".
					string oldRoot = Options.Alien6Root;
					if (ChangeDatabaseLocation ())
						database = database.Replace (oldRoot, Options.Alien6Root);
				}

				if (!Directory.Exists (Path.GetDirectoryName (database)))
					Directory.CreateDirectory (Path.GetDirectoryName (database));
					
				mAppPath = Path.GetDirectoryName (new Uri (Assembly.GetExecutingAssembly ().GetName ().CodeBase).LocalPath);
				
				try
				{
					// A missing file means a fresh database, so LastUpdateId is reset to 0 and
					// every update in updates.xml is applied again.
					if (!File.Exists (database))
					{
						// reset updates
						Options.ConfigFileLoaded = false;
						Options.LastUpdateId = 0;
					}
					else
					{
						Options.ConfigFileLoaded = true;
					}
					mDb = new Database (database, SchemaVersion);
					
					// UpdateInformation only runs for a fresh database; an existing file keeps its
					// sections and channels untouched.
					if (!Options.ConfigFileLoaded)
						UpdateInformation ();
				}
				catch (SchemaMismatchException)
				{
					try
					{
						// delete existing RALVOVIA.Times' channels
						Directory.Delete (Options.A6TimesRoot, true);
					}
					catch {}
					
					// reset updates
					Options.ConfigFileLoaded = false;
					Options.LastUpdateId = 0;
					
					// rebuild the database
					mDb = new Database (database, SchemaVersion);
					UpdateInformation ();
				}
				
				// The first janitor run is 5 seconds after startup, then it repeats every
				// RefreshThreadInterval minutes; the interval is read once here.
				mJanitorTimer = new Timer (new TimerCallback (StartJanitorThread), null, new TimeSpan (0, 0, JanitorDelayedStartupSecs),
				                           new TimeSpan (0, Options.RefreshThreadInterval, 0));
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// The Sections of RSS channels
		/// </summary>
		public RecordList<NewsSection> NewsSections
		{
			get { return mDb.Records<NewsSection> (); }
		}

		public static Database Database
		{
			get { return mDb; }
		}
		
		public static void RequestChangeDatabaseLocation (string newRoot)
		{
			try
			{
				// store the new root, Options.NewDatabaseLocation will be processed on startup
				Options.NewDatabaseLocation = newRoot;
				ThreadPoolRefresh.AbortAll ();
			}
			catch {}
		}

		/// <summary>
		/// Disposes and flushes all of resources associated with this NewsSession
		/// </summary>
		public void Dispose ()
		{
			// The timer is stopped first so no new janitor thread starts while the pool and
			// database are being disposed.
			if (mJanitorTimer != null) 
				mJanitorTimer.Dispose ();
			
			if (ThreadPoolRefresh != null)
				ThreadPoolRefresh.Dispose ();
				
			NewsSession.mDb.Dispose ();
		}
		
		/// <summary>
		/// Retrieves the progression amount between 0.0f and 1.0f of the refreshing
		/// process of a given NewsSection
		/// </summary>
		/// <param name="sectionId">NewsSection for which you want the progression amount</param>
		/// <returns>Progression amount</returns>
		public float GetSectionRefreshProgress (int sectionId)
		{
			return mThreadPoolRefresh.GetSectionRefreshProgress (sectionId);
		}
	
		internal static ChannelsRefreshThreadPool ThreadPoolRefresh
		{
			get { return mThreadPoolRefresh;}
		}
		
		internal void SignalNewsSectionRefreshed (int sectionId)
		{
			// The section is stamped with LastUpdate only when progress is exactly 1.0; the
			// delegate is told of every intermediate value as well.
			float progressAmount = mThreadPoolRefresh.GetSectionRefreshProgress (sectionId);
			NewsSection newsSection = mDb.GetRecord<NewsSection> (sectionId);
			
			if (progressAmount == 1.0f)
			{
				newsSection.LastUpdate = DateTime.Now;
				newsSection.Update ();
			}
			
			if (mNewsSectionRefreshEvent != null)
				mNewsSectionRefreshEvent.Invoke (newsSection, progressAmount);
		}

		private void SearchNewRss ()
		{
		}

		private void StartJanitorThread (object state)
		{
			// Each timer tick starts its own thread, so a slow janitor run can overlap the next
			// one.
			Thread i = new Thread (new ThreadStart (this.JanitorThread));
			i.Name = "JanitorThread";
			i.Priority = ThreadPriority.Lowest;
			i.Start ();
		}

		private void JanitorThread ()
		{
			// A pending database move stops all refreshing until the application restarts.
			if (Options.NewDatabaseLocation.Length > 0)
				return;
				
			ServerCommunications stc = null;
			try
			{
				stc = new ServerCommunications ();
				
				// Sections are queued through PushRefresh; any exception ends the run silently,
				// and the ServerCommunications object is always disposed.
				if (Options.AutoRefresh && NetUtil.IsNetworked ())
				{
					foreach (NewsSection ns in NewsSections) 
					{
						ns.PushRefresh ();
					}
				}
			}
			catch {}
			finally
			{
				GC.Collect ();
				
				if (stc != null)
					stc.Dispose ();
			}
		}

		private void UpdateInformation ()
		{
			// Set once every operation has been applied; the finally block sends 100.0f only when
			// this stays false while ConfigFileLoaded is true, which includes the early return for
			// an already loaded configuration.
			bool initializationEvent = false;
			try
			{
				XmlDocument x = new XmlDocument ();
				x.XmlResolver = null;
				string updateFile = mAppPath + "\\updates.xml";
				string mainLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
				
				// The script is only read when it exists next to the assembly and the
				// configuration is not loaded yet; otherwise the method returns at once.
				if (File.Exists (updateFile) && !Options.ConfigFileLoaded)
					x.Load (updateFile);
				else
					return;

				if (mDatabaseInitializationEvent != null && !Options.ConfigFileLoaded)
					mDatabaseInitializationEvent (0.0f);
								
				int messageId = 0;

				// Only English and French sections are installed; any other culture falls back to
				// English.
				if (mainLanguage != "en" && mainLanguage != "fr")
					mainLanguage = "en";

				RecordList<NewsSection> allSections = mDb.Records<NewsSection> ();
				mSectionsCodeCache = new Dictionary<string, int> (allSections.Count);
				// The cache keeps the first section for each PreConfiguredId, and AddSection
				// extends it so that later operations in the same run can find new sections.
				foreach (NewsSection newsSection in allSections) 
				{
					if (!mSectionsCodeCache.ContainsKey (newsSection.PreConfiguredId))
						mSectionsCodeCache.Add (newsSection.PreConfiguredId, newsSection.Id);
				}
				
				// Counts every operation, including those in updates that will be skipped, so the
				// progress fraction uses the whole file as its total.
				int updateCount = 0;
				foreach (XmlElement upd in x.DocumentElement.ChildNodes)
				{
					foreach (XmlElement ope in upd.ChildNodes)
						updateCount++;
				}
				int interationCount = 0;

				foreach (XmlElement update in x.DocumentElement.ChildNodes)
				{
					// Updates are applied in document order; only those with an id above
					// LastUpdateId run. Example: with LastUpdateId 4 and updates 3, 5, 6, update 3
					// is skipped and 5 and 6 run.
					messageId = Convert.ToInt32 (update.Attributes ["id"].Value);
					
					if (Options.LastUpdateId < messageId)
					{
						foreach (XmlElement operation in update.ChildNodes)
						{
							switch (operation.Name)
							{
								case "section-add":
									if (operation.Attributes ["lang"].Value == mainLanguage)
										AddSection (operation);
									break;
								case "section-delete":
									DeleteSection (operation);
									break;
								case "section-update":
									UpdateSection (operation);
									break;
								case "channel-add":
									AddChannel (operation, mainLanguage);
									break;
								case "channel-delete":
									DeleteChannel (operation);
									break;
								case "channel-update":
									UpdateChannel (operation);
									break;
								case "language-add":
									if (NewLanguage != null)
										NewLanguage (operation.Attributes ["code"].Value, operation.Attributes ["name"].Value);
									break;
								case "message":
									if (NewMessage != null)
										NewMessage (operation.Attributes ["text"].Value);
									break;
							}
							interationCount++;
							
							if (mDatabaseInitializationEvent != null && !Options.ConfigFileLoaded)
								mDatabaseInitializationEvent (interationCount / (float)updateCount);
						}
					}
				}
				
				initializationEvent = true;
				// Stores the id of the last update element in the file, not the highest id seen;
				// in the example above, that is 6.
				Options.LastUpdateId = messageId;
				Options.ConfigFileLoaded = true;
				
				mSectionsCodeCache = null;
			}
			catch {}
			finally
			{		
				if (mDatabaseInitializationEvent != null && Options.ConfigFileLoaded && !initializationEvent)
					mDatabaseInitializationEvent (100.0f);
			}
		}
		
		private void AddSection (XmlElement operation)
		{
			// The section is created before it is cached, because the cache needs the record Id
			// that Create assigns.
			NewsSection ns = new NewsSection (operation.Attributes ["id"].Value, operation.Attributes ["text"].Value);
			ns.Create (mDb);
			if (!mSectionsCodeCache.ContainsKey (ns.PreConfiguredId))
				mSectionsCodeCache.Add (ns.PreConfiguredId, ns.Id);
			
			if (SectionListChanged != null) 
				SectionListChanged ();
		}

		private void DeleteSection (XmlElement operation)
		{
			// Only the first section with a matching PreConfiguredId is removed.
			foreach (NewsSection section in mDb.Records<NewsSection> ()) 
			{
				if (section.PreConfiguredId == operation.Attributes ["id"].Value) 
				{
					section.Delete ();
					if (SectionListChanged != null) 
						SectionListChanged ();
					break;
				}
			}
		}

		private void UpdateSection (XmlElement operation)
		{
			// The section is resolved through the cache, so a section-update is ignored unless an
			// earlier or current pass knows its id.
			if (!mSectionsCodeCache.ContainsKey (operation.Attributes ["id"].Value))
				return; // should never happen!
				
			NewsSection section = mDb.GetRecord<NewsSection> (mSectionsCodeCache[operation.Attributes ["id"].Value]);
			section.Title = operation.Attributes ["text"].Value;
			section.Update ();
			
			bool selectedChannel = false;
			foreach (NewsChannel channel in mDb.Records<NewsChannel> (0, section.Id))
			{
				if (channel.Selected)
				{
					selectedChannel = true;
					break;
				}
			}
			
			// Header images are fetched only for sections that have at least one selected channel.
			if (selectedChannel)
				section.EnsureHeaderImagesDownloaded (true, true);
		}

		private void AddChannel (XmlElement operation, string mainLanguage)
		{
			// Channels are looked up by index 1, which holds the numeric channel code, so a
			// channel-add for a known code acts as an update.
			RecordList<NewsChannel> channelExists = mDb.Records<NewsChannel> (1, Convert.ToInt64 (operation.Attributes ["code"].Value));
			if (channelExists.Count > 0)
			{
				// simply update
				UpdateChannel (operation);
			}
			else
			{
				// add
				int sectionId = mSectionsCodeCache.ContainsKey (operation.Attributes ["section"].Value) ? mSectionsCodeCache[operation.Attributes ["section"].Value] : -1;

				// A channel is selected only when its language matches the main language and its
				// "selected" attribute is "true" in any letter case.
				bool selected = (operation.Attributes ["lang"].Value == mainLanguage) && operation.HasAttribute ("selected") && operation.Attributes ["selected"].Value.ToLower () == "true";
				// A channel whose section code is not in the cache is skipped without error.
				if (sectionId != -1)
				{
					NewsChannel channel = new	NewsChannel (Convert.ToInt32 (operation.Attributes ["code"].Value),sectionId, operation.Attributes ["lang"].Value,
					                                    operation.Attributes ["text"].Value, operation.Attributes ["desc"].Value, operation.Attributes ["url"].Value, selected);
					channel.Create (mDb);
				}
			}
		}

		private void DeleteChannel (XmlElement operation)
		{
			try
			{
				// A missing code makes channels[0] throw, and the empty catch turns that into a
				// no-op.
				RecordList<NewsChannel> channels = mDb.Records<NewsChannel> (1, Convert.ToInt64 (operation.Attributes ["code"].Value));
				channels[0].Delete ();
			} 
			catch {}
		}

		private void UpdateChannel (XmlElement operation)
		{
			try
			{
				RecordList<NewsChannel> channels = mDb.Records<NewsChannel> (1, Convert.ToInt64 (operation.Attributes ["code"].Value));
				NewsChannel chan = channels[0];
				// Only the attributes present in the operation overwrite the channel's current
				// values.
				if (operation.HasAttribute ("text"))
					chan.Title = operation.Attributes ["text"].Value;
				if (operation.HasAttribute ("desc"))
					chan.Description = operation.Attributes ["desc"].Value;
				if (operation.HasAttribute ("url"))
					chan.Url = operation.Attributes ["url"].Value;
				chan.Update ();
			}
			catch {}
		}
		
		
		/// <returns>true if new settings were applied</returns>
		private bool ChangeDatabaseLocation ()
		{
			try
			{
				// When the new location equals the current root, nothing is moved and the method
				// still returns true.
				if (Options.NewDatabaseLocation != Options.Alien6Root)
				{
					// First delete the directory it might exist
					if (Directory.Exists (Options.NewDatabaseLocation + Options.Alien6Folder))
						Directory.Delete (Options.NewDatabaseLocation + Options.Alien6Folder, true);
					
					// Move ixtemex database to the new location
					MoveDirectory (Options.A6TimesRoot);
					
					// Delete old location
					Directory.Delete (Options.A6TimesRoot, true);
					
					// set the new application root
					Options.Alien6Root = Options.NewDatabaseLocation;
				}
				
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				// The request is cleared even on failure, so a failed move is not retried on the
				// next start.
				Options.NewDatabaseLocation = string.Empty;
			}
		}
		
		private void MoveDirectory (string directory)
		{
			DirectoryInfo path = new DirectoryInfo (directory);
			
			string newPathName;
			foreach (FileSystemInfo fileName in path.GetFileSystemInfos ())
			{
				// The destination path is built by replacing the current root inside the full path
				// with the new location.
				newPathName = fileName.FullName.Replace (Options.Alien6Root, Options.NewDatabaseLocation);
				if ((fileName.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
				{
					// create the directory if it doesn't exists
					if (!Directory.Exists (Path.GetDirectoryName (newPathName)))
						Directory.CreateDirectory (Path.GetDirectoryName (newPathName));
						
					// Recursion copies the whole tree; the caller deletes the source afterwards,
					// so this method itself only copies.
					MoveDirectory (fileName.FullName);
				}
				else
				{
					// create the directory if it doesn't exists
					if (!Directory.Exists (Path.GetDirectoryName (newPathName)))
						Directory.CreateDirectory (Path.GetDirectoryName (newPathName));
					
					File.Copy(fileName.FullName, newPathName);
				}
			}
		}
	}
}
#pragma warning restore 67
