/*
 * Draws one news title as a bulleted, selectable row, with a new-item icon at its right edge while
 * the news is unbrowsed. A click on the icon strip marks the news browsed in the database and
 * redraws, other clicks go to base handling, and the click action opens the news in a ChannelBook.
 * The browsed state is held locally, so drawing needs no database read.
 */
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Databases;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	public class NewsHeadline : MultiFragment
	{
		private const float BIG_DOT_INDENT = 8.0f;

		private int mNewsId;
		private bool mNewsIsBrowsed;

		public NewsHeadline(MultiFragment container, News news) : base(container)
		{
			mNewsId = news.Id;
			mNewsIsBrowsed = news.Browsed;
			FontGroup boldFontGroup = Options.UseLargeFonts ? Fonts.Tahoma8 : Fonts.Tahoma7;

			Book book = base.Book;

			// Items
			book.Region.LeftIndent += BIG_DOT_INDENT;
			// The title is shifted right by BIG_DOT_INDENT to leave room for the bullet drawn in
			// Draw. This indent is not DPI-adjusted.
			new Html(this, news.Title, boldFontGroup, false, ParagraphAlignment.Left);
			book.Region.LeftIndent -= BIG_DOT_INDENT;
			
			// Static setting
			Rectangle rect = this.Rectangle;
			// The row is widened to the full page, so the icon placed against its right edge lines
			// up across headlines.
			rect.X = book.PageRectangle.X;
			rect.Width = book.PageRectangle.Width;
			this.Rectangle = rect;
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
			Rectangle rect = this.Rectangle;
			rect.Offset(0, verticalOffset);

			// Sectional Icon (optional)
			if (!mNewsIsBrowsed)
			{
				Image icon = Medias.SmallNew;
				Rectangle iconRect = rect;
				iconRect.X = iconRect.Right - icon.Width;
				iconRect.Width = icon.Width;
				iconRect.Height = icon.Height;
				// The icon is raised 2 pixels above the row's top.
				iconRect.Y -= 2;
				Utils.DrawImage(g, icon, iconRect);
			}
			
			// Bullet
			FontGroup boldFontGroup = Options.UseLargeFonts ? Fonts.Tahoma8 : Fonts.Tahoma7;
			using (SolidBrush brush = new SolidBrush(Color.Black))
			{
				g.DrawString("●", boldFontGroup.Regular, brush, rect.X, rect.Y);
			}

			base.Draw(g, clipRect, verticalOffset);
		}

		public override void Click(int x, int y)
		{
			// The icon strip is the rightmost SmallNew width of the row. It is tested even when
			// the icon is hidden, and then clicks there do nothing.
			if (x < this.Rectangle.Right - Medias.SmallNew.Width)
			{
				base.Click(x,y);
			}
			else
			{
				if (!mNewsIsBrowsed)
				{
					try
					{
						News news = Globals.Database.GetRecord<News>(mNewsId);
						
						// The local flag and the record are set together, so the next Draw omits
						// the icon. A failing lookup or update is swallowed.
						news.Browsed = mNewsIsBrowsed = true;
						news.Update();
						
						Invalidate();
					}
					catch
					{
					}
				}
			}
		}

		public override void DoClickAction()
		{
			// The record is fetched by id at click time, and the new ChannelBook replaces the
			// control's current book.
			Globals.NewspaperControl.Book = new ChannelBook(Globals.Database.GetRecord<News>(mNewsId));
		}

		public override bool Selectable
		{
			get
			{
				return true;
			}
		}

		public override bool Splittable
		{
			get
			{
				return false;
			}
		}
	}
}
