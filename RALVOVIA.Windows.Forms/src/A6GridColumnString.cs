/*
 * Text grid column that paints the getter's string on one line, truncated with an ellipsis when
 * too wide. It passes text between the edited row and the editor through GetTextForTextBox and
 * SaveTextFromTextBox.
 */
using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	public class A6GridColumnString : A6GridColumnTextBox
	{
		public delegate string GetValueDelegate(object item);
		public delegate void SetValueDelegate(object item, string val);

		private GetValueDelegate getDel;
		private SetValueDelegate setDel;

		public A6GridColumnString(string title, float width, StringAlignment align, GetValueDelegate getDelegate, SetValueDelegate setDelegate)
			: base(title, width, align, setDelegate != null)
		{
			getDel = getDelegate;
			setDel = setDelegate;
		}

		public override void PaintCell(A6Grid grid, object lineObject, Graphics g, Rectangle r, bool selected, Color textColor)
		{
			Utils.DrawString(g, getDel(lineObject), grid.Font, textColor, r, Alignment, false);
		}

		#region Overrides
		protected override string GetTextForTextBox()
		{
			return getDel(EditedObject);
		}

		protected override void SaveTextFromTextBox(string text)
		{
			// Without a setter, the edited text is dropped.
			if (setDel != null) {
				setDel(EditedObject, text);
			}
		}

		protected override bool ReactToSpecialKeys
		{
			get {
				return false;
			}
		}
		#endregion
	}
}
