/*
 * Non-focusable control that paints its text, wrapped, in the chosen alignment over the client
 * area. It repaints whenever the text or the alignment changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public class A6Label : A6Control
	{
		public A6Label()
		{
			TabStop = false;
		}
		private Alignment align;
		public Alignment TextAlign
		{
			get {
				return align;
			}
			set {
				align = value;
				Invalidate();
			}
		}
		#region inherited
		public override string Text
		{
			get {
				return base.Text;
			}
			set {
				base.Text = value;
				Invalidate();
			}
		}
		protected override void Paint(Graphics g, Rectangle cliprect)
		{
			base.Paint(g, cliprect);
			// The text is drawn after the base paint, so it lands on top.
			Utils.DrawString(g, Text, Font, ForeColor, ClientRectangle, align, true);
		}
		#endregion
	}
}
