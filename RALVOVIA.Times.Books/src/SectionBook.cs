/*
 * Book for one news section: a list of the section's channels and, when headlines are merged, each
 * channel's headlines laid out after that list. It can be created from a section record, from a
 * section id, or from an id plus a headline to open at. When the section has a preconfigured code,
 * its header images come from that code; otherwise it uses the generic header and paints the
 * section title over it. It also handles the mark-as-read and refresh menu commands for its
 * section.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public class SectionBook : NewspaperBook, IMarkAsRead, IRefresh, IMenuAction
	{
		private int mSectionId;
		/// <summary>
		/// -1 means no headline was searched for; otherwise Build sets a very large page number and
		/// passes this id to each ChannelHeadlines.
		/// </summary>
		private int mSearchedHeadlineNewsId = -1;

		/// <summary>
		/// When this is empty, the generic header is used and DrawBackground draws the title on it.
		/// </summary>
		private string mSectionPreconfCode = "";

		public SectionBook(NewsSection section)
		{
			mSectionId = section.Id;

			mSectionPreconfCode = section.PreConfiguredId;
			this.Title = section.Title;
			this.Subtitle = Resources.Headlines;
		}

		public SectionBook(int sectionId)
			: this(NewsSession.Database.GetRecord<NewsSection>(sectionId))
		{
		}

		public SectionBook(int sectionId, int searchedHeadlineNewsId)
			: this(sectionId)
		{
			mSearchedHeadlineNewsId = searchedHeadlineNewsId;
		}

		public int SectionId
		{
			get { return mSectionId; }
		}

		public void GotoChannelEntry(int channelId)
		{
			foreach (Fragment fragment in this.Fragments)
			{
				// Stops at the first headlines block for the channel.
				if (fragment is ChannelHeadlines && ((ChannelHeadlines)fragment).ChannelId == channelId)
				{
					fragment.Select();
					break;
				}
			}
		}

		#region Overrides

		protected override void DrawBackground(Graphics g, Rectangle clipRect, bool isFirstPage)
		{
			base.DrawBackground(g, clipRect, isFirstPage);

			// Only sections without a preconfigured header get their title, in upper case and
			// white, drawn in a band inset 10 pixels at the sides, 14 pixels down and 40 pixels
			// tall.
			if (mSectionPreconfCode == "")
			{
				// Draw header messages
				Rectangle r = this.Rectangle;
				r.Inflate(-10, 0);
				r.Y += 14;
				r.Height = 40;
				Utils.DrawString(g, Title.ToUpper(), Fonts.Tahoma14.Bold, Color.White, r, Alignment.MiddleLeft, true);
			}
		}

		protected override Bitmap CreateHeaderImage()
		{
			if (mSectionPreconfCode == "")
				return base.CreateHeaderImage();

			// GetHeader already falls back to the built-in generic image, so ?? reaches the base
			// only if that yields null.
			return GetHeader(mSectionPreconfCode) ?? base.CreateHeaderImage();
		}

		protected override Bitmap CreateSmallHeaderImage()
		{
			if (mSectionPreconfCode == "")
				return base.CreateSmallHeaderImage();

			return GetSmallHeader(mSectionPreconfCode) ?? base.CreateSmallHeaderImage();
		}

		protected override void Build()
		{
			// Moves the current page far past the channel list, toward the headlines laid out at
			// the end.
			if (mSearchedHeadlineNewsId != -1)
				this.PageNumber = 999999;

			NewsSection section = NewsSession.Database.GetRecord<NewsSection>(mSectionId);
			List<NewsChannel> channels = new List<NewsChannel>(section.NewsChannels(true));

			this.Region.AddVerticalSpace(FIRST_PAGE_TOP_MARGIN);

			if (channels.Count == 0)
			{
				AddNoNewsMessage(Fonts.NewsFontGroup);
				return;
			}

			if (channels.Count > 0)
			{
				// Spacing is in fractions of the page height: 5% above the heading, 2.5% below it,
				// and 3/294 after each channel (3 pixels on a 294-pixel page).
				this.Region.AddVerticalSpace(this.Region.PageHeight * 0.05f);
				new Html(this, Resources.NewsSourcesInThisSection, Fonts.HeaderFontGroup, true, ParagraphAlignment.Center);
				this.Region.AddVerticalSpace(this.Region.PageHeight * 0.025f);

				foreach (NewsChannel channel in channels)
				{
					// A channel that throws while building is skipped, so the rest of the section
					// still shows.
					try
					{
						new ChannelEntry(this, channel);

						this.Region.AddVerticalSpace(this.Region.PageHeight * 3 / 294);
					}
					catch (Exception)
					{
						// Ignore
					}
				}
			}

			if (Options.MergeSectionHeadlines)
			{
				// A space far taller than any page places the headlines after the channel list on
				// a later page.
				this.Region.AddVerticalSpace(9999999);
				foreach (NewsChannel channel in channels)
				{
					try
					{
						new ChannelHeadlines(this, channel, mSearchedHeadlineNewsId);

						this.Region.GetTextRectangle(this.Region.PageHeight * 4 / 294);
					}
					catch (Exception)
					{
						// Ignore
					}
				}

				new ImageFragment(this, Medias.GetBitmap("A6small.png"), ImageAlignment.Center);
			}
		}

		private void AddNoNewsMessage(FontGroup fontGroup)
		{
			new Html(this, Resources.NoNewsAtThisTime, Fonts.NewsFontGroup, false, ParagraphAlignment.Center);
		}

		#endregion
	
		#region IMarkAsRead Members

		/// <summary>
		/// Marks the whole section read in the database, then invalidates the book so it repaints.
		/// </summary>
		void IMarkAsRead.MarkAsRead()
		{
			NewsSection section = NewsSession.Database.GetRecord<NewsSection>(mSectionId);

			section.MarkAsRead();

			this.Invalidate();
		}

		string IMarkAsRead.MenuText
		{
			get { return Resources.MarkSectionAsRead; }
		}

		#endregion

		#region IRefresh Members

		/// <summary>
		/// After the refresh starts, the view moves to the section guide, where SectionEntry rows
		/// show per-section progress.
		/// </summary>
		void IRefresh.Refresh()
		{
			NewsSection section = NewsSession.Database.GetRecord<NewsSection>(mSectionId);

			section.Refresh();
			NewspaperControl.Singleton.GotoSectionGuide(false);
		}

		string IRefresh.MenuText
		{
			get { return Resources.RefreshSection; }
		}

		#endregion

	}
}
