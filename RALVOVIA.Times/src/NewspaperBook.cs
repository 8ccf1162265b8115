/*
 * Base for the newspaper's books. It draws the header background and lays out the page area inside
 * DPI-scaled margins. It also defines a single linear reading order: front page, section guide,
 * then each active section followed by its channels, then the About book. PreviousBook and
 * NextBook walk that order by building a new book of the neighbouring kind, using
 * Globals.SortedActiveSectionIds and each section's NewsChannels(true) list. Header bitmaps are
 * loaded lazily and cached, and Dispose and Rebuild release them.
 */
using System;
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	public abstract class NewspaperBook : SeriesBook
	{
		private const int TITLES_SIDE_MARGIN = 4;
		private const int SIDE_MARGIN = 7;
		/// <summary>
		/// Same value that List.IndexOf returns for a missing item, so a failed lookup and the
		/// "start from the edge" argument share one sentinel.
		/// </summary>
		private const int NOT_FOUND = -1;

		protected const int FIRST_PAGE_TOP_MARGIN = 34;	
		protected const int TOP_MARGIN = 22;

		private string mTitle;
		private string mSubtitle;
		/// <summary>
		/// Cached header bitmaps. They stay null until first drawn and are reset to null by
		/// DisposeHeaders.
		/// </summary>
		private Bitmap mGenericHeader;
		private Bitmap mGenericHeaderSmall;

		public NewspaperBook() : base()
		{
		}

		public override void Dispose()
		{
            DisposeHeaders();

			base.Dispose ();
		}

		/// <summary>
		/// Drops the cached headers so the next DrawBackground reloads them, for example after a
		/// subclass changes its header image.
		/// </summary>
		public override void Rebuild()
		{
            DisposeHeaders();

			base.Rebuild ();
		}
		
		public virtual void DoTopLeftCornerClickAction()
		{
			Globals.NewspaperControl.GotoSectionGuide(false);
		}

		public virtual void DoTopRightCornerClickAction()
		{ 
			// Default on NewspaperBook is to to nothing
		}

		protected string Title
		{
			get { return mTitle; }
			set { mTitle = value; }
		}

		protected string Subtitle
		{
			get { return mSubtitle; }
			set { mSubtitle = value; }
		}

		/// <summary>
		/// The left menu item opens the section guide through SectionGuideClickDelegate, which
		/// passes true to GotoSectionGuide. The top-left corner action passes false instead.
		/// </summary>
		public virtual A6MenuItem CreateLeftMenu()
		{
			A6MenuItemDelegate clickDelegate = new A6MenuItemDelegate(SectionGuideClickDelegate);
			return new A6MenuItem("Guide", clickDelegate);
		}

        protected void DisposeHeaders()
        {
            if (mGenericHeader != null)
            {
                mGenericHeader.Dispose();
            }
            if (mGenericHeaderSmall != null)
            {
                mGenericHeaderSmall.Dispose();
            }
            mGenericHeader = null;
            mGenericHeaderSmall = null;
        }
        
		private static void SectionGuideClickDelegate()
		{
			Globals.NewspaperControl.GotoSectionGuide(true);
		}

		/// <summary>
		/// Left and top are moved in by the DPI-adjusted margins, and the width loses the side
		/// margin twice, once per side.
		/// </summary>
		protected override Rectangle GetPageRect(Rectangle bookRect)
		{
			int theLeft = (int)(bookRect.X + Utils.AdjustToDpi(this.GraphicsForMeasurements, SIDE_MARGIN));
			int theTop = (int)(bookRect.Y + Utils.AdjustToDpi(this.GraphicsForMeasurements, TOP_MARGIN));
			int theWidth = (int)(bookRect.Width - (2 * Utils.AdjustToDpi(this.GraphicsForMeasurements, SIDE_MARGIN)));
			int theHeight = (bookRect.Height - theTop);
			return new Rectangle(theLeft, theTop, theWidth, theHeight);
		}

		/// <summary>
		/// Each header comes first from the virtual Create method and, if that returns null, from
		/// HeaderImages with key "gene". Only the non-first pages draw the subtitle.
		/// </summary>
		protected override void DrawBackground(Graphics g, Rectangle clipRect, bool isFirstPage)
		{
			Rectangle theDestRect, theDestRectScaled;

			if (isFirstPage)
			{
				if (mGenericHeader == null)
				{
					mGenericHeader = CreateHeaderImage();
				}

				if (mGenericHeader == null)
				{
					mGenericHeader = HeaderImages.GetHeader("gene");
				}

				theDestRect = new Rectangle(0,0,mGenericHeader.Width,mGenericHeader.Height);
				theDestRectScaled = theDestRect;
				// Images narrower than the primary screen are drawn at double size. A
				// 240-pixel-wide header on a 480-pixel-wide screen fills 480 by twice its height.
				if (theDestRect.Width < System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
				{
					theDestRectScaled.Height *= 2;
					theDestRectScaled.Width *= 2;
				}

				g.DrawImage(mGenericHeader, theDestRectScaled, theDestRect, GraphicsUnit.Pixel);
			}
			else
			{
				if (mGenericHeaderSmall == null)
				{
					mGenericHeaderSmall = CreateSmallHeaderImage();
				}

				if (mGenericHeaderSmall == null)
				{
					mGenericHeaderSmall = HeaderImages.GetSmallHeader("gene");
				}

				theDestRect = new Rectangle(0,0,mGenericHeaderSmall.Width,mGenericHeaderSmall.Height);
				theDestRectScaled = theDestRect;
				if (theDestRect.Width < System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
				{
					theDestRectScaled.Height *= 2;
					theDestRectScaled.Width *= 2;
				}

				g.DrawImage(mGenericHeaderSmall, theDestRectScaled, theDestRect, GraphicsUnit.Pixel);
						
				// The subtitle is placed top-right inside the book rectangle, 4 pixels in from
				// each side and 3 pixels down.
				theDestRect = this.Rectangle;
				theDestRect.Inflate(-TITLES_SIDE_MARGIN, 0);
				theDestRect.Y += 3;

				Utils.DrawString(
					g, mSubtitle, Fonts.Tahoma7.Regular, Color.Black, theDestRect, Alignment.TopRight, false);
			}
		}
		
		protected virtual Bitmap CreateHeaderImage()
		{
			return Medias.GetBitmap ("gene.png");
		}
		
		protected virtual Bitmap CreateSmallHeaderImage()
		{
			return Medias.GetBitmap ("geneSM.png");
		}
		
		public override Book FirstBook
		{
			get { return new FrontPageBook (); }
		}

		public override bool PreviousBookExists
		{
			get { return !(this is FrontPageBook) && !(this is BetaOverMessageBook); }
		}

		/// <summary>
		/// For a section, this steps back to the previous section's last channel, or to that
		/// section itself if it has no channels, or to the section guide before the first section.
		/// The About book steps back the same way, starting from the last section.
		/// </summary>
		public override Book PreviousBook
		{
			get 
			{
				if (this is FrontPageBook)
				{
					return null;
				}
				
				if (this is SectionGuideBook)
				{
					return new FrontPageBook();
				} 
				
				if (this is SectionBook)
				{
					SectionBook b = (SectionBook) this; 
					int sectionId = this.GetSectionIdBefore(b.SectionId); 

					if (sectionId == NOT_FOUND)
					{
						return new SectionGuideBook();
					}

					int channelId = this.GetChannelIdBefore(sectionId, NOT_FOUND);
					if (channelId == NOT_FOUND)
					{
						return new SectionBook(sectionId);
					}

					return new ChannelBook(channelId);
				}

				if (this is ChannelBook)
				{
					ChannelBook c = (ChannelBook) this;

					int channelId = this.GetChannelIdBefore(c.SectionId, c.ChannelId);
					if (channelId != NOT_FOUND)
					{
						return new ChannelBook(channelId);
					}
					else
					{
						return new SectionBook(c.SectionId);
					}
				}

				if (this is AboutBook)
				{
					int sectionId = this.GetSectionIdBefore(NOT_FOUND);
					
					if (sectionId == NOT_FOUND)
					{
						return new SectionGuideBook();
					}

					int channelId = this.GetChannelIdBefore(sectionId, NOT_FOUND);
					if (channelId == NOT_FOUND)
					{
						return new SectionBook(sectionId);
					}

					return new ChannelBook(channelId);
				}
				
				return null;
			}
		}

		public override bool NextBookExists
		{
			get { return !(this is AboutBook) && !(this is BetaOverMessageBook); }
		}
		
		/// <summary>
		/// For a section or channel, this moves to the next channel in the same section, otherwise
		/// to the next section, and finally to the About book.
		/// </summary>
		public override Book NextBook
		{
			get 
			{
				if (this is FrontPageBook)
				{
					return new SectionGuideBook();
				}
				else if (this is SectionGuideBook)
				{
					int sectionId = this.GetSectionIdAfter(NOT_FOUND);
					
					if (sectionId != NOT_FOUND)
					{
						return new SectionBook(sectionId);	
					}
					
					return new AboutBook();
				} 
				else if (this is SectionBook)
				{
					SectionBook b = (SectionBook) this;
					
					int channelId = this.GetChannelIdAfter(b.SectionId, NOT_FOUND);
					if (channelId != NOT_FOUND)
					{
						return new ChannelBook(channelId);
					}

					int sectionId = this.GetSectionIdAfter(b.SectionId);
					if (sectionId != NOT_FOUND)
					{
						return new SectionBook(sectionId);
					}

					return new AboutBook(); 
				}
				else if (this is ChannelBook)
				{
					ChannelBook c = (ChannelBook) this;
					
					int channelId = this.GetChannelIdAfter(c.SectionId, c.ChannelId);
					if (channelId != NOT_FOUND)
					{
						return new ChannelBook(channelId);	
					}
					
					int sectionId = this.GetSectionIdAfter(c.SectionId);
					if (sectionId != NOT_FOUND)
					{
						return new SectionBook(sectionId);
					}

					return new AboutBook(); 
				}

				return null;
			}
		}
		
		/// <summary>
		/// With ids [5, 8, 12], Before(8) gives 5, Before(5) gives NOT_FOUND, and Before(NOT_FOUND)
		/// or any missing id gives the last id, 12.
		/// </summary>
		private int GetSectionIdBefore(int sectionId)
		{
			if (Globals.SortedActiveSectionIds.Count == 0)
			{
				return NOT_FOUND;
			}

			int index = Globals.SortedActiveSectionIds.IndexOf(sectionId);
			if (index == NOT_FOUND )
			{
				return Globals.SortedActiveSectionIds[Globals.SortedActiveSectionIds.Count - 1];	
			}
			else if (index <= 0)
			{
				return NOT_FOUND;
			}
			else
			{
				return Globals.SortedActiveSectionIds[index - 1];
			}
		}

		/// <summary>
		/// A missing id (index -1) yields element 0, so After(NOT_FOUND) gives the first section.
		/// With [5, 8, 12], After(12) gives NOT_FOUND.
		/// </summary>
		private int GetSectionIdAfter(int sectionId)
		{
			if (Globals.SortedActiveSectionIds.Count == 0)
			{
				return NOT_FOUND;
			}

			int index = Globals.SortedActiveSectionIds.IndexOf(sectionId);
			if ( index >= (Globals.SortedActiveSectionIds.Count - 1))
			{
				return NOT_FOUND;
			}
			else
			{
				return Globals.SortedActiveSectionIds[index + 1];
			}
		}

		private int GetChannelIdBefore(int sectionId, int channelId)
		{
			NewsAgent.NewsEngine.NewsSection s = Globals.SectionWithId(sectionId);
			// Looks up the section by id and takes its channel list. NOT_FOUND as channelId means
			// "start from the end".
			Databases.RecordList<RALVOVIA.NewsAgent.NewsEngine.NewsChannel> l = s.NewsChannels(true);
			if (l.Count == 0)
			{
				return NOT_FOUND;
			}

			if (channelId == NOT_FOUND)
			{
				return l[l.Count - 1].Id;
			}
		
			// The loop stops at index 1, so the first channel, or an id that is not in the list,
			// yields NOT_FOUND and the caller falls back to the section.
			for (int i = l.Count - 1; i >= 1; i--)
			{
				if (l[i].Id == channelId)
				{
					return l[i-1].Id;
				}
			}

			return NOT_FOUND;
		}

		private int GetChannelIdAfter(int sectionId, int channelId)
		{
			NewsAgent.NewsEngine.NewsSection s = Globals.SectionWithId(sectionId);
			Databases.RecordList<RALVOVIA.NewsAgent.NewsEngine.NewsChannel> l = s.NewsChannels(true);
			if (l.Count == 0)
			{
				return NOT_FOUND;
			}

			if (channelId == NOT_FOUND)
			{
				return l[0].Id;
			}
		
			// The loop stops before the last index, so the last channel, or an id that is not in
			// the list, yields NOT_FOUND and the caller moves on to the next section.
			for (int i = 0; i < l.Count - 1; i++)
			{
				if (l[i].Id == channelId)
				{
					return l[i + 1].Id;
				}
			}

			return NOT_FOUND;
		}
	}
}
