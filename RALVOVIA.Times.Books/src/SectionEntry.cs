/*
 * One row of the section guide: the section title on the left and, on the right, either its news
 * and unread counts or three progress bars while the section refreshes. The constructor copies the
 * counts and refresh progress from the section, measures the widest count strings, lays out the
 * title with that width held back on the right, and then widens the row to the full page width.
 * HandleSectionRefresh, called through SectionGuideBook, updates the cached values and repaints.
 * Draw shows counts only when all three progress values are exactly 1.0 and shows bars otherwise.
 * A click opens the section's book.
 */
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public class SectionEntry : MultiFragment, IMarkAsRead, IRefresh, IMenuAction
	{
		static readonly Color HILITE_COLOR = Color.FromArgb(220, 50, 40);

		/// <summary>
		/// Widths of the two count strings at 999, measured once with the news font; together they
		/// set the right-hand area for counts and bars.
		/// </summary>
		private readonly float QTY_WIDTH;
		private readonly float NEW_QTY_WIDTH;

		private int mSectionId;

		private int mNewNewsQty;
		private int mNewsQty;

		/// <summary>
		/// 1.0 means that part of the refresh has finished; these defaults are replaced in the
		/// constructor by the session's current progress.
		/// </summary>
		private float mNewsRefreshProgress = 1.0f;
		private float mImagesRefreshProgress = 1.0f;
		private float mEncolsuresRefreshProgress = 1.0f;

		public SectionEntry(MultiFragment container, NewsSection section)
			: base(container)
		{
			mSectionId = section.Id;

			mNewNewsQty = section.NewNewsQty;
			mNewsQty = section.NewsQty;

			NewsSession.GetSectionRefreshProgress(section.Id, out mNewsRefreshProgress, out mImagesRefreshProgress, out mEncolsuresRefreshProgress);

			Book book = this.Book;

			// Measurements
			QTY_WIDTH = book.GraphicsForMeasurements.MeasureString(" 999 " + Resources.News, Fonts.NewsFontGroup.Regular).Width;
			NEW_QTY_WIDTH = book.GraphicsForMeasurements.MeasureString("999 " + Resources.Unread, Fonts.NewsFontGroup.Regular).Width;
			// The indent is widened only while the title lays out and is restored right after, so
			// later fragments keep the original indent.
			book.Region.RightIndent += (NEW_QTY_WIDTH + QTY_WIDTH);
			new Html(this, section.Title, Fonts.NewsFontGroup, false, ParagraphAlignment.Left);
			book.Region.RightIndent -= (NEW_QTY_WIDTH + QTY_WIDTH);

			// The title's rectangle is only as wide as the narrowed text area; stretching the
			// entry to the page width lets Draw right-align counts and bars at the page edge.
			Rectangle r = this.Rectangle;
			r.X = Book.PageRectangle.X;
			r.Width = Book.PageRectangle.Width;
			this.Rectangle = r;
		}

		public int SectionId
		{
			get { return mSectionId; }
		}

		public void HandleSectionRefresh(NewsSection section, float newsProgress, float imagesProgress, float filesProgress)
		{
			try
			{
				mNewsRefreshProgress = newsProgress;
				mImagesRefreshProgress = imagesProgress;
				mEncolsuresRefreshProgress = filesProgress;
				mNewNewsQty = section.NewNewsQty;
				mNewsQty = section.NewsQty;
				this.Invalidate();
			}
			catch
			{
			}
		}

		public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
		{
			base.Draw (g, clipRect, verticalOffset);

			Rectangle r = this.Rectangle;
			// Exact float comparison: counts show only when every progress value is exactly 1.0.
			if (mNewsRefreshProgress == 1.0f  && 
				mImagesRefreshProgress == 1.0f && 
				mEncolsuresRefreshProgress == 1.0f)
			{
				r.Offset(0, verticalOffset);
				Utils.DrawString(g, mNewsQty + " " + Resources.News, Fonts.NewsFontGroup.Regular, Color.Black, r, Alignment.TopRight, false);
				if (mNewNewsQty != 0)
				{
					// Moving X left keeps the width, so the right edge also moves left; with
					// QTY_WIDTH 60 and a right edge at 230, the unread count ends at 170.
					r.X -= (int)QTY_WIDTH;
					Utils.DrawString(g, mNewNewsQty.ToString() + " " + Resources.Unread, Fonts.NewsFontGroup.Regular, HILITE_COLOR, r, Alignment.TopRight, false);
				}
			}
			else
			{
				r.Offset(0, verticalOffset);
				// The bars take the combined width of both count strings, right-aligned, and one
				// text line in height.
				int progressBarsWidth = (int)(NEW_QTY_WIDTH + QTY_WIDTH);
				r.X = r.Right - progressBarsWidth;
				r.Width = progressBarsWidth;
				r.Height = (int)g.MeasureString(" ", Fonts.NewsFontGroup.Regular).Height;
				Paint3ProgressBars(g, r);
			}
		}

		public override void DoClickAction()
		{
			NewspaperControl.Singleton.Book = new SectionBook(mSectionId);
		}

		public override bool Selectable
		{
			get	{ return true; }
		}

		public override bool Splittable
		{
			get { return false; }
		}

		private void Paint3ProgressBars(Graphics g, Rectangle r)
		{
			int x, y;

			// Uses the VGA bitmaps above 144 dpi. Bars are placed right to left: enclosures at the
			// right edge, then images, then text, each ending where the previous one starts.
			using (Bitmap bmpFiles = g.DpiY <= 144 ? Resources.thermoEtc : Resources.thermoEtcVGA)
			using (Bitmap bmpFilesGreen = g.DpiY <= 144 ? Resources.thermoEtcColor : Resources.thermoEtcColorVGA)
			{
				x = r.Right - bmpFiles.Width;
				y = r.Y;
				PaintProgressBar(g, x, y, mEncolsuresRefreshProgress, bmpFiles, bmpFilesGreen);
			}

			using (Bitmap bmpImg = g.DpiY <= 144 ? Resources.thermoImg : Resources.thermoImgVGA)
			using (Bitmap bmpImgGreen = g.DpiY <= 144 ? Resources.thermoImgColor : Resources.thermoImgColorVGA)
			{
				x -= bmpImg.Width;
				PaintProgressBar(g, x, y, mImagesRefreshProgress, bmpImg, bmpImgGreen);
			}

			using (Bitmap bmpTxt = g.DpiY <= 144 ? Resources.thermoTxt : Resources.thermoTxtVGA)
			using (Bitmap bmpTxtGreen = g.DpiY <= 144 ? Resources.thermoTxtColor : Resources.thermoTxtColorVGA)
			{
				x -= bmpTxt.Width;
				PaintProgressBar(g, x, y, mNewsRefreshProgress, bmpTxt, bmpTxtGreen);
			}
		}

		private void PaintProgressBar(Graphics g, int x, int y, float percent, Bitmap grayBmp, Bitmap colorBmp)
		{
			Rectangle dest = new Rectangle(x, y, grayBmp.Width, grayBmp.Height);

			// Gray background
			g.DrawImage(grayBmp, dest, 0, 0, dest.Width, dest.Height, GraphicsUnit.Pixel, Utils.GreenTransparency);

			// Green foreground
			dest.Width = (int)(dest.Width * percent);
			g.DrawImage(colorBmp, dest, 0, 0, dest.Width, dest.Height, GraphicsUnit.Pixel, Utils.GreenTransparency);
		}

		#region IMarkAsRead Members

		void IMarkAsRead.MarkAsRead()
		{
			NewsSection section = NewsSession.Database.GetRecord<NewsSection>(mSectionId);

			section.MarkAsRead();
			// Clears the cached unread count so the next draw shows 0 without rereading the
			// section.
			mNewNewsQty = 0;

			this.Invalidate();
		}

		string IMarkAsRead.MenuText
		{
			get { return Resources.MarkSectionAsRead; }
		}

		#endregion

		#region IRefresh Members

		void IRefresh.Refresh()
		{
			NewsSection section = NewsSession.Database.GetRecord<NewsSection>(mSectionId);

			section.Refresh();
			// false keeps a guide that is already showing instead of rebuilding it.
			NewspaperControl.Singleton.GotoSectionGuide(false);
		}

		string IRefresh.MenuText
		{
			get { return Resources.RefreshSection; }
		}

		#endregion

	}
}
