/*
 * Renders one news item as a group of child fragments: an optional first image, the title, a
 * date/author line and the HTML description. Font sizes depend on Options.UseLargeFonts. Each
 * image that is placed flips the book's ImageAlignment, so successive pictures alternate sides.
 * While drawing, the fragment records whether the item's top and bottom edges have each fallen
 * inside a clip rectangle; once both have, it marks the News record as browsed.
 */
using System;
using System.Drawing;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Books;
using RALVOVIA.Corelib;

namespace RALVOVIA.Times
	{
	public class NewsFragment : MultiFragment
		{
		private int mNewsId;
		private bool mNewsIsBrowsed;
		private bool mNewsTopIsBrowsed;
		private bool mNewsEndIsBrowsed;

		public NewsFragment( MultiFragment container, News news ) : base( container )
			{
			mNewsId = news.Id;
			// An item that is already browsed starts with all three flags true, so Draw never
			// writes it again.
			mNewsIsBrowsed = mNewsTopIsBrowsed = mNewsEndIsBrowsed = news.Browsed;
	
			Book book = this.Book;
			book.Region.GotoClearLine();

			Image image = NewsFirstImage ( news );
			if ( image != null )
				{
				new ImageFragment( this, image, book.ImageAlignment );
				book.ImageAlignment 
					= book.ImageAlignment == ImageAlignment.Left 
					? ImageAlignment.Right 
					: ImageAlignment.Left;
				}

			FontGroup titleStyle = Options.UseLargeFonts ? Fonts.Tahoma9 : Fonts.Tahoma8;
			FontGroup contentStyle = Options.UseLargeFonts ? Fonts.Tahoma8 : Fonts.Tahoma7;
			new NewsTitleFragment( this, news, titleStyle );
			new NewsDateAuthorFragment( this, news.PubDate, news.Author, Fonts.Tahoma7, ParagraphAlignment.Left );
			new Html( this, news.Description, contentStyle );
			}
		
		private Image NewsFirstImage( News news )
			{
			// Only the first image-type enclosure is used; the method returns null when there is
			// none.
			foreach ( Enclosure e in news.Enclosures )
				{
				if ( e.Type == EnclosureType.Image )
					return e.GetAsImage();
				}
			return null;
			}

		public int NewsId
			{
			get
				{
				return mNewsId;
				}
			}

		public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
			{
			base.Draw (g, clipRect, verticalOffset);
			try
				{
				if ( !mNewsIsBrowsed )
					{
					// Top and bottom may be seen in different Draw calls, e.g. the top on one
					// screen and the bottom after scrolling, because the flags persist between
					// calls.
					if ( Rectangle.Top >= clipRect.Top )
						if ( Rectangle.Top <= clipRect.Bottom )
							mNewsTopIsBrowsed = true;
			
					if ( Rectangle.Bottom >= clipRect.Top )
						if ( Rectangle.Bottom <= clipRect.Bottom )
							mNewsEndIsBrowsed = true;

					if ( mNewsTopIsBrowsed && mNewsEndIsBrowsed )
						{
						News news = Globals.Database.GetRecord<News>( mNewsId );
						// Setting mNewsIsBrowsed here means the database update happens only once
						// per fragment.
						news.Browsed = mNewsIsBrowsed = true;
						news.Update();
						}
					}
				}
			catch
				{
				// does nothing, it is not mportant
				}
			}

		public override bool Splittable
			{
			get
				{
				// Splitting is refused when the last child is an image, the title, the date line
				// or has an empty rectangle. Only a description with content at the end allows a
				// split.
				if ( Fragments.Count == 0 )
					return false;
				Fragment last = Fragments[ Fragments.Count - 1 ];
				if ( last is ImageFragment ||
					last is NewsTitleFragment ||
					last is NewsDateAuthorFragment || 
					last.RectangleF.IsEmpty )
					return false;
				return true;
				}
			}

		public override void Select()
			{
			// Only the first title fragment is selected; the loop stops there.
			foreach ( Fragment f in Fragments )
				{
				if ( f is NewsTitleFragment )
					{
					f.Select();
					break;
					}
				}
			}
		}
	}
