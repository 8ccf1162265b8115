/*
 * Paints an image tinted toward the active-caption system color over a BackColor fill. Colorize
 * builds the tinted copy lazily, and ColoredImage rebuilds it whenever that system color changes.
 * Painting runs in OnPaintBackground, or in DrawInForm for a parent drawing on its own surface.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public class A6Watermark : Control
	{
		private Image mOriginalImage;
		private Bitmap mColoredImage;
		private PictureBoxSizeMode mSizeMode;
		/// <summary>
		/// ARGB of the caption color the cached copy was built from; it is checked on each
		/// ColoredImage read.
		/// </summary>
		private int mSysColorUsed = -1;

		public A6Watermark()
		{
			mSizeMode = PictureBoxSizeMode.StretchImage;
		}
		public PictureBoxSizeMode SizeMode
		{
			get {
				return mSizeMode;
			}
			set {
				mSizeMode = value;
				Invalidate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The control owns the original image and disposes it along with the tinted copy.
			if (mOriginalImage != null) {
				mOriginalImage.Dispose();
			}
			if (mColoredImage != null) {
				mColoredImage.Dispose();
			}
			base.Dispose(disposing);
		}

		public A6Watermark(Image originalImage)
		{
			// SizeMode is not set here, so it stays at the enum default, Normal.
			OriginalImage = originalImage;
		}

		public Image OriginalImage
		{
			get {
				return mOriginalImage;
			}
			set {
				mOriginalImage = value;
				mColoredImage = null;
			}
		}

		public Image ColoredImage
		{
			get {
				if (mOriginalImage != null) {
					if (mColoredImage == null || mSysColorUsed != SystemColors.ActiveCaption.ToArgb()) {
						Colorize();
					}
				}
				return mColoredImage;
			}
		}

		public void DrawInForm(Graphics g, Rectangle bounds)
		{
			Rectangle r = Bounds;
			// Turns the control's parent-relative Bounds into coordinates relative to the top-left
			// of bounds. For example, Bounds at (10,20) and bounds at (5,5) give (5,15).
			r.Offset(-bounds.Left, -bounds.Top);
			PaintInternal(g, r);
		}

		#region private things

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			PaintInternal(e.Graphics, ClientRectangle);
		}
		private void PaintInternal(Graphics g, Rectangle r)
		{
			g.Clear(BackColor);
			if (OriginalImage == null) {
				return;
			}
			// Modes not listed here, such as Zoom, leave only the cleared background.
			switch (mSizeMode) {
				case PictureBoxSizeMode.CenterImage:
					Utils.DrawImage(g, ColoredImage, r);
					break;
				case PictureBoxSizeMode.Normal:
					// DrawImage centers the image in its target, so sizing r to the image puts it
					// at r's top-left.
					r.Width = ColoredImage.Width;
					r.Height = ColoredImage.Height;
					Utils.DrawImage(g, ColoredImage, r);
					break;
				case PictureBoxSizeMode.StretchImage:
					Utils.DrawStretchedImage(g, ColoredImage, r);
					break;
			}
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			Invalidate();
		}

		private void Colorize()
		{
			if (mColoredImage != null) {
				mColoredImage.Dispose();
			}
			mColoredImage = new Bitmap(mOriginalImage);
			Rectangle r = new Rectangle(0, 0, mColoredImage.Width, mColoredImage.Height);
			BitmapData data =
				mColoredImage.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			// Four bytes per pixel (libgdiplus cannot lock as RGB565); each pixel is read as RGB565
			// channels below. Rows are addressed via Stride because it may include padding.
			int[] picture = new int[mColoredImage.Height * data.Stride / 4];
			Marshal.Copy(data.Scan0, picture, 0, picture.Length);

			mSysColorUsed = SystemColors.ActiveCaption.ToArgb();
			ushort Rbase = (ushort)(SystemColors.ActiveCaption.R >> 3);
			ushort Gbase = (ushort)(SystemColors.ActiveCaption.G >> 2);
			ushort Bbase = (ushort)(SystemColors.ActiveCaption.B >> 3);
			for (int y = 0; y < mColoredImage.Height; y++) {
				for (int x = 0; x < mColoredImage.Width; x++) {
					int pix = picture[y * data.Stride / 4 + x];
					ushort R = (ushort)(pix >> 19 & 31);
					ushort G = (ushort)(pix >> 10 & 63);
					ushort B = (ushort)(pix >> 3 & 31);
					// Near-pure green pixels are left unchanged, so an exact (0,255,0) still hits
					// the green color key in Utils.
					if (R == 0 && G == 63 && B == 0) {
						// transparent
					} else {
						// Maps each channel from 0..max onto base..max. A caption red of 128 gives
						// an Rbase of 16, so red 0 becomes 16 and red 31 stays 31; dark pixels
						// take the caption color.
						R = (ushort)(Rbase + R * (32 - Rbase) / 32);
						G = (ushort)(Gbase + G * (64 - Gbase) / 64);
						B = (ushort)(Bbase + B * (32 - Bbase) / 32);
						// Alpha is kept. When widening, the high bits are copied into the low
						// ones, so 5-bit 31 becomes 248|7 = 255.
						picture[y * data.Stride / 4 + x] = (int)(pix & 0xFF000000) | (R << 19 | R >> 2 << 16) | (G << 10 | G >> 4 << 8) | (B << 3 | B >> 2);
					}
				}
			}
			Marshal.Copy(picture, 0, data.Scan0, picture.Length);
			mColoredImage.UnlockBits(data);
		}

		#endregion
	}
}
