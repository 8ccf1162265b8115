/*
 * Base class for the newspaper books: it sets page margins from the screen size, paints a header
 * bitmap at the top of each page, and links the books into a single reading order. That order runs
 * from the front page to the section guide, then through each active section followed by its
 * channels, and ends at the about book; NextBook and PreviousBook walk it using type checks and
 * the private id lookups over Globals. Header bitmaps are loaded on first draw, cached in two
 * fields, and released by Dispose and Rebuild, so the next draw loads them again. Subclasses pick
 * their header through the two Create...Image hooks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public abstract class NewspaperBook : SeriesBook
	{
		/// <summary>
		/// Same value List.IndexOf returns for a missing id, which the section lookups rely on.
		/// </summary>
		private const int NOT_FOUND = -1;
		private readonly int TITLES_SIDE_MARGIN;

		/// <summary>
		/// Side margin is 7/294 of the longer screen side; a 320-pixel side gives 7*320/294 = 7
		/// pixels.
		/// </summary>
		private readonly int SIDE_MARGIN;
		/// <summary>
		/// Top margins for the first and later pages; doubled on screens wider than 320 pixels,
		/// where the header bitmaps are drawn at twice their size.
		/// </summary>
		protected readonly int FIRST_PAGE_TOP_MARGIN;
		protected readonly float TOP_MARGIN;

		private string mTitle;
		private string mSubtitle;


		private Bitmap mGenericHeader, mGenericHeaderSmall;

		public NewspaperBook()
		{
			Rectangle screen = Screen.PrimaryScreen.Bounds;
			// Uses the longer side, so the margin stays the same in portrait and landscape.
			int pageWidth = Math.Max(screen.Height, Screen.PrimaryScreen.Bounds.Width);

			TITLES_SIDE_MARGIN = 4;
			SIDE_MARGIN = 7 * pageWidth / 294;
			FIRST_PAGE_TOP_MARGIN = 32;
			TOP_MARGIN = 19;

			// Keeps the margins in step with DrawBackground, which scales the header 2x under the
			// same test.
			if (NeedsDoubingHeaderImage)
			{
				FIRST_PAGE_TOP_MARGIN *= 2;
				TOP_MARGIN *= 2;
			}
		}

		public override void Dispose()
		{
			DisposeHeaders();
			base.Dispose();
		}

		public override void Rebuild()
		{
			// Dropping the cached headers first makes the next DrawBackground load them again for
			// the rebuilt book.
			DisposeHeaders();
			base.Rebuild();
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
		/// The null checks let this run before any header has been drawn and again after an earlier
		/// call; the fields are then set to null so a later draw reloads them.
		/// </summary>
		protected void DisposeHeaders()
		{
			if (mGenericHeader != null)
				mGenericHeader.Dispose();

			if (mGenericHeaderSmall != null)
				mGenericHeaderSmall.Dispose();

			mGenericHeader = null;
			mGenericHeaderSmall = null;
		}

		protected override Rectangle GetPageRect(Rectangle bookRect)
		{
			int x = bookRect.X + SIDE_MARGIN;	
			int y = bookRect.Y + (int)TOP_MARGIN;	
			int width = bookRect.Width - 2 * SIDE_MARGIN;
			// Height subtracts y, which includes bookRect.Y as well as the margin: a book at Y=10,
			// 300 tall, with margin 19 gets 300 - 29 = 271.
			int height = bookRect.Height - y;
			return new Rectangle(x, y, width, height);
		}

		protected override void DrawBackground(Graphics g, Rectangle clipRect, bool isFirstPage)
		{
			if (isFirstPage)
			{
				// The subclass hook is tried first, and the generic header fills in if it returns
				// null, so the bitmap exists before it is measured below.
				if (mGenericHeader == null)
					mGenericHeader = this.CreateHeaderImage();

				if (mGenericHeader == null)
					mGenericHeader = GetHeader("gene");

				// Source is the whole bitmap and dest starts at the origin, so the header sits at
				// the top left; on wide screens a 240x30 header is drawn at 480x60.
				Rectangle source = new Rectangle(0, 0, mGenericHeader.Width, mGenericHeader.Height);
				Rectangle dest = source;
				if (NeedsDoubingHeaderImage)
				{
					dest.Height *= 2;
					dest.Width *= 2;
				}
				g.DrawImage(mGenericHeader,
					dest,
					source,
					GraphicsUnit.Pixel);

			}
			else
			{
				if (mGenericHeaderSmall == null)
					mGenericHeaderSmall = this.CreateSmallHeaderImage();

				if (mGenericHeaderSmall == null)
					mGenericHeaderSmall = GetSmallHeader("gene");

				Rectangle source = new Rectangle(0, 0, mGenericHeaderSmall.Width, mGenericHeaderSmall.Height);
				Rectangle dest = source;
				if (NeedsDoubingHeaderImage)
				{
					dest.Height *= 2;
					dest.Width *= 2;
				}
				g.DrawImage(mGenericHeaderSmall,
					dest,
					source,
					GraphicsUnit.Pixel);

				// The subtitle is drawn at the top right of the small header, inset on each side
				// by PageWidth*4/226 (8 pixels for a 480-pixel page) and moved 2 pixels down.
				Rectangle r = this.Rectangle;
				r.Inflate(-this.Region.PageWidth * TITLES_SIDE_MARGIN / 226, 0);
				r.Y += 2;
				Utils.DrawString(g, Subtitle, Fonts.Tahoma7.Regular, Color.Black, r, Alignment.TopRight, false);
			}
		}

		private bool NeedsDoubingHeaderImage
		{
			// Screens wider than 320 pixels get doubled headers and top margins; screens 320 or
			// narrower use them at native size.
			get { return Screen.PrimaryScreen.Bounds.Width > 320; }
		}

		protected virtual Bitmap CreateHeaderImage()
		{
			return GetHeader("gene");
		}

		protected virtual Bitmap CreateSmallHeaderImage()
		{
			return GetSmallHeader("gene");
		}

		/// <summary>
		/// Unlike GetHeader and GetSmallHeader, this catches errors while opening the file and
		/// returns the built-in image instead.
		/// </summary>
		protected Bitmap GetFrontpageHeader(string preconfSectionCode)
		{
			try
			{
				string path = Options.BackgroundImagesLocation + preconfSectionCode + "FP.png";
				if (File.Exists(path))
				{
					return new Bitmap(path);
				}
			}
			catch
			{
				// Ignore it, use default image instead
			}

			// Use default image
			return Resources.ImgGeneFP;
		}

		/// <summary>
		/// Looks for &lt;code&gt;.png under the background-images location and returns the built-in
		/// generic header when the file is missing; the code is joined straight onto the location,
		/// so any separator must already be part of it.
		/// </summary>
		protected Bitmap GetHeader(string preconfSectionCode)
		{
			string path = Options.BackgroundImagesLocation + preconfSectionCode + ".png";
			if (File.Exists(path))
			{
				return new Bitmap(path);
			}
			return Resources.ImgGene;
		}

		protected Bitmap GetSmallHeader(string preconfSectionCode)
		{
			// The small variant adds SM before the extension, e.g. code "gene" looks for
			// geneSM.png.
			string path = Options.BackgroundImagesLocation + preconfSectionCode + "SM.png";
			if (File.Exists(path))
			{
				return new Bitmap(path);
			}
			return Resources.ImgGeneSM;
		}

		public override Book FirstBook
		{
			get
			{
				return new FrontPageBook();
			}
		}

		/// <summary>
		/// Only the front page has no predecessor.
		/// </summary>
		public override bool PreviousBookExists
		{
			get
			{
				return !(this is FrontPageBook);
			}
		}

		public override Book PreviousBook
		{
			get
			{
				if (this is FrontPageBook)
				{
					return null;
				}
				else if (this is SectionGuideBook)
				{
					// Results in return to First Page
					return new FrontPageBook();
				}
				else if (this is SectionBook)
				{
					// Going back from a section lands on the last channel of the previous section,
					// or on that section's own book when it has no channels; before the first
					// section it goes to the guide.
					SectionBook sectionBook = (SectionBook)this;

					int previousSectionId = GetSectionIdBefore(sectionBook.SectionId);
					if (previousSectionId == NOT_FOUND)
					{
						return new SectionGuideBook();
					}
					else
					{
						int previousChannelId = GetChannelIdBefore(previousSectionId, NOT_FOUND);
						if (previousChannelId == NOT_FOUND)
						{
							return new SectionBook(previousSectionId);
						}
						else
						{
							return new ChannelBook(previousChannelId);
						}
					}
				}
				else if (this is ChannelBook)
				{
					ChannelBook channelBook = (ChannelBook)this;

					// From a channel, the previous channel in the same section, or the section's
					// own book when this is its first channel.
					int previousChannelId = GetChannelIdBefore(channelBook.SectionId, channelBook.ChannelId);
					if (previousChannelId != NOT_FOUND)
					{
						return new ChannelBook(previousChannelId);
					}
					else
					{
						return new SectionBook(channelBook.SectionId);
					}
				}
				else if (this is AboutBook)
				{
					// NOT_FOUND is never in the section list, so this returns the last active
					// section; the about book therefore steps back into the last channel of the
					// last section.
					int previousSectionId = GetSectionIdBefore(NOT_FOUND);
					if (previousSectionId == NOT_FOUND)
					{
						return new SectionGuideBook();
					}
					else
					{
						int previousChannelId = GetChannelIdBefore(previousSectionId, NOT_FOUND);
						if (previousChannelId == NOT_FOUND)
						{
							return new SectionBook(previousSectionId);
						}
						else
						{
							return new ChannelBook(previousChannelId);
						}
					}
				}
				else
				{
					// Book not implemented
					return null;
				}
			}
		}

		public override bool NextBookExists
		{
			get
			{
				// Only the about book ends the chain.
				return !(this is AboutBook);
			}
		}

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
					// IndexOf(NOT_FOUND) gives -1, and -1 + 1 picks index 0, so this yields the
					// first section, or NOT_FOUND when there are none.
					int nextSectionId = GetSectionIdAfter(NOT_FOUND);
					if (nextSectionId != NOT_FOUND)
					{
						return new SectionBook(nextSectionId);
					}
					else
					{
						return new AboutBook();
					}
				}
				else if (this is SectionBook)
				{
					SectionBook sectionBook = (SectionBook)this;
					
					// A section is followed by its first channel; with no channels, by the next
					// section; after the last section, by the about book.
					int nextChannelId = GetChannelIdAfter(sectionBook.SectionId, NOT_FOUND);
					if (nextChannelId != NOT_FOUND)
					{
						return new ChannelBook(nextChannelId);
					}
					else
					{
						int nextSectionId = GetSectionIdAfter(sectionBook.SectionId);
						if (nextSectionId != NOT_FOUND)
						{
							return new SectionBook(nextSectionId);
						}
						else
						{
							return new AboutBook();
						}
					}
				}
				else if (this is ChannelBook)
				{
					ChannelBook channelBook = (ChannelBook)this;

					// After the last channel of a section comes the next section, or the about
					// book after the last section.
					int nextChannelId = GetChannelIdAfter(channelBook.SectionId, channelBook.ChannelId);
					if (nextChannelId != NOT_FOUND)
					{
						return new ChannelBook(nextChannelId);
					}
					else
					{
						int nextSectionId = GetSectionIdAfter(channelBook.SectionId);
						if (nextSectionId != NOT_FOUND)
						{
							return new SectionBook(nextSectionId);
						}
						else
						{
							return new AboutBook();
						}
					}
				}
				else
				{
					// Book not implemented
					return null;
				}
			}
		}

		/// <summary>
		/// With sections [3, 5, 8]: id 5 is at index 1 and returns 3; id 3 is at index 0 and
		/// returns NOT_FOUND; an id not in the list returns 8, the last one.
		/// </summary>
		private int GetSectionIdBefore(int sectionId)
		{
			if (Globals.SortedActiveSectionIds.Count == 0)
				return NOT_FOUND;

			int indexBefore = Globals.SortedActiveSectionIds.IndexOf(sectionId);
			if (indexBefore == NOT_FOUND)
			{
				return Globals.SortedActiveSectionIds[Globals.SortedActiveSectionIds.Count - 1];
			}
			else if (indexBefore <= 0)
			{
				return NOT_FOUND;
			}
			else 
			{
				return Globals.SortedActiveSectionIds[indexBefore - 1];
			}
		}

		/// <summary>
		/// With sections [3, 5, 8]: id 3 returns 5; id 8 is at the last index and returns
		/// NOT_FOUND; a missing id has index -1 and returns 3.
		/// </summary>
		private int GetSectionIdAfter(int sectionId)
		{
			if (Globals.SortedActiveSectionIds.Count == 0)
				return NOT_FOUND;

			int indexAfter = Globals.SortedActiveSectionIds.IndexOf(sectionId);
			if (indexAfter >= Globals.SortedActiveSectionIds.Count - 1)
			{
				return NOT_FOUND;
			}
			else
			{
				return Globals.SortedActiveSectionIds[indexAfter + 1];
			}
		}

		/// <summary>
		/// Uses section.NewsChannels(true), the same list SectionBook builds its pages from.
		/// NOT_FOUND as channelId asks for the last channel. The loop stops at index 1 because the
		/// first channel has no predecessor: with [10, 11], 11 returns 10, while 10 or an unknown
		/// id returns NOT_FOUND.
		/// </summary>
		private int GetChannelIdBefore(int sectionId, int channelId)
		{
			NewsSection section = Globals.SectionWithId(sectionId);

			RecordList<NewsChannel> newsChannels = section.NewsChannels(true);
			if (newsChannels.Count == 0)
				return NOT_FOUND;

			if (channelId == NOT_FOUND)
			{
				// Last Channel of the passed Section
				return newsChannels[newsChannels.Count - 1].Id;
			}
			else
			{
				for (int i = newsChannels.Count - 1; i >= 1; i--)
				{
					if (newsChannels[i].Id == channelId)
						return newsChannels[i - 1].Id;
				}
			}
			return NOT_FOUND;
		}

		/// <summary>
		/// NOT_FOUND as channelId asks for the first channel. The loop stops one short of the end
		/// because the last channel has no successor: with [10, 11], 10 returns 11, while 11 or an
		/// unknown id returns NOT_FOUND.
		/// </summary>
		private int GetChannelIdAfter(int sectionId, int channelId)
		{
			NewsSection section = Globals.SectionWithId(sectionId);

			RecordList<NewsChannel> newsChannels = section.NewsChannels(true);
			if (newsChannels.Count == 0)
				return NOT_FOUND;

			if (channelId == NOT_FOUND)
			{
				// First Channel of the passed Section
				return newsChannels[0].Id;
			}
			else
			{
				for (int i = 0; i < newsChannels.Count - 1; i++)
				{
					if (newsChannels[i].Id == channelId)
						return newsChannels[i + 1].Id;
				}
			}
			return NOT_FOUND;
		}
	}
}
