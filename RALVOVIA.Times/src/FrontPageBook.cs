/*
 * Shows one front-page news item. Build asks FrontPageInfo for the current item and lays out its
 * title, date and text, and falls back to welcome texts when that lookup throws. Up and down
 * navigation ask FrontPageInfo for the previous or next item and rebuild only when it reports a
 * move. The section id from the lookup picks the header images, and each draw marks the shown news
 * as browsed.
 */
using System;
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Databases;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	public class FrontPageBook : NewspaperBook
	{
		/// <summary>
		/// -1 means no news record is shown, which UpdateNewsAsBrowsed treats as nothing to mark.
		/// </summary>
		private int mNewsId = -1;
		/// <summary>
		/// An empty id selects the base small header in CreateSmallHeaderImage, and the welcome
		/// fallback resets it to empty.
		/// </summary>
		private string mPreconfSectionId = "";
		
		public FrontPageBook()
		{
			this.Title = Resources.FrontPage;
			this.Subtitle = Resources.FrontNewsContd;
		}

		protected override void Build()
		{
			string title, text;
			Bitmap picture;
			DateTime newsDate;
			
			try
			{
				FrontPageInfo.GetFrontPageNews(out mNewsId, out newsDate, out mPreconfSectionId, out title, out text, out picture);
			}
			catch
			{
				title = Resources.welcomeTitle;
				text = Resources.welcomeText;
				newsDate = DateTime.Now;
				picture = null;
				mPreconfSectionId = "";
			}
			
			// Layout exceptions are swallowed, so Build always returns normally even if the page
			// is only partly filled.
			try
			{
				this.Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 34));
				// Title size follows the page height. For example, a 200-pixel page gives
				// (int)(200 * 0.3) = 60.
				int titleFontSize = (int)(Region.PageHeight * 0.3f);
				// Titles that are blank after trimming are replaced by the NoTitle resource, and
				// blank text gets a centered NoDescription line instead of the news fragment.
				new Title(this, (title.Trim() == "") ? Resources.NoTitle : title, titleFontSize, Fonts.Tahoma8);
				
				Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 4));
				new NewsDateAuthorFragment(this, newsDate, "", Fonts.Tahoma8, ParagraphAlignment.Center);
				Region.AddVerticalSpace(Utils.AdjustToDpi(GraphicsForMeasurements, 4));
				
				if (text.Trim() == "")
				{
					new Html(this, Resources.NoDescription, Fonts.Tahoma8, false, ParagraphAlignment.Center);
				}
				else
				{
					new FrontpageNewsFragment(this, text, picture, Fonts.Tahoma8);
				}
			}
			catch (Exception)
			{
			}
		}

		public override void GotoUp()
		{
			try
			{
				// The page is rebuilt only when FrontPageInfo reports that it moved, and any
				// exception leaves the current page as it is.
				if (FrontPageInfo.PreparePreviousFrontPageNews())
				{
					this.Rebuild();
				}
			}
			catch
			{
			}
		}

		public override void GotoDown()
		{
			try
			{
				if (FrontPageInfo.PrepareNextFrontPageNews())
				{
					this.Rebuild();
				}
			}
			catch
			{
			}
		}

		protected override Bitmap CreateHeaderImage()
		{
			return HeaderImages.GetFrontpageHeader(mPreconfSectionId);
		}

		protected override Bitmap CreateSmallHeaderImage()
		{
			if (mPreconfSectionId != "")
			{
				return HeaderImages.GetSmallHeader(mPreconfSectionId);
			}
			else
			{
				return base.CreateSmallHeaderImage();
			}
		}

		public override void Draw(Graphics g, Rectangle clipRect)
		{
			base.Draw(g, clipRect);
			// Headers are released after every draw. Marking as browsed writes to the database
			// only once, because later draws find Browsed already true.
			DisposeHeaders();
			UpdateNewsAsBrowsed();
		}

		private void UpdateNewsAsBrowsed()
		{
			if (mNewsId == -1)
			{
				return;
			}
			
			try
			{
				News news = Globals.Database.GetRecord<News>(mNewsId);
				if (news != null)
				{
					if (!news.Browsed)
					{
						news.Browsed = true;
						news.Update();
					}
				}
			}
			catch
			{
			}
		}
	}
}
