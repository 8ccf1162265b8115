/*
 * Shared drawing and dialog helpers for the controls. They cover aligned text with ellipsis
 * truncation, images drawn with pure green (0,255,0) as transparent, check boxes, gradients,
 * rectangle centering, gesture detection and message boxes. The static StringFormat, WorkBrush and
 * WorkPen are reused across calls, so each draw sets the format or color it needs and leaves it
 * for the next. Gesture, input-panel and gradient calls go through Windows CE native libraries.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public static class Utils
	{
		#region Const string
		/// <summary>
		/// Resource names passed to GetBitmap are relative to this prefix. For example, "x.bmp"
		/// loads "RALVOVIA.Windows.Forms.Medias.x.bmp".
		/// </summary>
		private const string MEDIAS_ROOT = "RALVOVIA.Windows.Forms.Medias.";
		#endregion


		[DllImport("coredll.dll")]
		public static extern void SipShowIM(uint dwFlag);

		/// <summary>
		/// Field order and sizes mirror the native gesture structure; cbSize must hold its
		/// marshalled size.
		/// </summary>
		private struct SHRGINFO
		{
			public int cbSize; // dword
			public IntPtr hwndClient; // hwnd
			public Point ptDown; // Point = two dword (int)
			public int dwFlags; // dword
		}
		[DllImport("aygshell.dll")]
		private static extern int SHRecognizeGesture(ref SHRGINFO info);
		private const int SHRG_RETURNCMD = 1;
		private const int GN_CONTEXTMENU = 1000;

		static Utils()
		{
			greenTransparency = new ImageAttributes();
			stringFormat = new StringFormat(StringFormatFlags.NoClip);
			imgCheck = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("RALVOVIA.Windows.Forms.check.bmp"));
			WorkBrush = new SolidBrush(Color.Black);
			WorkPen = new Pen(Color.Black);
			// The low and high keys are equal, so only exact (0,255,0) becomes transparent.
			greenTransparency.SetColorKey(Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 0));
		}

		public static Bitmap GetBitmap(string resName)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			// Names resolve under MEDIAS_ROOT; an unknown name gives a null resource stream.
			return new Bitmap(assembly.GetManifestResourceStream(MEDIAS_ROOT + resName));
		}

		public static void DrawString(Graphics g, string text, Font font, Color color,
			Rectangle r, StringAlignment alignment, bool wrap)
		{
			// Vertical placement is always middle. Near, and any other value, maps to left.
			Alignment a = Alignment.MiddleLeft;
			switch (alignment) {
				case StringAlignment.Center:
					a = Alignment.MiddleCenter;
					break;
				case StringAlignment.Far:
					a = Alignment.MiddleRight;
					break;
			}
			DrawString(g, text, font, color, r, a, wrap);
		}


		static ImageAttributes greenTransparency;
		static StringFormat stringFormat;

		public static void DrawString(Graphics g, string text, Font font, Color color, Rectangle r, Alignment alignment, bool wrap)
		{
			switch (alignment) {
				case Alignment.TopLeft:
				case Alignment.BottomLeft:
				case Alignment.MiddleLeft:
					stringFormat.Alignment = StringAlignment.Near;
					break;
				case Alignment.TopCenter:
				case Alignment.BottomCenter:
				case Alignment.MiddleCenter:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				case Alignment.TopRight:
				case Alignment.BottomRight:
				case Alignment.MiddleRight:
					stringFormat.Alignment = StringAlignment.Far;
					break;
			}
			switch (alignment) {
				case Alignment.TopLeft:
				case Alignment.TopCenter:
				case Alignment.TopRight:
					stringFormat.LineAlignment = StringAlignment.Near;
					break;
				case Alignment.MiddleLeft:
				case Alignment.MiddleCenter:
				case Alignment.MiddleRight:
					stringFormat.LineAlignment = StringAlignment.Center;
					break;
				case Alignment.BottomLeft:
				case Alignment.BottomCenter:
				case Alignment.BottomRight:
					stringFormat.LineAlignment = StringAlignment.Far;
					break;
			}
			// Assigning FormatFlags replaces the NoClip flag set in the static constructor.
			stringFormat.FormatFlags = wrap ? 0 : StringFormatFlags.NoWrap;
			WorkBrush.Color = color;
			bool ftime = false;
			// The first pass drops one character and adds the ellipsis; later passes drop the
			// ellipsis and one more character. For example, "Hello" shrinks to "Hell…", then
			// "Hel…", and so on until it fits or only "…" remains.
			while (!wrap && text.Length > (ftime ? 1 : 0) && (g.MeasureString(text, font).Width > r.Width)) {
				text = text.Substring(0, text.Length - (ftime ? 2 : 1)) + "…";
				ftime = true;
			}
			g.DrawString(text, font, WorkBrush, r, stringFormat);
		}

		public static void DrawBigMessage(Graphics g, string msg, Rectangle r)
		{
			// Draws wrapped 16pt sans-serif text in the highlight color, anchored top-center.
			DrawString(g, msg, new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Regular),
				SystemColors.Highlight, r, Alignment.TopCenter, true);
		}

		public static void DrawImage(Graphics g, Image img, Rectangle r)
		{
			Rectangle bitmapSize = new Rectangle(0, 0, img.Width, img.Height);
			// Keeps the image at its natural size, centered; an image larger than r spills past
			// its edges.
			bitmapSize = CenterRectangle(bitmapSize, r);
			g.DrawImage(img, bitmapSize, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, greenTransparency);
		}

		public static void DrawStretchedImage(Graphics g, Image img, Rectangle r)
		{
			// Scales the whole image to fill r, still applying the green color key.
			g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, greenTransparency);
		}
		private static Image imgCheck;

		public static void DrawCheckBox(Graphics g, Rectangle r, CheckState state)
		{
			// Integer scale: 96 DPI gives 1, 192 gives 2 and 144 gives 1.
			int dpiScaleFactor = (int)g.DpiX / 96;
			Rectangle checkSize = new Rectangle(0, 0, imgCheck.Width * dpiScaleFactor, imgCheck.Height * dpiScaleFactor);
			checkSize = CenterRectangle(checkSize, r);
			Rectangle checkSizePlusMargin = checkSize;
			// The frame is the check size minus one scale unit, grown by two units on each side.
			// For example, a 10x10 image at scale 1 gets a 13x13 frame starting 2px up and left.
			checkSizePlusMargin.Width -= dpiScaleFactor;
			checkSizePlusMargin.Height -= dpiScaleFactor;
			checkSizePlusMargin.Inflate(2 * dpiScaleFactor, 2 * dpiScaleFactor);
			WorkBrush.Color = SystemColors.Window;
			WorkPen.Color = Color.Black;
			g.FillRectangle(WorkBrush, checkSizePlusMargin);
			g.DrawRectangle(WorkPen, checkSizePlusMargin);
			// Unchecked leaves the empty frame; Indeterminate fills the check area with the
			// highlight color.
			switch (state) {
				case CheckState.Checked:
					DrawStretchedImage(g, imgCheck, checkSize);
					break;
				case CheckState.Indeterminate:
					WorkBrush.Color = SystemColors.Highlight;
					g.FillRectangle(WorkBrush, checkSize);
					break;
			}
		}

		/// <summary>
		/// Shared brush and pen. Users set Color before each use, and WorkPen's width stays at
		/// whatever the last caller set.
		/// </summary>
		public static SolidBrush WorkBrush;
		public static Pen WorkPen;

		public static void FillGradient(Graphics g, Rectangle r, Color colorFrom, Color colorTo)
		{
			IntPtr hdc = g.GetHdc();
			GDI.TRIVERTEX[] tva = new GDI.TRIVERTEX[2];
			tva[0].x = r.Left;
			tva[0].y = r.Top;
			// Gradient colors are 16 bits per channel, so 8-bit values shift up: 255 becomes
			// 0xFF00.
			tva[0].Red = (ushort)(colorFrom.R << 8);
			tva[0].Green = (ushort)(colorFrom.G << 8);
			tva[0].Blue = (ushort)(colorFrom.B << 8);
			tva[0].Alpha = 0x0000;
			tva[1].x = r.Right;
			tva[1].y = r.Bottom;
			tva[1].Red = (ushort)(colorTo.R << 8);
			tva[1].Green = (ushort)(colorTo.G << 8);
			tva[1].Blue = (ushort)(colorTo.B << 8);
			tva[1].Alpha = 0x0000;

			GDI.GRADIENT_RECT[] gra = new GDI.GRADIENT_RECT[1];
			// One rectangle from vertex 0 (top-left, colorFrom) to vertex 1 (bottom-right,
			// colorTo); the horizontal mode blends from left to right.
			gra[0].UpperLeft = 0;
			gra[0].LowerRight = 1;
			GDI.GradientFill(hdc, tva, 2, gra, 1, GradientFillMode.RectangleHorizonal);
			// The HDC from GetHdc must be released before the Graphics is drawn on again.
			g.ReleaseHdc(hdc);
		}

		public static Rectangle CenterRectangle(Rectangle r, Rectangle inR)
		{
			// Uses integer halves: a 20x10 rect in (0,0,40,30) lands at (10,10), and a larger rect
			// gets a negative offset.
			return new Rectangle(inR.X + (inR.Width - r.Width) / 2,
				inR.Y + (inR.Height - r.Height) / 2, r.Width, r.Height);
		}

		public static bool RecognizeGesture(IntPtr hwnd, int x, int y)
		{
			SHRGINFO shrgi = new SHRGINFO();
			shrgi.cbSize = Marshal.SizeOf(shrgi);
			shrgi.ptDown = new Point(x, y);
			// SHRG_RETURNCMD asks for the gesture code as the return value, and only
			// GN_CONTEXTMENU yields true.
			shrgi.dwFlags = SHRG_RETURNCMD;
			shrgi.hwndClient = hwnd;
			int iGestureEvent = 0;
			iGestureEvent = SHRecognizeGesture(ref shrgi);
			return iGestureEvent == GN_CONTEXTMENU;
		}

		public static bool MessageBoxDelete(string title, string message, string param)
		{
			// message is a format string whose {0} receives param.
			var mess = string.Format(message, param);
			// The second button, No, is the default, so Enter does not confirm.
			var dr = MessageBox.Show(mess, title, MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			return dr == DialogResult.Yes;
		}

		public static void MessageBoxError(string message, string param)
		{
			var mess = string.Format(message, param);
			MessageBox.Show(mess, "WELLATRA•Shopping", MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		public static bool MessageBoxQuestion(string message, string param)
		{
			var mess = string.Format(message, param);
			// Here Yes is the default button.
			var dr = MessageBox.Show(mess, "WELLATRA•Shopping", MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			return dr == DialogResult.Yes;
		}
	}

	class GDI
	{
		/// <summary>
		/// These layouts match the native TRIVERTEX and GRADIENT_RECT structures passed to
		/// GradientFill.
		/// </summary>
		public struct TRIVERTEX
		{
			public int x;
			public int y;
			public ushort Red;
			public ushort Green;
			public ushort Blue;
			public ushort Alpha;
		}
		public struct GRADIENT_RECT
		{
			public int UpperLeft;
			public int LowerRight;
		}
		[DllImport("coredll.dll", SetLastError = true)]
		public static extern bool GradientFill(IntPtr hdc, TRIVERTEX[] pVertex, int dwNumVertex, GRADIENT_RECT[] pMesh,
			int dwNumMesh, GradientFillMode dwMode);
	}
}
