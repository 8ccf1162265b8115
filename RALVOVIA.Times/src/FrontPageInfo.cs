/*
 * Keeps a history of front-page news ids and mirrors the news at the current position into a text
 * file and an optional image file in the front-page cache folder. The next and previous methods
 * move through the history, or extend it from the database, and then call WriteFrontPageNews.
 * GetFrontPageNews reads the files back, and it shares a lock with the writer so that reading and
 * rewriting do not interleave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Databases;
using System.Drawing;

namespace RALVOVIA.Times
{
	public static class FrontPageInfo
	{
		const string FRONTPAGE_TEXT_FILENAME = "frontpage.txt";
		const string FRONTPAGE_IMAGE_FILENAME = "frontpage.png";

		static object mLocker = new object();
		const int MAX_HISTORY_QTY = 32;
		static List<int> mHistory = new List<int>();
		static int mLastShownNewsIndex = 0;

		/// <summary>
		/// go to next news in list and update R/O files
		/// </summary>
		public static bool PrepareNextFrontPageNews()
		{
			// news in history
			if (mLastShownNewsIndex < mHistory.Count - 1)
			{
				mLastShownNewsIndex++;
			}
			// news beyond history
			else
			{
				RecordList<News> unreadNews = Globals.Database.Records<News>();

				if (unreadNews.Count == 0)
					return false;

				unreadNews.Sort(2, System.ComponentModel.ListSortDirection.Ascending);

				News news = unreadNews[0];

				if (news.State == NewsState.Unread)
				{
					// first difference from previous frontpage
					mHistory.Add(news.Id);
				}
				else
				{
					// search hightest unread news
					int index = -1;
					if (mHistory.Count > 0)
					{
						int currentId = mHistory[mLastShownNewsIndex];
						// When the first record is already read, the record after the shown id is
						// taken. A missing id gives -1 and the last position is reset to -1, so
						// both cases wrap to record 0. Example: an id at position 3 of 5 gives
						// record 4, and at position 4 gives record 0.
						index = unreadNews.InternalRecordIds.IndexOf(currentId);
					}

					if (index >= unreadNews.Count - 1)
						index = -1;

					mHistory.Add(unreadNews.InternalRecordIds[index + 1]);
				}

				// The history holds at most 32 ids, so the oldest is dropped and the position then
				// moves to the newest entry.
				if (mHistory.Count > MAX_HISTORY_QTY)
					mHistory.RemoveAt(0);

				mLastShownNewsIndex = mHistory.Count - 1;
			}

			WriteFrontPageNews();
			return true;
		}

		public static bool PreparePreviousFrontPageNews()
		{
			if (mLastShownNewsIndex <= 0)
				return false;

			mLastShownNewsIndex--;
			WriteFrontPageNews();
			return true;
		}

		public static void GetFrontPageNews(out int newsId, out DateTime date, out string preconfSectionId, out string title, out string description, out System.Drawing.Bitmap image)
		{
			lock (mLocker)
			{

				using (StreamReader sr
					= new StreamReader(Options.FrontPageCacheLocation + FRONTPAGE_TEXT_FILENAME))
				{
					// The layout matches WriteFrontPageNews: id, date as ticks, section id and
					// title, with everything left read as the description, so a description may
					// span several lines.
					newsId = int.Parse(sr.ReadLine());
					date = new DateTime(long.Parse(sr.ReadLine()));
					preconfSectionId = sr.ReadLine();
					title = sr.ReadLine();
					description = sr.ReadToEnd();
				}

				string imageFile = Options.FrontPageCacheLocation + FRONTPAGE_IMAGE_FILENAME;
				image = File.Exists(imageFile) ?
						new Bitmap(imageFile) :
						null;

				// in case PrepareNextFrontPage was not called previous to this method call
				if (mHistory.Count == 0)
				{
					mHistory.Add(newsId);
				}
			}
		}
		
		public static void WriteFrontPageNews()
		{
			News news = Globals.Database.GetRecord<News>(mHistory[mLastShownNewsIndex]);
			if (news == null)
				return;

			lock (mLocker)
			{
				// Both files are deleted first so that an image from the previous news does not
				// remain when the new news has none.
				File.Delete(Options.FrontPageCacheLocation + FRONTPAGE_TEXT_FILENAME);
				File.Delete(Options.FrontPageCacheLocation + FRONTPAGE_IMAGE_FILENAME);

				using (StreamWriter sw =
					File.CreateText(Options.FrontPageCacheLocation + FRONTPAGE_TEXT_FILENAME))
				{
					sw.WriteLine(news.Id.ToString());
					sw.WriteLine(news.PubDate.Ticks.ToString());
					sw.WriteLine(news.NewsSection.PreConfiguredId.ToString());
					sw.WriteLine(news.Title);
					sw.WriteLine(news.Description);
				}

				// image enclosure
				var enclosureList = NewsSession.Database.Records<Enclosure>(0, (long)news.Id);

				foreach (Enclosure e in enclosureList)
				{
					if (e.Type != EnclosureType.Image) // isnt image
						continue;

					// Only the first image enclosure is considered, and if its file is missing no
					// image is written.
					if (!File.Exists(e.LocalResourceName)) // has no image
						break;

					File.Copy(e.LocalResourceName, Options.FrontPageCacheLocation + FRONTPAGE_IMAGE_FILENAME);
					break;
				}
			}
		}
	}
}
