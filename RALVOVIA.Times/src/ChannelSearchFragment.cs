/*
 * Lays out one channel search result as a name paragraph above an indented description, and puts a
 * no-description text in place of a description that lays out empty. The fragment spans the full
 * page width and draws a 14-pixel checkbox at its left edge. A click right of the indent only
 * selects the fragment, and other clicks go to the base handler. DoClickAction flips the checked
 * state that Checked exposes.
 */
using System.Collections.Generic;
using RALVOVIA.Books;
using RALVOVIA.Windows.Forms;
using RALVOVIA.NewsAgent.NewsEngine;
using System.Windows.Forms;
using System.Drawing;

namespace RALVOVIA.Times
{
	/// <summary>
	/// contains one ChannelSearchResult along with a checkbox
	/// </summary>
	public class ChannelSearchFragment : MultiFragment
	{
		private const float INDENT = 15;
		private ChannelSearchResult mCsr;
		private bool mChecked;

		public ChannelSearchFragment(MultiFragment container, ChannelSearchResult csr)
			: base(container)
		{
			mCsr = csr;

			FontGroup nameFontGroup = Options.UseLargeFonts ? Fonts.Tahoma9 : Fonts.Tahoma8;
			FontGroup descFontGroup = Options.UseLargeFonts ? Fonts.Tahoma8 : Fonts.Tahoma7;

			Book currentBook = Book;

			currentBook.Region.AddVerticalSpace(Utils.AdjustToDpi(currentBook.GraphicsForMeasurements, 2));
			// The indent is added before the child paragraphs are built and taken off again by the
			// same DPI-scaled amount afterwards, so only these paragraphs are shifted and the
			// region's indent is left as it was.
			currentBook.Region.LeftIndent += Utils.AdjustToDpi(currentBook.GraphicsForMeasurements, INDENT);

			new Html(this, csr.Name, nameFontGroup, true, ParagraphAlignment.Left);
			Html descriptionHtml = new Html(this, csr.Description, descFontGroup, false, ParagraphAlignment.Justified);
			// An empty rectangle means the description produced no layout. It is taken out of
			// Fragments and a NoDescription paragraph is built in its place.
			if (descriptionHtml.Rectangle.IsEmpty)
			{
				Fragments.Remove(descriptionHtml);
				new Html(this, Resources.NoDescription, descFontGroup, false, ParagraphAlignment.Justified);
			}

			currentBook.Region.LeftIndent -= Utils.AdjustToDpi(currentBook.GraphicsForMeasurements, INDENT);
			currentBook.Region.AddVerticalSpace(Utils.AdjustToDpi(currentBook.GraphicsForMeasurements, 2));

			// Only X and Width change, which stretches the fragment over the page width, so the
			// checkbox drawn at Rectangle's left sits at the page's left edge.
			Rectangle newRect = Rectangle;
			Rectangle bookRect = currentBook.PageRectangle;
			newRect.X = bookRect.X;
			newRect.Width = currentBook.PageRectangle.Width;
			Rectangle = newRect;
		}

		#region Properties

		public ChannelSearchResult ChannelSearchResult
		{
			get { return mCsr; }
		}

		public bool Checked
		{
			get { return mChecked; }
		}

		#endregion

		public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
		{
			Rectangle r = Rectangle;
			r.Offset(0, verticalOffset);
			r.Width = 14;
			r.Height = 14;
			RALVOVIA.Windows.Forms.Utils.DrawCheckBox(g, r, mChecked ? CheckState.Checked : CheckState.Unchecked);

			base.Draw(g, clipRect, verticalOffset);
		}

		public override bool Splittable
		{
			get { return false; }
		}

		#region Behaviour

		public override bool Selectable
		{
			get { return true; }
		}

		public override void DoClickAction()
		{
			mChecked = !mChecked;
			Invalidate();
		}

		public override void Click(int x, int y)
		{
			// The threshold is the same DPI-scaled INDENT used for layout, so clicks on the
			// checkbox strip go to base.Click.
			if (x > Rectangle.Left + (int)Utils.AdjustToDpi(Book.GraphicsForMeasurements, INDENT))
				Select();
			else
				base.Click(x, y);
		}
		#endregion
	}
}
