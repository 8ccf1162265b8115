/*
 * Stores one news item as a database record: its channel, publication date, state, texts, bookmark
 * flag and a keyword-selection value, written and read in a fixed binary order. Section, channel,
 * enclosures and embedded images are not stored in the item. They are looked up through the
 * database, by channel id or by this record's Id. Setting Bookmarked creates or deletes a matching
 * Bookmark record and then saves the item. Delete removes the item's unprotected enclosures and
 * all its embedded images before the record itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
	public class News:Record
	{
		public const string Prefix="News";

		/// <summary>
		/// Index slots 0 to 2 of the record; IndexQty returns 3 to match them, so adding a slot
		/// means raising both.
		/// </summary>
		public const int IDX_CHANNEL_ID = 0;
		public const int IDX_PUBDATE = 1;
        public const int IDX_STATE = 2;

		/// <summary>
		/// Starts at -1 until a channel is assigned.
		/// </summary>
		private int    mChannelId = -1;
		private string mTitle			= string.Empty;
		private string mLink			= string.Empty;
		private string mDescription		= string.Empty;
		private string mAuthor			= string.Empty;
		/// <summary>
		/// Unlike the other strings this starts as null, so Guid returns null until it is set; the
		/// setter turns a null value into an empty string.
		/// </summary>
		private string mGuid;
		/// <summary>
		/// Defaults to the local time at which the object is created.
		/// </summary>
		private DateTime mPubDate		= DateTime.Now;
        private NewsState mState = NewsState.New;
		private byte mBookmarked = 0;
		private double mKeywordsSelection = 0;

		#region Constructors

		public News()
		{
		}

		#endregion

		#region Properties

		public int ChannelId
		{
			get
			{
				return mChannelId;
			}
			set
			{
				mChannelId = value;
			}
		}

		public string Title
		{
			get
			{
				return mTitle;
			}
			set
			{
				mTitle = ( value == null ) ? string.Empty : value;
			}
		}

		public string Link
		{
			get
			{
				// Trimmed only on read; the stored and serialized value keeps any surrounding
				// whitespace.
				return mLink.Trim();
			}
			set
			{
				mLink = ( value == null ) ? string.Empty : value;
			}
		}

		public string Description
		{
			get
			{
				return mDescription;
			}
			set
			{
				mDescription = ( value == null ) ? string.Empty : value;
			}
		}

		public string Author
		{
			get
			{
				return mAuthor;
			}
			set
			{
				mAuthor = ( value == null ) ? string.Empty : value;
			}
		}

		public string Guid
		{
			get
			{
				return mGuid;
			}
			set
			{
				mGuid = ( value == null ) ? string.Empty : value;
			}
		}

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
		/// Maps onto State: true sets Browsed, and false sets New whatever the earlier state was,
		/// so clearing it also drops any other state value.
		/// </summary>
		public bool Browsed
		{
			get
			{
				return mState == NewsState.Browsed;
			}
			set
			{
				if( value == true )
					mState = NewsState.Browsed;
				else
					mState = NewsState.New;
			}
		}

        public NewsState State
        {
            get { return mState; }
            set { mState = value; }
        }

		/// <summary>
		/// Reads index slot 0 of the owning channel's record and treats it as the section id; any
		/// failure, such as a missing channel, yields -1.
		/// </summary>
		public int NewsSectionId{
			get{
				try{
					return (int)Database.RecordIndexField<NewsChannel>( ChannelId, IDX_CHANNEL_ID );
				}catch{
					return -1;
				}
			}
		}

		public NewsSection NewsSection{
			get{
				int sectionId = NewsSectionId;
				
				// A section id of -1 gives null without a database lookup.
				return ( sectionId == -1 ) ? null : Database.GetRecord<NewsSection>( sectionId );
			}
		}

		public NewsChannel NewsChannel{
			get{
				return Database.GetRecord<NewsChannel>( mChannelId );
			}
		}

		public byte Bookmarked
		{
			get
			{
				return mBookmarked;
			}
			set
			{
				// An unchanged value returns early, so no second bookmark is created and no update
				// is written.
				if( mBookmarked == value )
					return;

				mBookmarked = value;

				// Any non-zero value counts as bookmarked. The new Bookmark carries the section
				// title, channel title and channel url, using empty strings where a lookup gave
				// null.
				if( value > 0 ){
					NewsChannel channel = NewsChannel;
					NewsSection section = NewsSection;
					Bookmark bookmark = new Bookmark( this, ( section == null ) ? string.Empty : section.Title, ( channel == null ) ? string.Empty : channel.Title, ( channel == null ) ? string.Empty : channel.Url );
					bookmark.Create( Database );
				}else{
					// Looks up bookmarks by this news id and takes the first match.
					Bookmark bookmark = Database.Records<Bookmark>( Bookmark.IDX_NEWSID, Id )[0];
					if( bookmark != null )
						bookmark.DeleteCalledFromNews();
				}

				// Saves the new flag after the bookmark record has been created or deleted.
				Update();
			}
		}

        #endregion

		/// <summary>
		/// Clears the flag only; unlike the Bookmarked setter it neither touches Bookmark records
		/// nor saves the item.
		/// </summary>
		internal void RemoveBookmark()
		{
			mBookmarked = 0;
		}

		public override string ToString()
		{
			return Title;
		}

		#region Enclosures

		/// <summary>
		/// Builds a new list on each read: image, then audio/video, then file enclosures. Embedded
		/// images are not included.
		/// </summary>
		public List<Enclosure> Enclosures{
			get{
				List<Enclosure> enclosures = new List<Enclosure>();
				foreach( ImageEnclosure ie in Database.Records<ImageEnclosure>( Enclosure.IDX_NEWS_ID, Id ) )
					enclosures.Add( ie );

				foreach( AudioVideoEnclosure ie in Database.Records<AudioVideoEnclosure>( Enclosure.IDX_NEWS_ID, Id ) )
					enclosures.Add( ie );

				foreach( FileEnclosure ie in Database.Records<FileEnclosure>( Enclosure.IDX_NEWS_ID, Id ) )
					enclosures.Add( ie );

				enclosures.TrimExcess();

				return enclosures;
			}
		}

		public RecordList<EmbeddedImageEnclosure> Images{
			get{
				return Database.Records<EmbeddedImageEnclosure>( EmbeddedImageEnclosure.IDX_NEWS_ID, Id );
			}
		}

		public EmbeddedImageEnclosure FirstImage{
			get{
				RecordList<EmbeddedImageEnclosure> imagesList = Database.Records<EmbeddedImageEnclosure>( EmbeddedImageEnclosure.IDX_NEWS_ID, Id );
				
				// The first embedded image, or null when the news has none.
				return ( imagesList.Count > 0 ) ? imagesList[0] : null;
			}
		}

		/// <summary>
		/// Record ids in the same kind order as Enclosures.
		/// </summary>
		public List<int> EnclosuresId{
			get{
				List<int> enclosures = new List<int>();
				foreach( int count in Database.Records<ImageEnclosure>( Enclosure.IDX_NEWS_ID, Id ).InternalRecordIds )
					enclosures.Add( count );

				foreach( int count in Database.Records<AudioVideoEnclosure>( Enclosure.IDX_NEWS_ID, Id ).InternalRecordIds )
					enclosures.Add( count );

				foreach( int count in Database.Records<FileEnclosure>( Enclosure.IDX_NEWS_ID, Id ).InternalRecordIds )
					enclosures.Add( count );

				enclosures.TrimExcess();

				return enclosures;
			}
		}

		#endregion

		#region Overrides

		public override void Delete()
		{
			// The work sits in the finally of an empty try, so a thread abort is held off until it
			// has finished, as the runtime does for finally blocks.
			try{
			}
			finally{
				try{
					// Protected enclosures are kept. Any exception while deleting is swallowed, so
					// the news record itself is still deleted.
					foreach( ImageEnclosure image in Database.Records<ImageEnclosure>( Enclosure.IDX_NEWS_ID, Id ) )
						if( !image.Protected )
							image.Delete();

					foreach( AudioVideoEnclosure image in Database.Records<AudioVideoEnclosure>( Enclosure.IDX_NEWS_ID, Id ) )
						if( !image.Protected )
							image.Delete();

					foreach( FileEnclosure image in Database.Records<FileEnclosure>( Enclosure.IDX_NEWS_ID, Id ) )
						if( !image.Protected )
							image.Delete();

					// Embedded images are removed with FastDelete, without a protection check.
					Database.Records<EmbeddedImageEnclosure>( Enclosure.IDX_NEWS_ID, Id ).FastDelete();
				}
				catch{
				}

				base.Delete();
			}
		}

		#endregion

		#region Read/Write Handling

		/// <summary>
		/// Type tag that sets news records apart from other record kinds, such as FileEnclosure,
		/// which uses 7.
		/// </summary>
		protected override short Signature{
			get{
				return 3;
			}
		}

		/// <summary>
		/// Field order and types must match Write exactly. The channel id and state are stored as
		/// 64-bit values and narrowed back, and the date is rebuilt from its ticks.
		/// </summary>
		protected override void Read( System.IO.BinaryReader r )
		{
			try{
				mChannelId		= (int)r.ReadInt64();
				mPubDate		= new DateTime( r.ReadInt64() );
				mState	        = (NewsState)(int)r.ReadInt64();
				mTitle			= r.ReadString();
				mLink			= r.ReadString();
				mDescription	= r.ReadString();
				mAuthor			= r.ReadString();
				mGuid			= r.ReadString();
				mBookmarked		= r.ReadByte();
				mKeywordsSelection = r.ReadDouble();
			}
			catch( System.Threading.ThreadAbortException ){
				;
			}
			catch( System.Exception ){
				throw;
			}
		}

		protected override void Write( System.IO.BinaryWriter w )
		{
			w.Write( (long)mChannelId );
			w.Write( mPubDate.Ticks );
			// The enum is cast to long so that it fills the 8-byte slot Read expects.
			w.Write( (long)mState );
			w.Write( mTitle );
			w.Write( mLink );
			w.Write( mDescription );
			w.Write( mAuthor );
			w.Write( mGuid );
			w.Write( mBookmarked );
			w.Write( mKeywordsSelection );
		}

		protected override int IndexQty{
			get{
				return 3;
			}
		}

		#endregion
	}
}
