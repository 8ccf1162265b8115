using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.NewsAgent.NewsEngine;

namespace RALVOVIA.Times
{
	public static class Globals
	{
		private static readonly Object mLocker = new Object();

		private static NewsSession mSession;
		private static NewspaperControl mNewspaperControl;
		private static List<NewsSection> mSortedActiveSections;
		
		public static NewsSession Session
		{
			get
			{
				if (mSession == null)
				{
					OpenSession();
				}
				
				return mSession;
			}
		}

		public static Database Database
		{
			get
			{
				if (mSession == null)
				{
					OpenSession();
				}
				
				return NewsSession.Database;
			}
		}

		public static List<NewsSection> SortedActiveSections
		{
			get
			{
				lock(mLocker)
				{
					if (mSortedActiveSections == null)
					{
						mSortedActiveSections = new List<NewsSection>();

				        foreach (NewsSection section in Database.Records<NewsSection>())
						{
				        	if (section.ContainsSelectedChannel())
							{
								mSortedActiveSections.Add(section);
							}
						}
				        
				        mSortedActiveSections.Sort(delegate(NewsSection a, NewsSection b)
						                           {
						                           	return a.Title.CompareTo(b.Title);
						                           });
					}
					
					return mSortedActiveSections;
				}
			}
		}
		
		public static List<int> SortedActiveSectionIds
		{
			get
			{
				lock(mLocker)
				{
					List<int> ids = new List<int>();
					
					foreach (NewsSection section in SortedActiveSections)
					{
						ids.Add(section.Id);
					}
					
					return ids;
				}
			}
		}
		
		public static NewsSection SectionWithId(int id)
		{
			lock(mLocker)
			{
				foreach (NewsSection section in SortedActiveSections)
				{
					if (section.Id == id)
					{
						return section;
					}
				}
				
				return null;
			}
		}

		public static void ResetSortedSections()
		{
			lock(mLocker)
			{
				mSortedActiveSections = null;
			}
		}

		public static NewspaperControl NewspaperControl
		{
			set
			{
				mNewspaperControl = value;
			}
			
			get
			{
				return mNewspaperControl;
			}
		}

		public static void Dispose()
		{
			try
			{
				if (mSession != null)
				{
					mSession.Dispose();
				}
			}
			catch
			{
			}
		}
		
		private static void OpenSession()
		{
			try
			{
				mSession = new NewsSession(Options.Database, NewspaperRefreshHandler, DatabaseInitializing);
				mSession.SectionListChanged += mSession_SectionListChanged;
				mSession.NewMessage += mSession_NewMessage;
			}
			catch
			{
				string message = "Application was unable to start-up.\n\nPlease attempt to reload the database from your desktop backup.\n\nFor further help, please go to www.vendor.example/support.";
				MessageBox.Show(message, "Unable to access database.", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				Application.Exit();
			}
		}
		
		public static void DatabaseInitializing(float progress)
		{
			DatabaseInitializingDialog.ShowProgress(progress);
		}

		private static void NewspaperRefreshHandler(NewsSection section, float progress)
		{
			NewspaperControl.HandleSectionRefresh(section, progress);
		}

		private static void mSession_SectionListChanged()
		{
			ResetSortedSections();
		}
		
		private static void mSession_NewMessage(string message)
		{
		}
	}
}
