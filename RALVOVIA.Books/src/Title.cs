/*
 * Picks the largest even font size from 10 to 24 at which a centred HTML title fits within
 * maxHeight and the page width, then lays the title out at that size.
 */
using System.Drawing;

namespace RALVOVIA.Books
{
	/// <summary>
	/// It displays an HTML.
	/// It is considered as a title because the font is chosen dynamically.
	/// </summary>
	public class Title : MultiFragment
	{
		private FontGroup mFontGroup = null;

		public Title(MultiFragment container, string text, int maxHeight, FontGroup fontGroup) : base(container)
		{
			string name = fontGroup.Bold.Name;
			Book book = Book;
			int size;
			// Each trial lays the text out, measures it, then clears the fragments and restores
			// the saved region; the first size that does not fit ends the loop.
			for (size = 10; size <= 24; size += 2)
			{
				BookRegion location = book.Region.Clone();
				Rectangle r;
				using (mFontGroup = new FontGroup(name, size))
				using (Html html = new Html(this, text, mFontGroup, true, ParagraphAlignment.Center))
				{
					r = html.Rectangle;
				}
				Fragments.Clear();
				book.Region.CopyFromClone(location);
				if (r.Height > maxHeight || r.Width > book.Region.PageWidth)
				{
					break;
				}
			}

			// Uses one step below the failing size: 8 if 10 already fails, 24 if no size fails.
			mFontGroup = new FontGroup(name, size - 2);
			new Html(this, text, mFontGroup, true, ParagraphAlignment.Center);
		}

		public override void Dispose()
		{
			if (mFontGroup != null) mFontGroup.Dispose();
			base.Dispose();
		}
	}
}
