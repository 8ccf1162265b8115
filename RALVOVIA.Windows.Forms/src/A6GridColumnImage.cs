/*
 * Grid column that shows a per-row image from the delegate, stretched to a fixed size and centered
 * in the cell. The column is neither editable nor selectable, and a null image leaves the cell
 * blank.
 */
using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	public class A6GridColumnImage : A6GridColumn
	{
		public delegate Image GetValueDelegate(object item);

		private GetValueDelegate getDel;
		private int mImgWidth;
		private int mImgHeight;

		public A6GridColumnImage(string title, float width, int imgWidth, int imgHeight, GetValueDelegate getDelegate)
			: base(title, width, StringAlignment.Center, false)
		{
			getDel = getDelegate;
			mImgWidth = imgWidth;
			mImgHeight = imgHeight;
		}

		public override void PaintCell(A6Grid grid, object lineObject, Graphics g, Rectangle r, bool selected, Color textColor)
		{
			Image img = getDel(lineObject);
			if (img == null)
				return;
			// Example: a 16x16 size in a 40x20 cell at (100,0) is drawn at (112,2), whatever the
			// image's own dimensions.
			Utils.DrawStretchedImage(g, img, Utils.CenterRectangle(new Rectangle(0, 0, mImgWidth, mImgHeight), r));
		}

		public override bool Selectable
		{
			get {
				return false;
			}
		}
	}
}
