/*
 * A tab control that lets arrow keys move focus out of the tab strip. Left on the first tab or
 * Right on the last moves to the previous or next control, and Up or Down always does. On each tab
 * change it hooks an empty Paint handler to the selected page.
 */
using System;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public class A6TabControl :  TabControl
	{
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Keys already consumed by the base control or by a handler are left alone.
			if (e.Handled)
				return;

			switch (e.KeyCode)
			{
				case Keys.Left:
					if (this.SelectedIndex == 0)
					{
						this.SelectNextControl(this, false, true, true, true);
						e.Handled = true;
					}
					break;
				case Keys.Right:
					if (this.SelectedIndex == this.Controls.Count - 1)
					{
						this.SelectNextControl(this, true, true, true, true);
						e.Handled = true;
					}
					break;
				case Keys.Down:
					this.SelectNextControl(this, true, true, true, true);
					e.Handled = true;
					break;
				case Keys.Up:
					this.SelectNextControl(this, false, true, true, true);
					e.Handled = true;
					break;
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (this.SelectedIndex < 0)
				return;
			Control c = this.Controls[this.SelectedIndex];
			// Removing before adding keeps a single subscription when a page is selected again.
			c.Paint -= new PaintEventHandler(tab_Paint);
			c.Paint += new PaintEventHandler(tab_Paint);
		}
		void tab_Paint(Object sender, PaintEventArgs e)
		{
		}
	}
}
