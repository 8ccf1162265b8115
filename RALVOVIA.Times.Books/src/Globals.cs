/*
 * Keeps a lazily built, title-sorted cache of the news sections for which ContainsSelectedChannel
 * is true, guarded by one shared lock. SortedActiveSections fills the cache from the database on
 * first read. SortedActiveSectionIds and SectionWithId read through that property, and
 * ResetSortedSections clears the cache so the next read rebuilds it.
 */
using System;
using System.Collections.Generic;
using RALVOVIA.Databases;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public static class Globals
	{
		private static readonly Object mLocker = new Object();

		private static List<NewsSection> mSortedActiveSections;
		
		public static Database Database
		{
			get
			{
				return NewsSession.Database;
			}
		}

		public static List<NewsSection> SortedActiveSections
		{
			get
			{
				lock(mLocker)
				{
					// The list is built only while the field is null, and the same instance goes
					// to every caller until ResetSortedSections sets it back to null.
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
				        
				        // List.Sort is not stable, so sections with equal titles come out in no
				        // guaranteed order.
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
				// Monitor locks are re-entrant for the same thread, so reading
				// SortedActiveSections inside this lock does not deadlock.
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
	}
}
