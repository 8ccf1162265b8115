/*
 * String column whose edit action calls a per-row link delegate.
 */
using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	public class A6GridColumnLinkString : A6GridColumnString
	{
		public delegate void GotoLinkDelegate(object item);

		GotoLinkDelegate gotoLinkDel;

		public A6GridColumnLinkString(string title, float width, StringAlignment align, GetValueDelegate getStringDel, GotoLinkDelegate gotoLinkDel)
			: base(title, width, align, getStringDel, null)
		{
			this.gotoLinkDel = gotoLinkDel;
			// No setter is passed to the base, so editing would otherwise be off; forcing Editable
			// lets cell edits reach EditCell.
			Editable = true;
		}

		public override void EditCell(A6Grid grid, object lineObject, System.Drawing.Rectangle r)
		{
			if (gotoLinkDel != null) {
				base.EditCell(grid, lineObject, r);
				gotoLinkDel(lineObject);
			}
		}
	}
}
