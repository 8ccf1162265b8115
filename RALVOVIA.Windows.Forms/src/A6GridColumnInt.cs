/*
 * Shows an int read through a get delegate, right-aligned, and edits it through
 * A6GridColumnTextBox's text-box hooks. It supplies the starting text, parses the text that is
 * saved, limits which characters can be typed, and steps the value on Up and Down.
 */
using System;
using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	/// <summary>Defines a grid column that displays and edits whole numbers.</summary>
	public class A6GridColumnInt : A6GridColumnTextBox
	{
		public delegate int GetValueDelegate(object item);
		public delegate void SetValueDelegate(object item, int val);

		GetValueDelegate getDel;
		SetValueDelegate setDel;

		public A6GridColumnInt(string title, float width, GetValueDelegate getDelegate, SetValueDelegate setDelegate)
			: base(title, width, StringAlignment.Far, setDelegate != null)
		{
			getDel = getDelegate;
			setDel = setDelegate;
		}

		public override void PaintCell(A6Grid grid, object lineObject, Graphics g, Rectangle r, bool selected, Color textColor)
		{
			Utils.DrawString(g, getDel(lineObject).ToString(), grid.Font, textColor, r, Alignment, false);
		}

		protected override string GetTextForTextBox()
		{
			return getDel(EditedObject).ToString();
		}

		protected override void SaveTextFromTextBox(string text)
		{
			// int.Parse throws on text that is not a whole number, such as an empty box, "-",
			// "1-2", or a value beyond int's range. AcceptsCharacter alone does not keep such text
			// out.
			if (setDel != null) setDel(EditedObject, int.Parse(text));
		}

		/// <summary>Up and Down step by 1; text that is no number (empty, a lone "-") stays as typed.</summary>
		protected override void ReactToKeyUp(A6TextBox textBox)
		{
			int val;
			// At int.MaxValue the increment wraps to int.MinValue in the default unchecked
			// context.
			if (int.TryParse(textBox.Text, out val)) textBox.Text = (val + 1).ToString();
		}

		protected override void ReactToKeyDown(A6TextBox textBox)
		{
			int val;
			if (int.TryParse(textBox.Text, out val)) textBox.Text = (val - 1).ToString();
		}

		protected override bool AcceptsCharacter(char c, A6TextBox textBox)
		{
			return Char.IsDigit(c) || c == '-';
		}
	}
}
