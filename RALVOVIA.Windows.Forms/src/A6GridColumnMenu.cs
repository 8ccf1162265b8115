/*
 * Grid column whose cell shows a string. When a setter is given, editing pops up a context menu of
 * choices from the list delegate. The menu is rebuilt on each edit with the current value checked.
 * A click on a different entry passes its text and index to the setter for the edited row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public class A6GridColumnMenu : A6GridColumn
	{
		public delegate string GetValueDelegate(object item);
		public delegate void SetValueDelegate(object item, string listItem, int itemIndex);
		public delegate List<string> GetListDelegate(object item);

		private GetValueDelegate getDel;
		private SetValueDelegate setDel;
		private GetListDelegate getListDel;

		public A6GridColumnMenu(string title, StringAlignment align, GetValueDelegate getDelegate, SetValueDelegate setDelegate, GetListDelegate getListDelegate)
			: this(title, 0, align, getDelegate, setDelegate, getListDelegate)
		{ }

		public A6GridColumnMenu(string title, float width, GetValueDelegate getDelegate, SetValueDelegate setDelegate, GetListDelegate getListDelegate)
			: this(title, width, StringAlignment.Near, getDelegate, setDelegate, getListDelegate)
		{ }
		
		/// <summary>
		/// One menu per column, reused across edits; EditCell clears its items before refilling
		/// them.
		/// </summary>
		ContextMenu menu = new ContextMenu();
		public A6GridColumnMenu(string title, float width, StringAlignment alignment, GetValueDelegate getDelegate, SetValueDelegate setDelegate, GetListDelegate getListDelegate)
			: base(title, width, alignment, setDelegate != null)
		{
			getDel = getDelegate;
			setDel = setDelegate;
			getListDel = getListDelegate;
		}

		public override void PaintCell(A6Grid grid, object lineObject, Graphics g, Rectangle r, bool selected, Color textColor)
		{
			Utils.DrawString(g, getDel(lineObject).ToString(), grid.Font, textColor, r, Alignment, false);
		}

		public override void EditCell(A6Grid grid, object lineObject, Rectangle r)
		{
			if (setDel == null)
				return;
			base.EditCell(grid, lineObject, r);
			// Shifts the popup point one pixel up from the cell's top-left corner.
			r.Offset(0, -1);

			string mitemText = getDel(lineObject);
			menu.MenuItems.Clear();
			List<string> items = getListDel(lineObject);
			foreach (string s in items) {
				MenuItem mitem = new MenuItem();
				mitem.Text = s;
				mitem.Click += mitm_Click;
				// The match is by string equality, so every entry equal to the current value is
				// checked.
				mitem.Checked = s == mitemText;
				menu.MenuItems.Add(mitem);
			}
			Application.DoEvents();
			menu.Show(grid, r.Location);
		}

		void mitm_Click(object sender, EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			// Choosing the already-checked entry does nothing. The index is that item's own
			// position, so duplicate texts still report the right one.
			if (!menuItem.Checked) {
				setDel(EditedObject, menuItem.Text, menu.MenuItems.IndexOf(menuItem));
			}
		}
	}
}
