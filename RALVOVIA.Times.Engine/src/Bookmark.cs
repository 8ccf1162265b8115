/*
 * Persists a bookmark on a news item as a database Record. It stores the news id, snapshot text
 * and origin names, and writes them in a fixed field order through Read and Write. The linked News
 * is looked up through the Database each time it is read. Deleting a bookmark also clears it from
 * its news, or deletes that news when its channel record no longer exists.
 */
using System;
using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
	public class Bookmark : Record
	{
		#region Constants
		/// <summary>
		/// Declared with new because the base class has a member of this name; IndexQty reports one
		/// index, and this is its number 0.
		/// </summary>
		public new const Int32 IDX_NEWSID = 0;
		#endregion Constants
		
		#region Data members
		/// <summary>
		/// Stamped when the object is built; Read overwrites it with the stored value, so a loaded
		/// bookmark keeps its first creation time.
		/// </summary>
		private Int64 mCreationDate = DateTime.Now.Ticks;
		/// <summary>
		/// Null means no news. Write stores null as -1, and Read gives back -1 rather than null, so
		/// the News getter treats both values as no news.
		/// </summary>
		private Int32? mNewsId = null;
		private string mNote = string.Empty;
		private string mCategory = string.Empty;
		private string mOriginalSectionName = string.Empty;
		private string mOriginalChannelName = string.Empty;
		private string mOriginalChannelUrl = string.Empty;
		private string mTitle = string.Empty;
		private string mDescription = string.Empty;
		#endregion Data members
		
		#region Constructors
		public Bookmark() : base() {}
		public Bookmark(Int32 newsId) : base()
		{
			mNewsId = newsId;
		}
		
		public Bookmark(News news, string sectionName, string channelName, string channelUrl) : base()
		{
			mNewsId = news.Id;
			mOriginalSectionName = sectionName;
			mOriginalChannelName = channelName;
			mOriginalChannelUrl = channelUrl;
			// Keep a copy of title and description
			mTitle = news.Title;
			mDescription = news.Description;
		}
		#endregion Constructors
		
		#region Properties
		public DateTime CreationDate
		{
			get{return new DateTime(mCreationDate);}
		}
		
		public string Note
		{
			get{return mNote;}
			set{mNote = value;}
		}
		
		public string Category
		{
			get{return mCategory;}
			set{mCategory = value;}
		}
		
		public News News
		{
			get
			{
				if (!mNewsId.HasValue) return null;
				// Each access queries the Database; the resolved record is not kept in this
				// object.
				if (mNewsId.Value != -1) return this.Database.GetRecord<News>(mNewsId.Value);
				return null;
			}
			set
			{
				if (value == null)
				{
					mNewsId = null;
				}
				else
				{
					mNewsId = value.Id;
				}
			}
		}
		
		public string OriginalSectionName
		{
			get{return mOriginalSectionName;}
			set{mOriginalSectionName = value;}
		}
		
		public string OriginalChannelName
		{
			get{return mOriginalChannelName;}
			set{mOriginalChannelName = value;}
		}
		
		public string OriginalChannelUrl
		{
			get{return mOriginalChannelUrl;}
			set{mOriginalChannelUrl = value;}
		}
		
		/// <summary>
		/// Title and Description have no setters; they change only in the News constructor and in
		/// Read.
		/// </summary>
		public string Title
		{
			get{return mTitle;}
		}
		
		public string Description
		{
			get{return mDescription;}
		}
		#endregion Properties

		#region Record
		protected override Int16 Signature {get{return 11;}}

		protected override void Read(BinaryReader r)
		{
			// The id is stored as 8 bytes; Convert.ToInt32 narrows it back and would throw
			// OverflowException for a value outside Int32 range, which Write never produces.
			mNewsId = Convert.ToInt32(r.ReadInt64());
			mCreationDate = r.ReadInt64();
			mNote = r.ReadString();
			mCategory = r.ReadString();
			mOriginalSectionName = r.ReadString();
			mOriginalChannelName = r.ReadString();
			mOriginalChannelUrl = r.ReadString();
			mTitle = r.ReadString();
			mDescription = r.ReadString();
		}

		/// <summary>
		/// Field order here must match Read exactly, since the stream carries no field names.
		/// </summary>
		protected override void Write(BinaryWriter w)
		{
			if (mNewsId.HasValue) w.Write((Int64)mNewsId.Value);
			else w.Write((Int64)(-1));
			w.Write(mCreationDate);
			w.Write(mNote);
			w.Write(mCategory);
			w.Write(mOriginalSectionName);
			w.Write(mOriginalChannelName);
			w.Write(mOriginalChannelUrl);
			w.Write(mTitle);
			w.Write(mDescription);
		}

		protected override int IndexQty {get {return 1;}}
		#endregion Record

		#region Methods
		
		/// <summary>
		/// Calls base.Delete directly, so the news-side cleanup in the override below is skipped.
		/// </summary>
		internal void DeleteCalledFromNews()
		{
			base.Delete();
		}
		
		/// <summary>
		/// Deletes the Bookmark... and its news as well if its channel has been deleted
		/// </summary>
		public override void Delete()
		{
			// The record is removed first. The cleanup after it runs inside a catch-all, so if
			// there is no news (News returns null) or any lookup fails, the bookmark stays deleted
			// and nothing is reported.
			base.Delete();
			try
			{
				News news = News;
				NewsChannel channel = this.Database.GetRecord<NewsChannel>(news.ChannelId);
				if (channel == null)
				{
					news.Delete();
				}
				else
				{
					news.RemoveBookmark();
					news.Update();
				}
			}
			catch
			{
			}
		}
		#endregion Methods
	}
}
