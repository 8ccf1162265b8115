/*
 * Lays out one news channel as a book. The constructor loads the channel and its parent section
 * from Globals.Database to set the title, subtitle and section id. Build later reads the channel
 * again and adds a header (the logo image, or the title as text), one NewsFragment per news item,
 * a fallback message and a closing image. When the book is built from a News item, that item's id
 * is kept so Build can select its fragment.
 */
using System;
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Books
	{
	public class ChannelBook : NewspaperBook 
		{
		private int mSectionId;
		private int mChannelId;
		/// <summary>
		/// -1 means there is no item to select; only the News constructor sets a real id.
		/// </summary>
		private int mSearchedNewsId;
		private string mSectionPreconfCode = "";

		public ChannelBook( int channelId )
			{
			mChannelId = channelId;
			mSearchedNewsId = -1;
			NewsChannel channel = Globals.Database.GetRecord<NewsChannel>( channelId );
			NewsSection section = Globals.Database.GetRecord<NewsSection>( channel.NewsSectionId );
			mSectionId = section.Id;
			mSectionPreconfCode = section.PreConfiguredId;
			Title = section.Title;
			Subtitle = channel.Title;
			}

		/// <summary>
		/// The channel constructor runs first and sets -1, so this assignment must come after it.
		/// </summary>
		public ChannelBook( News news ) : this( news.ChannelId )
			{
			mSearchedNewsId = news.Id;
			}

		public int SectionId
			{
			get
				{
				return mSectionId;
				}
			}

		public int ChannelId
			{
			get
				{
				return mChannelId;
				}
			}

		#region Overrides

		// the section's headlines (NewspaperControl.GotoSectionHeadlines)
		public void GotoHeadlines()
			{
			NewspaperControl.Singleton.Book = new SectionBook( mSectionId );
			}

		protected override Bitmap CreateSmallHeaderImage()
			{
			// A section with a preconfigured code uses that code's small header; an empty code
			// falls back to the base image.
			if ( mSectionPreconfCode != "" )
				return GetSmallHeader( mSectionPreconfCode );
			return base.CreateSmallHeaderImage();
			}

		protected override void DrawBackground(Graphics g, Rectangle clipRect, bool isFirstPage)
			{
			// isFirstPage is always passed as false, so the base draws every page of this book as
			// a non-first page.
			base.DrawBackground (g, clipRect, false );
			}

		// build fragments
		protected override void Build()
			{
			if ( mSearchedNewsId != -1 )
				PageNumber = 99999999;

			NewsChannel channel = Globals.Database.GetRecord<NewsChannel>( mChannelId );
			Image logoImage = channel.Image;
			Book book = this.Book;
			book.Region.AddVerticalSpace( Utils.AdjustToDpi( GraphicsForMeasurements, 4) );
			if ( logoImage == null )
				{
				new Html( this, channel.Title, Fonts.Tahoma10, true, ParagraphAlignment.Center );
				}
			else
				{
				new ImageFragment( this, logoImage, ImageAlignment.Center );
				}
			book.Region.AddVerticalSpace( Utils.AdjustToDpi( GraphicsForMeasurements, 4 ) );

			this.ImageAlignment = ImageAlignment.Right;
			foreach ( News n in channel.News )
				{
				// A news item that throws while its fragment is built is skipped silently, so one
				// bad item does not stop the rest of the channel.
				try
					{
					base.Region.AddVerticalSpace( Utils.AdjustToDpi( GraphicsForMeasurements, 4) );
					NewsFragment news = new NewsFragment( this, n );
					if ( n.Id == mSearchedNewsId )
						news.Select();
					}
				catch ( Exception )
					{
					}
				}

			// A count of 1 is taken to mean that only the header fragment exists, i.e. the channel
			// had no news or every item failed.
			if ( base.Fragments.Count == 1 )
				new Html( this, Resources.NoNewsAtThisTime, Fonts.Tahoma8, false, ParagraphAlignment.Center);				

			new ImageFragment( this, Medias.GetBitmap("A6small.png"), ImageAlignment.Center );
			}
		#endregion
		}

	// end of class
	}
