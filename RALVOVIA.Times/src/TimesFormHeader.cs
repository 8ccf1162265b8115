/*
 * Draws a header in three bands: the image stretched over whatever space is left above one line of
 * bold title text, then the title, then a line along the bottom edge. Changing Title or resizing
 * the control repaints it. The image is loaded on the first paint and released in Dispose.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Header of the Times dialogs and wizard steps: the newspaper's generic header image across the
	/// top and the title under it. The title is set by the designers' resources.
	/// </summary>
	public class TimesFormHeader : Control
	{
		private string mTitle = string.Empty;
		private Image mHeaderImage;

		public TimesFormHeader()
		{
			this.TabStop = false;
		}

		public string Title
		{
			get { return mTitle; }
			set
			{
				// Null becomes empty, so OnPaint always has a string to draw.
				mTitle = (value == null) ? string.Empty : value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			using (SolidBrush back = new SolidBrush(this.BackColor))
				g.FillRectangle(back, this.ClientRectangle);

			if (mHeaderImage == null)
				mHeaderImage = Books.Medias.GetImageGeneric();

			using (Font font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold))
			{
				// "Ag" measures one line including ascender and descender. With a 60-pixel control
				// and a 14-pixel line, titleHeight is 16 and the image gets 60 - 16 - 1 = 43
				// pixels.
				int titleHeight = (int)g.MeasureString("Ag", font).Height + 2;
				int imageHeight = this.ClientSize.Height - titleHeight - 1;
				// When the control is no taller than the title line, the image is skipped and only
				// the title is drawn.
				if (imageHeight > 0)
					g.DrawImage(mHeaderImage, new Rectangle(0, 0, this.ClientSize.Width, imageHeight),
						new Rectangle(0, 0, mHeaderImage.Width, mHeaderImage.Height), GraphicsUnit.Pixel);

				using (SolidBrush text = new SolidBrush(this.ForeColor))
					g.DrawString(mTitle, font, text, new RectangleF(2, imageHeight + 1, this.ClientSize.Width - 4, titleHeight));
			}

			using (Pen line = new Pen(SystemColors.ActiveCaption))
				g.DrawLine(line, 0, this.ClientSize.Height - 1, this.ClientSize.Width, this.ClientSize.Height - 1);
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && mHeaderImage != null)
			{
				mHeaderImage.Dispose();
				mHeaderImage = null;
			}
			base.Dispose(disposing);
		}
	}
}
