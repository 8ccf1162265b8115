/*
 * Shows a news title as an Html paragraph as wide as the book region's text width, and opens the
 * news link when it is clicked. While the news was not yet browsed, it draws a marker image at the
 * top-right corner before the text. The fragment cannot be split and can be selected.
 */
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;
using System.Drawing;
using RALVOVIA.Net.Util;

namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Html containing the Title of a News, with handling of new icon and mouse click to start hyperlink
	/// </summary>
	public class NewsTitleFragment : Html
	{
		private string mLink;
		private bool mShowNewIcon;

		public NewsTitleFragment(MultiFragment container, News news, FontGroup fontGroup)
			: base(container, news.Title, fontGroup, true, ParagraphAlignment.Left)
		{
			mLink = news.Link;
			// This is read only once, at construction, and nothing in the class resets it, so the
			// marker stays until the fragment is rebuilt.
			mShowNewIcon = !news.Browsed;

			Rectangle r = Rectangle;
			r.Width = (int)Book.Region.TextWidth;
			Rectangle = r;
		}

		public override bool Splittable
		{
			get { return false; }
		}

		public override bool Selectable
		{
			get { return true; }
		}

		public override void DoClickAction()
		{
			NetUtil.StartHyperlink(mLink);
		}

		public override void Draw(System.Drawing.Graphics g, Rectangle clipRect, int verticalOffset)
		{

			if (mShowNewIcon)
			{
				Image img = Medias.BigNew;
				Rectangle r = Rectangle;
				r.Offset(0, verticalOffset);
				g.DrawImage(img, r.Left + r.Width - img.Width, r.Top);
			}
			base.Draw(g, clipRect, verticalOffset);
		}
	}
}
