/*
 * Represents one stored RSS item as a database Record and gives it a ranking score. Channel,
 * section and enclosure data are reached through the shared Database, using the channel id and
 * this record's Id as index keys. CalculateScore runs when Browsed is set; a browsed item always
 * scores 0, while a new item scores by description length, age, an embedded image and two
 * link/description boosts. Read and Write serialize the fields in one fixed order, so the two must
 * change together. Delete removes the item's enclosures before the item itself, inside one
 * transaction.
 */
using System;
using System.IO;
using System.Drawing;
using RALVOVIA.Databases;
using RALVOVIA.NewsAgent.NewsEngine;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	/// <summary>
	/// Encapsulates an RSS item
	/// </summary>
	public class News : Record
	{
		new public const string Prefix = "News";
		public const int IDX_CHANNEL_ID = 0;
		public const int IDX_PUBDATE = 1;
		public const int IDX_STATE = 2;
						
		/// <summary>
		/// Weights used by CalculateScore: each description character adds 100, each day newer than
		/// the three-day baseline adds 10000, and an "&lt;img" tag in the description adds 50000.
		/// </summary>
		private const int DefaultDaysSubstraction = 3;
		private const int PondererDate = 10000;
		private const int PondererContent = 100;
		private const int PondererImage = 50000;
		
		private string mGuid;
		private int mScore;
		private NewsState mState;
		private byte mBookmarked;

		private int mChannelId = -1;
		private string mTitle = string.Empty;
		private string mLink = string.Empty;
		private string mDescription = string.Empty;
		private string mAuthor = string.Empty;
		private DateTime mPubDate = DateTime.Now;

		public News ()
		{
		}

		public int ChannelId
		{
			get { return mChannelId; }
			set { mChannelId = value; }
		}

		public string Title
		{
			get { return mTitle; }
			set { mTitle = value == null ? string.Empty : value; }
		}

		public Uri Link
		{
			// The stored string is parsed on every read, so an empty or non-absolute link throws
			// UriFormatException here rather than when it is set.
			get { return new Uri (mLink.Trim());}
			set { mLink = value == null ? string.Empty : value.OriginalString; }
		}

		public string Description
		{
			get { return mDescription; }
			set { mDescription = value == null ? string.Empty : value; }
		}

		public string Author
		{
			get { return mAuthor; }
			set { mAuthor = value == null ? string.Empty : value; }
		}

		public string Guid
		{
			get { return mGuid; }
			set { mGuid = value == null ? string.Empty : value; }
		}

		public DateTime PubDate
		{
			get { return mPubDate; }
			set { mPubDate = value; }
		}
		
		public bool Browsed
		{
			get { return mState == NewsState.Browsed; }
			// Setting either value rescores the item, so marking it browsed drops Score to 0, and
			// clearing the flag restores a content-based score.
			set
			{
				if (value)
					mState = NewsState.Browsed;
				else 
					mState = NewsState.New;
					
				// recalculate the score!
				Database.RecordIndexField<NewsChannel>(ChannelId, 0);
				CalculateScore();
			}
		}
		
		public int Score
		{
			get { return mScore; }
		}
		
		public NewsState State
		{
			get { return mState; }
			set { mState = value; }
		}

		public int NewsSectionId
		{
			// The section id is index field 0 of the NewsChannel record named by ChannelId, so it
			// needs ChannelId to point at an existing channel.
			get { return (int) Database.RecordIndexField<NewsChannel>(ChannelId, 0); }
		}
		
		public NewsSection NewsSection
		{
			get { return Database.GetRecord<NewsSection>(NewsSectionId); }
		}
		
		public byte Bookmarked
		{
			get{return mBookmarked;}
			set{mBookmarked = value;}
		}

		public override string ToString ()
		{
			return Title;
		}
		
		public Image GetImage (string url)
		{
			Enclosure en = null;
			// Linear scan with an exact, case-sensitive URL comparison; the first match wins, and
			// a URL with no enclosure gives null.
			foreach (Enclosure e in Enclosures)
			{
				if (e.Url == url)
				{
					en = e;
					break;
				}
			}
			
			if (en != null)
				return en.GetAsImage ();
				
			return null;
		}
		public RecordList<Enclosure> Enclosures
		{
			// Enclosures are found through index 0 holding this item's Id, which is why Id must
			// exist before any enclosure is attached.
			get {return Database.Records<Enclosure> (0, Id);}
		}

		internal void CalculateScore ()
		{
			if (mState == NewsState.Browsed)
			{
				mScore = 0;
				return;
			}
			
			int score = 0;
			
			// Links containing "lanraria" get a boost of 1,000,000, plus another 1,000,000 when
			// the description also mentions RALVOVIA.Times. This keeps such items above ordinary
			// content scores.
			if (mLink.IndexOf ("lanraria") >= 0)
			{
				// The link boost is two orders of magnitude above the image weight, so a boosted
				// item outranks any item that differs only in age within about a hundred days.
				score += 1000000;
				
				if (Description.IndexOf ("RALVOVIA.Times") >= 0)
					score += 1000000;
			}
			
			// days.Days truncates, so an item 47 hours old counts as 1 day.
			TimeSpan days = DateTime.Now - mPubDate;

			int ttlPond = mDescription.IndexOf ("<img") == -1 ? 0 : 1;

			// Example: a 200-character description with no "<img", published 1 day ago, gives
			// 200*100 + (3-1)*10000 + 0 = 40000; at 10 days old the age term becomes -70000 and
			// the score is -50000.
			mScore = mDescription.Length * PondererContent + (DefaultDaysSubstraction - days.Days) * PondererDate + ttlPond * PondererImage + score;
		}
		
		public override void Delete()
		{
			// Commit runs only when base.Delete returns normally; a failing enclosure delete is
			// ignored so the item itself is still removed.
			using (Transaction t = new Transaction(Database))
			{
				foreach (Enclosure e in Enclosures)
				{
					try 
					{
						e.Delete();
					} 
					catch{}
				}
			  	base.Delete ();
				t.Commit();
			}
		}
		
		protected override int Signature
		{
			get { return 3;}
		}

		protected override void Read (BinaryReader r)
		{
			try
			{
				// Fields come back in the exact order Write emits them, each integer stored as a
				// 64-bit value and narrowed back to int.
				mChannelId = (int) r.ReadInt64 ();
				mPubDate = new DateTime (r.ReadInt64 ());
				mState = (NewsState) (int) r.ReadInt64 ();
				mScore = (int) r.ReadInt64 ();
				mTitle = r.ReadString ();
				mLink = r.ReadString ();
				mDescription = r.ReadString ();
				mAuthor = r.ReadString ();
				mGuid = r.ReadString ();
				mBookmarked = r.ReadByte ();
			}
			// Ignore ThreadAbortException, let it go...
			catch (System.Threading.ThreadAbortException)
			{}
			catch (Exception)
			{
				throw;
			}
		}

		protected override void Write (BinaryWriter w)
		{
			w.Write ((long) mChannelId);
			w.Write (mPubDate.Ticks);
			w.Write ((long) (int) mState);
			w.Write ((long) mScore);
			w.Write (mTitle);
			w.Write (mLink);
			w.Write (mDescription);
			w.Write (mAuthor);
			// mGuid has no initializer and may still be null here; the other strings cannot be,
			// because their setters replace null with an empty string.
			w.Write (mGuid == null ? string.Empty : mGuid);
			w.Write (mBookmarked);
		}
		
		protected override int IndexQty
		{
			get { return 3; }
		}
	}
}
