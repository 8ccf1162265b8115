/*
 * Read-only grid column that draws a per-row string. When the strike delegate returns true, it
 * also draws a line through the text in the text color.
 */
using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	public class A6GridColumnStrikeString : A6GridColumn
	{
		public delegate bool GetStrikeDelegate(object item);
		public delegate string GetStringDelegate(object item);

		GetStringDelegate getStringDel;
		GetStrikeDelegate getStrikeDel;

		public A6GridColumnStrikeString(string title, float width, StringAlignment align, GetStringDelegate getStringDelegate, GetStrikeDelegate getStrikeDelegate)
			: base(title, width, align, false)
		{
			getStringDel = getStringDelegate;
			getStrikeDel = getStrikeDelegate;
		}

		public override void PaintCell(A6Grid grid, object lineObject, Graphics g, Rectangle r, bool selected, Color textColor)
		{
			var str = getStringDel(lineObject);
			Utils.DrawString(g, str, grid.Font, textColor, r, Alignment, false);
			if (getStrikeDel(lineObject)) {
				// The line runs from the cell's left edge for the measured string width, at the
				// cell's vertical middle. For r.Y=20 and Height=17, y is 28.
				int width = (int)g.MeasureString(str, grid.Font).Width;
				int y = r.Y + r.Height / 2;
				Utils.WorkPen.Color = textColor;
				g.DrawLine(Utils.WorkPen, r.X, y, r.X + width, y);
			}
		}
	}
}
