/*
 * Draws a subtitle bar with the background image stretched over the control and the text bold and
 * centered horizontally; it is disabled and out of the tab order, so it only displays.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	internal class DialogSubtitle : Control
	{
		public DialogSubtitle()
		{
			TabStop = false;
			this.Enabled = false;
		}

		public new string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle sourceRect = new Rectangle(0
				, 0
				, Medias.DialogSubtitleBackground.Width
				, Medias.DialogSubtitleBackground.Height);

			e.Graphics.DrawImage(Medias.DialogSubtitleBackground
				, this.ClientRectangle
				, sourceRect
				, GraphicsUnit.Pixel);

			Font font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
			// The left margin is half the width left over after measuring the text: for a
			// 200-pixel control and 80-pixel text, x is 60.
			int x = (int)(ClientRectangle.Width
				- e.Graphics.MeasureString(Text, font).Width) / 2;
			
			int y = 3;

			using (SolidBrush brush = new SolidBrush(SystemColors.ActiveCaptionText))
			{
				e.Graphics.DrawString(Text, font, brush, x, y);
			}
		}
	}
}
