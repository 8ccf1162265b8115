/*
 * Tab control that lets arrow keys leave it. Up and Down always move focus to the previous or next
 * control. Left and Right do so only when pressed on the first or last tab.
 */
using System;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public class A6TabControl : TabControl // Logique seulement
	{
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
				return;
			switch (e.KeyCode) {
				case Keys.Left:
					if (SelectedIndex == 0) {
						SelectNextControl(this, false, true, true, true);
						e.Handled = true;
					}
					break;
				case Keys.Right:
					// Controls holds the tab pages, so Count - 1 is the last tab.
					if (SelectedIndex == this.Controls.Count - 1) {
						SelectNextControl(this, true, true, true, true);
						e.Handled = true;
					}
					break;
				case Keys.Down:
					SelectNextControl(this, true, true, true, true);
					e.Handled = true;
					break;
				case Keys.Up:
					SelectNextControl(this, false, true, true, true);
					e.Handled = true;
					break;
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (SelectedIndex < 0)
				return;
			Control c = Controls[SelectedIndex];
			// Removing the handler before adding it keeps the selected page subscribed at most
			// once, however often it is reselected.
			c.Paint -= tab_Paint;
			c.Paint += tab_Paint;
		}

		private void tab_Paint(object sender, PaintEventArgs e)
		{
		}
	}
}
