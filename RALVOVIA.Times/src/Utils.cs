/*
 * Gathers drawing and device helpers used by the newspaper pages. Text drawing maps a nine-way
 * Alignment onto one shared StringFormat and one shared brush, so each call overwrites the
 * settings left by the previous one. The StringAlignment overloads always use the middle row.
 * Images are centred with pure green treated as transparent, gradients are filled through native
 * GDI, and other native calls show the input panel and detect context-menu gestures. The message
 * box helpers format one parameter into a message.
 */
using System;
using System.Text;
using System.Drawing;
using RALVOVIA.Books;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Drawing.Imaging;

namespace RALVOVIA.Times
{
	/// <summary>
	/// The Top, Middle and Bottom rows each have Left, Center and Right. DrawString splits each
	/// value into a horizontal and a vertical StringAlignment.
	/// </summary>
	public enum Alignment
	{
		TopLeft = 0,
		TopCenter = 1,
		TopRight = 2,
		BottomLeft = 3,
		BottomCenter = 4,
		BottomRight = 5,
		MiddleLeft = 6,
		MiddleCenter = 7,
		MiddleRight = 8,
	}

	public static class Utils
	{
		struct SHRGINFO
		{
			public int cbSize;
			public IntPtr hwndClient;
			public Point ptDown;
			public int dwFlags;
		}

		const int SHRG_RETURNCMD = 0x00000001;
		const int GN_CONTEXTMENU = 1000;

		[DllImport("coredll.dll")]
		public static extern void SipShowIM(uint dwFlag);

		[DllImport("aygshell.dll")]
		private static extern int SHRecognizeGesture(ref SHRGINFO info);

		static ImageAttributes greenTransparency = new ImageAttributes();
		static StringFormat stringFormat = new StringFormat(StringFormatFlags.NoClip);
		public static SolidBrush WorkBrush = new SolidBrush(Color.Black);
		public static Pen WorkPen = new Pen(Color.Black);

		static Utils()
		{
			// The key range is a single colour, (0,255,0), so only pixels of exactly that colour
			// become transparent in DrawImage.
			greenTransparency.SetColorKey(Color.FromArgb(0x00, 0xFF, 0x00), Color.FromArgb(0x00, 0xFF, 0x00));
		}

		public static string GetOwnerName()
		{
			RegistryKey rKey = Registry.CurrentUser.OpenSubKey("ControlPanel\\Owner");
			if (rKey == null)
				return "You";
			byte[] valueBytes = rKey.GetValue("Owner") as byte[];
			// The value is read as raw bytes, and its first 72 bytes (36 UTF-16 code units) are
			// decoded, with trailing null characters trimmed.
			return System.Text.Encoding.Unicode.GetString(valueBytes, 0, 72).TrimEnd(new char[] { '\0' });
		}

		public static float AdjustToDpi(Graphics g, float value)
		{
			// Scales a length given at 96 DPI to the DPI of the Graphics. At 192 DPI, 15 becomes
			// 192 / 96 * 15 = 30.
			return g.DpiX / 96 * value;
		}

		#region Quick Helpers
		public static void DrawString(Graphics g, string text, Font font, Color color, RectangleF r, StringAlignment alignment, bool wrap)
		{
			// Near and any other value map to MiddleLeft, Center maps to MiddleCenter, and Far
			// maps to MiddleRight.
			Alignment newAlignment = Alignment.MiddleLeft;
			switch (alignment)
			{
				case StringAlignment.Center:
					newAlignment = Alignment.MiddleCenter;
					break;
				case StringAlignment.Far:
					newAlignment = Alignment.MiddleRight;
					break;
			}
			DrawString(g, text, font, color, r, newAlignment, wrap);
		}
		public static void DrawString(Graphics g, string text, Font font, Color color, Rectangle r, StringAlignment alignment, bool wrap)
		{
			DrawString(g, text, font, color, (RectangleF)r, alignment, wrap);
		}
		public static void DrawString(Graphics g, string text, Font font, Color color, Rectangle r, Alignment alignment, bool wrap)
		{
			DrawString(g, text, font, color, (RectangleF)r, alignment, wrap);
		}
		public static void DrawString(Graphics g, string text, Font font, Color color, RectangleF r, Alignment alignment, bool wrap)
		{
			switch (alignment)
			{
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
			switch (alignment)
			{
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
			// Assigning the flags replaces all earlier ones: wrap leaves no flags set, and no wrap
			// sets NoWrap alone.
			stringFormat.FormatFlags = wrap ? 0 : StringFormatFlags.NoWrap;
			WorkBrush.Color = color;
			g.DrawString(text, font, WorkBrush, r, stringFormat);
		}
		public static void DrawBigMessage(Graphics g, string msg, Rectangle r)
		{
			DrawString(g, msg, new Font(FontFamily.GenericSerif, 20, FontStyle.Regular), SystemColors.Control, r, Alignment.TopCenter, true);
		}
		public static void DrawImage(Graphics g, Image img, Rectangle r)
		{
			Rectangle rect = new Rectangle(0, 0, img.Width, img.Height);
			// The image is never scaled. A 20x10 image in a 100x50 rectangle at (0,0) is drawn at
			// (40,20).
			rect = CenterRectangle(rect, r);
			g.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, greenTransparency);
		}
		public static void DrawWatermarkImage(Graphics g, Rectangle r, Image watermark)
		{
			g.DrawImage(watermark, r.Left + r.Width - watermark.Width, r.Top + r.Height - watermark.Height);
		}

		public static void FillGradient(Graphics g, Rectangle r, Color colorFrom, Color colorTo)
		{
			// The device context is held only around the native fill and is released before the
			// Graphics is used again.
			IntPtr hdc = g.GetHdc();
			GDI.TRIVERTEX[] vertex = new GDI.TRIVERTEX[2];
			vertex[0].x = r.Left;
			vertex[0].y = r.Top;
			// Each colour channel is widened from 8 to 16 bits by shifting it left 8, so 255
			// becomes 65280.
			vertex[0].Red = (ushort)(colorFrom.R << 8);
			vertex[0].Green = (ushort)(colorFrom.G << 8);
			vertex[0].Blue = (ushort)(colorFrom.B << 8);
			vertex[0].Alpha = 0;
			vertex[1].x = r.Right;
			vertex[1].y = r.Bottom;
			vertex[1].Red = (ushort)(colorTo.R << 8);
			vertex[1].Green = (ushort)(colorTo.G << 8);
			vertex[1].Blue = (ushort)(colorTo.B << 8);
			vertex[1].Alpha = 0;
			GDI.GRADIENT_RECT[] rect = new GDI.GRADIENT_RECT[1];
			rect[0].UpperLeft = 0;
			rect[0].LowerRight = 1;
			// Vertex 0 is the upper-left corner and vertex 1 the lower-right. In horizontal mode
			// the colour runs from colorFrom at the left edge to colorTo at the right.
			GDI.GradientFill(hdc, vertex, 2, rect, 1, GradientFillMode.RectangleHorizonal);
			g.ReleaseHdc(hdc);
		}

		public static Rectangle CenterRectangle(Rectangle r, Rectangle inR)
		{
			// Integer division truncates the offset, and a rectangle larger than inR gets a
			// negative offset, so it overhangs on both sides.
			return new Rectangle(inR.X + (inR.Width - r.Width) / 2,
				inR.Y + (inR.Height - r.Height) / 2,
				r.Width, r.Height);
		}

		public static bool RecognizeGesture(IntPtr hwnd, int x, int y)
		{
			SHRGINFO shrg = new SHRGINFO();
			shrg.cbSize = Marshal.SizeOf(shrg);
			shrg.ptDown = new Point(x, y);
			shrg.dwFlags = SHRG_RETURNCMD;
			shrg.hwndClient = hwnd;
			int retVal = SHRecognizeGesture(ref shrg);
			// This is true only when the native call reports a context-menu gesture, such as a
			// tap-and-hold, at the given point.
			return (retVal == GN_CONTEXTMENU);
		}

		public static bool MessageBoxDelete(string title, string message, string param)
		{
			// The message is a format string, and its {0} receives param.
			string text = string.Format(message, param);
			// The default button is No (Button2), while MessageBoxQuestion makes Yes the default.
			DialogResult dr = MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			return dr == DialogResult.Yes;
		}

		public static void MessageBoxError(string message, string param)
		{
			string text = string.Format(message, param);
			MessageBox.Show(text, "Newsreader", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}
		public static bool MessageBoxQuestion(string message, string param)
		{
			string text = string.Format(message, param);
			DialogResult dr = MessageBox.Show(text, "Newsreader", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			return dr == DialogResult.Yes;
		}
		#endregion
	}

	internal enum GradientFillMode : int
	{
		RectangleHorizonal = 0,
		RectangleVertical = 1,
	}

	class GDI
	{
		/// <summary>
		/// Sequential layout keeps the field order that the native GradientFill call reads.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TRIVERTEX
		{
			public int x;
			public int y;
			public ushort Red;
			public ushort Green;
			public ushort Blue;
			public ushort Alpha;
		}
		[StructLayout(LayoutKind.Sequential)]
		public struct GRADIENT_RECT
		{
			public int UpperLeft;
			public int LowerRight;
		}

		[DllImport("coredll.dll", SetLastError = true)]
		public static extern bool GradientFill(IntPtr hdc,      // handle to device context
			TRIVERTEX[] pVertex,     // array of TRIVERTEX structures
			int dwNumVertex,         // number of vertexes
			GRADIENT_RECT[] pMesh,   // pointer to array of indexes
			int dwNumMesh,           // number of meshes
			GradientFillMode dwMode  // gradient-fill flag
			);
	}
}
