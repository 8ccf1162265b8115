using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	/// <summary>
	/// A column edited in an A6TextBox laid over the cell. Enter, or the box losing the focus, saves
	/// the text; the column decides which characters and arrow keys it takes.
	/// </summary>
	public abstract class A6GridColumnTextBox : A6GridColumn
	{
		A6Grid grid;
		A6TextBox textBox;

		protected A6GridColumnTextBox(string title, float width, StringAlignment alignment, bool editable)
			: base(title, width, alignment, editable)
		{
		}

		protected abstract string GetTextForTextBox();
		protected abstract void SaveTextFromTextBox(string text);

		protected virtual void ReactToKeyUp(A6TextBox textBox) { }
		protected virtual void ReactToKeyDown(A6TextBox textBox) { }
		protected virtual void ReactToKeyLeft(A6TextBox textBox) { }
		protected virtual void ReactToKeyRight(A6TextBox textBox) { }

		/// <summary>Control characters (Backspace...) always pass; the rest pass when this says so.</summary>
		protected virtual bool AcceptsCharacter(char c, A6TextBox textBox)
		{
			return true;
		}

		/// <summary>Whether the arrow keys go to ReactToKey* instead of the text box.</summary>
		protected virtual bool ReactToSpecialKeys { get { return true; } }

		public override void EditCell(A6Grid grid, object lineObject, Rectangle r)
		{
			StopCellEdit();
			base.EditCell(grid, lineObject, r);
			this.grid = grid;
			A6TextBox tb = new A6TextBox();
			tb.Bounds = r;
			tb.Font = grid.Font;
			tb.BorderStyle = BorderStyle.None;
			tb.TextAlign = Alignment == StringAlignment.Far ? HorizontalAlignment.Right
				: Alignment == StringAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
			tb.Text = GetTextForTextBox();
			tb.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
			tb.KeyDown += new KeyEventHandler(textBox_KeyDown);
			tb.LostFocus += new EventHandler(textBox_LostFocus);
			textBox = tb;
			grid.Controls.Add(tb);
			tb.SelectAll();
			tb.Focus();
		}

		public override void StopCellEdit()
		{
			if (textBox == null) return;
			// Cleared first: removing the box moves the focus, which calls back here.
			A6TextBox tb = textBox;
			textBox = null;
			try {
				SaveTextFromTextBox(tb.Text);
			} catch (FormatException) {
				// Text the column cannot read (an empty number): the value stays as it was.
			} catch (OverflowException) {
			}
			bool hadFocus = tb.Focused;
			grid.Controls.Remove(tb);
			tb.Dispose();
			if (hadFocus) grid.Focus();
			grid.Invalidate();
		}

		void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') {
				StopCellEdit();
				e.Handled = true;
			} else if (!Char.IsControl(e.KeyChar) && !AcceptsCharacter(e.KeyChar, (A6TextBox)sender)) {
				e.Handled = true;
			}
		}

		void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (!ReactToSpecialKeys) return;
			A6TextBox tb = (A6TextBox)sender;
			switch (e.KeyCode) {
				case Keys.Up: ReactToKeyUp(tb); e.Handled = true; break;
				case Keys.Down: ReactToKeyDown(tb); e.Handled = true; break;
				case Keys.Left: ReactToKeyLeft(tb); e.Handled = true; break;
				case Keys.Right: ReactToKeyRight(tb); e.Handled = true; break;
			}
		}

		void textBox_LostFocus(object sender, EventArgs e)
		{
			if (sender == textBox) StopCellEdit();
		}
	}
}
