/*
 * Custom-painted check box that shows Indeterminate as pressed feedback. Mouse down saves the
 * current state and shows Indeterminate; dragging outside restores the saved state and dragging
 * back in shows Indeterminate again. Mouse up inside toggles through State, which raises
 * CheckStateChanged, while a release outside writes the field directly, so no event fires. Paint
 * reads the field, so these passing states are drawn too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Versioning;

namespace RALVOVIA.Windows.Forms
{
	public class A6CheckBox : A6Control
	{
		CheckState state;
		CheckState stateBeforeClick;

		public event EventHandler CheckStateChanged;

		public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }

		public bool Checked { get { return State == CheckState.Checked; } set { State = value ? CheckState.Checked : CheckState.Unchecked; } }

		public CheckState State
		{ 
			get { return state; } 
			set 
			{ 
				state = value; 
				Invalidate(); 
				if(CheckStateChanged != null) CheckStateChanged(this, EventArgs.Empty); 
			} 
		}

		protected override void Paint(Graphics g, Rectangle cliprect)
		{
			Rectangle buttonRect = ClientRectangle;

			// At 96 dpi or less the rectangle shrinks by one pixel so a 1-pixel focus border fits
			// inside. Above that it is inset and shrunk for a 2-pixel pen, set on the shared
			// Utils.WorkPen.
			if(Dpi <= 96)
			{
				buttonRect.Width -= 1;
				buttonRect.Height -= 1;
				Utils.WorkPen.Width = 1;
			}
			else
			{
				buttonRect.X++;
				buttonRect.Y++;
				buttonRect.Width -= 3;
				buttonRect.Height -= 3;
				Utils.WorkPen.Width = 2;
			}

			base.Paint(g, cliprect);

			if(Focused)
			{
				Utils.WorkPen.Color = SystemColors.Highlight;
				g.DrawRectangle(Utils.WorkPen, buttonRect);
			}

			Rectangle checkRect = buttonRect;
			// These widths scale with integer division: at 144 dpi the box is 24 pixels wide and
			// the text starts 25 pixels in, since 25.5 is truncated.
			checkRect.Width = 16 * Dpi / 96;
			Utils.DrawCheckBox(g, checkRect, state);

			buttonRect.X += 17 * Dpi / 96;
			buttonRect.Width -= 17 * Dpi / 96;
			Utils.DrawString(g, Text, Font, ForeColor, buttonRect, StringAlignment.Near, true);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			stateBeforeClick = state;
			state = CheckState.Indeterminate;
			Refresh();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(e.Button != MouseButtons.None)
			{
				state = ClientRectangle.Contains(e.X, e.Y) ? CheckState.Indeterminate : stateBeforeClick;
				Refresh();
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(ClientRectangle.Contains(e.X, e.Y))
				State = stateBeforeClick == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
			else
				state = stateBeforeClick;
			Refresh();
			base.OnMouseUp(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if(e.Handled) return;

			if (e.KeyChar == '\r')
			{
				Checked = !Checked;
			}
		}
	}
}
