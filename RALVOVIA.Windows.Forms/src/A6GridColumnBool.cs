/*
 * Shows a boolean, read through the caller's get delegate, as a check box. When a set delegate is
 * given, editing the cell writes back the negated value.
 */
using System.Windows.Forms;
using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	/// <summary>A check box column; a tap on an editable cell toggles the value.</summary>
	public class A6GridColumnBool : A6GridColumn
	{
		public delegate bool GetValueDelegate(object item);
		public delegate void SetValueDelegate(object item, bool val);

		GetValueDelegate getDel;
		SetValueDelegate setDel;

		/// <summary>
		/// A null setDelegate makes the column read-only, because the base constructor then
		/// receives false for editable.
		/// </summary>
		public A6GridColumnBool(string title, float width, GetValueDelegate getDelegate, SetValueDelegate setDelegate)
			: base(title, width, StringAlignment.Center, setDelegate != null)
		{
			getDel = getDelegate;
			setDel = setDelegate;
		}

		public override void PaintCell(A6Grid grid, object lineObject, Graphics g, Rectangle r, bool selected, Color textColor)
		{
			Utils.DrawCheckBox(g, r, getDel(lineObject) ? CheckState.Checked : CheckState.Unchecked);
		}

		public override void EditCell(A6Grid grid, object lineObject, Rectangle r)
		{
			base.EditCell(grid, lineObject, r);
			if (setDel == null) return;
			setDel(lineObject, !getDel(lineObject));
			// Only the selected line is repainted, so the new check state shows at once.
			grid.InvalidateLine(grid.SelLine);
		}
	}
}
