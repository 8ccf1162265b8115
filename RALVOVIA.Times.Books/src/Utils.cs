/*
 * Static drawing and device helpers shared by the application's views. The static constructor
 * loads the check-mark bitmaps and sets the green colour key before any method runs. The drawing
 * methods reuse one StringFormat, one brush and one pen, setting their properties on every call,
 * so callers need not allocate their own. The DrawString overloads all end in the
 * RectangleF/Alignment version. DrawCheckBox builds on CenterRectangle and DrawImage, and
 * FillGradient fills the GDI structures and calls GradientFill. The rest wraps message boxes,
 * gesture recognition and the owner name stored in the registry.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using RALVOVIA.Books;
using Microsoft.Win32;



namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Utility methods
	/// </summary>
	public static class Utils
	{
		#region constants

    const int SHRG_RETURNCMD = 0x00000001;
    const int GN_CONTEXTMENU = 1000;
    const string ApplicationName = "Zeta•Shopping";

    #endregion

    #region locals

		/// <summary>
		/// Shared by every DrawString call; alignment and wrap flags are rewritten each time, so
		/// values from an earlier call never leak into the next.
		/// </summary>
		static StringFormat mStringFormat = new StringFormat(StringFormatFlags.NoClip);
		
    static Image mImgCheck;
		static Image mImgCheckVga;
    
    static SolidBrush mWorkBrush = new SolidBrush(Color.Black);
    static Pen mWorkPen = new Pen(Color.Black);

    /// <summary>
    /// Any pixel of exactly RGB(0,255,0) drawn through these attributes is left out, which makes
    /// pure green the transparent colour of the bitmaps.
    /// </summary>
    public static readonly ImageAttributes GreenTransparency = new ImageAttributes();

    #endregion

    #region initialization

    static Utils()
    {
			mImgCheck = Medias.GetBitmap("check.bmp");
      mImgCheckVga = Medias.GetBitmap("checkVga.bmp");
      GreenTransparency.SetColorKey(Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 0));
    }

    #endregion
    #region public methods 
    
    [DllImport("coredll.dll")]
    public static extern void SipShowIM(uint dwFlag);

		/// <summary>
		/// Owner name from the device settings (AboutBook's editor in chief).
		/// </summary>
		public static string GetOwnerName()
		{
			// Returns "You" when the owner key does not exist.
			RegistryKey rKey = Registry.CurrentUser.OpenSubKey("ControlPanel\\Owner");
			if (rKey == null)
				return "You";
			byte[] valueBytes = rKey.GetValue("Owner") as byte[];
			// Decodes the first 72 bytes as UTF-16, which is 36 characters, and strips the
			// trailing NUL padding.
			return System.Text.Encoding.Unicode.GetString(valueBytes, 0, 72).TrimEnd(new char[] { '\0' });
		}

		public static float AdjustToDpi(Graphics g, float value)
		{
			// Converts 96-dpi units to device pixels: at 192 dpi, 14 becomes 28.
			return g.DpiX / 96 * value;
		}

    public static void DrawString(Graphics g, string text, Font font, Color color, RectangleF r, StringAlignment alignment, bool wrap)
    {
      // A StringAlignment only gives the horizontal position, so text is always centred
      // vertically: Near maps to MiddleLeft, Center to MiddleCenter and Far to MiddleRight.
      Alignment a = Alignment.MiddleLeft;
      switch (alignment)
      {
        case StringAlignment.Center: a = Alignment.MiddleCenter; break;
        case StringAlignment.Far: a = Alignment.MiddleRight; break;
      }
      DrawString(g, text, font, color, r, a, wrap);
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
			// The first switch sets the horizontal position from the Left/Center/Right part of the
			// name. The second sets the vertical position from the Top/Middle/Bottom part.
			switch (alignment)
			{
				case Alignment.TopLeft:
				case Alignment.BottomLeft:
				case Alignment.MiddleLeft:
					mStringFormat.Alignment = StringAlignment.Near;
					break;
				case Alignment.TopCenter:
				case Alignment.BottomCenter:
				case Alignment.MiddleCenter:
					mStringFormat.Alignment = StringAlignment.Center;
					break;
				case Alignment.TopRight:
				case Alignment.BottomRight:
				case Alignment.MiddleRight:
					mStringFormat.Alignment = StringAlignment.Far;
					break;
			}
			switch (alignment)
			{
				case Alignment.TopLeft:
				case Alignment.TopCenter:
				case Alignment.TopRight:
					mStringFormat.LineAlignment = StringAlignment.Near;
					break;
				case Alignment.MiddleLeft:
				case Alignment.MiddleCenter:
				case Alignment.MiddleRight:
					mStringFormat.LineAlignment = StringAlignment.Center;
					break;
				case Alignment.BottomLeft:
				case Alignment.BottomCenter:
				case Alignment.BottomRight:
					mStringFormat.LineAlignment = StringAlignment.Far;
					break;
			}
			// Replaces all format flags. Without wrapping, text that runs past the rectangle's
			// width stays on one line.
			mStringFormat.FormatFlags = wrap ? 0 : StringFormatFlags.NoWrap;

      mWorkBrush.Color = color;
      g.DrawString(text, font, mWorkBrush, r, mStringFormat);
    }

    public static void DrawBigMessage(Graphics g, string msg, Rectangle r)
    {
      DrawString(g, msg, new Font(FontFamily.GenericSerif, 20, FontStyle.Regular), SystemColors.Control, r, Alignment.TopCenter, true);
    }

    public static void DrawImage(Graphics g, Image img, Rectangle r)
    {
      // Draws the image at its natural size, centred. For example, a 10×10 image in (0,0,30,20)
      // lands at (10,5).
      Rectangle r1 = new Rectangle(0, 0, img.Width, img.Height);
			r1 = CenterRectangle(r1, r);
			g.DrawImage(img, r1, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, GreenTransparency);
    }

		public static void DrawWatermarkImage(Graphics g, Rectangle r, Image watermark)
		{
			// Aligns the watermark's bottom-right corner with the rectangle's bottom-right corner,
			// at natural size and with no colour key.
			g.DrawImage(watermark, (r.Left + r.Width) - watermark.Width, (r.Top + r.Height) - watermark.Height);
		}

    public static void DrawCheckBox(Graphics g, Rectangle r, CheckState state)
    {
			// Above 144 dpi (for example 192) the box is 22 px with a 2 px border and uses the
			// larger bitmap. At 96 dpi it is 11 px with a 1 px border.
			bool highRes = g.DpiY > 144;
			Rectangle r1 = new Rectangle(0, 0, highRes ? 22 : 11, highRes ? 22 : 11);
			r1 = CenterRectangle(r1, r);
			mWorkBrush.Color = SystemColors.Window;
			g.FillRectangle(mWorkBrush, r1);
			mWorkPen.Color = Color.Black;
			mWorkPen.Width = highRes ? 2 : 1;
			g.DrawRectangle(mWorkPen, r1);
			if (state == CheckState.Checked)
      {
				// Shrinks the box by the border plus a margin, so at 11 px the check is centred in
				// a 7×7 area.
				r1.Inflate(highRes ? -4 : -2, highRes ? -4 : -2);
				DrawImage(g, highRes ? mImgCheckVga : mImgCheck, r1);
      }
			else if (state == CheckState.Indeterminate)
			{
				r1.Inflate(highRes ? -4 : -2, highRes ? -4 : -2);
				// At 11 px the fill area becomes 7×7 after the inflate and 8×8 after these two
				// lines.
				r1.Width += 1;
				r1.Height += 1;
				mWorkBrush.Color = SystemColors.Control;
				g.FillRectangle(mWorkBrush, r1);
			}
    }

    public static void FillGradient(Graphics g, Rectangle r, Color colorFrom, Color colorTo)
    {
      // While the HDC is held, the Graphics object must not be drawn on; ReleaseHdc below ends
      // that.
      IntPtr hDC = g.GetHdc();

      GDI.TRIVERTEX[] Vertexes = new GDI.TRIVERTEX[2];
      Vertexes[0].x = r.Left;
      Vertexes[0].y = r.Top;
      // GDI vertex channels are 16-bit, so each 8-bit component goes into the high byte: 255
      // becomes 0xFF00.
      Vertexes[0].Red = (ushort)(colorFrom.R << 8);
      Vertexes[0].Green = (ushort)(colorFrom.G << 8);
      Vertexes[0].Blue = (ushort)(colorFrom.B << 8);
      Vertexes[0].Alpha = 0;
      Vertexes[1].x = r.Right;
      Vertexes[1].y = r.Bottom;
      Vertexes[1].Red = (ushort)(colorTo.R << 8);
      Vertexes[1].Green = (ushort)(colorTo.G << 8);
      Vertexes[1].Blue = (ushort)(colorTo.B << 8);
      Vertexes[1].Alpha = 0;

      GDI.GRADIENT_RECT[] GradientRect = new GDI.GRADIENT_RECT[1];
      GradientRect[0].UpperLeft = 0;
      GradientRect[0].LowerRight = 1;

      // Horizontal mode runs colorFrom at the left edge to colorTo at the right edge, across the
      // rectangle spanned by vertices 0 and 1.
      GDI.GradientFill(hDC, Vertexes, 2, GradientRect, 1, GradientFillMode.RectangleHorizonal);

      g.ReleaseHdc(hDC);
    }

		public static Rectangle CenterRectangle(Rectangle r, Rectangle inR)
		{
			// Integer division rounds the offset down: an 11 px box in a 20 px area starts 4 px
			// in. A larger inner rectangle gets a negative offset and overhangs both sides
			// equally.
			return new Rectangle(inR.X + (inR.Width - r.Width) / 2, inR.Y + (inR.Height - r.Height) / 2, r.Width, r.Height);
		}

    [DllImport("aygshell.dll", EntryPoint="SHRecognizeGesture")]
    static extern int SHRecognizeGesture(ref SHRGINFO info);

    public static bool RecognizeGesture(IntPtr hwnd, int x, int y)
    {
      SHRGINFO info;
      info = new SHRGINFO();
      // The native call reads the structure size from cbSize, so it must be set before the call.
      info.cbSize = Marshal.SizeOf(info);
      info.ptDown = new Point(x, y);
      info.dwFlags = SHRG_RETURNCMD;
      info.hwndClient = hwnd;

      int cmd = SHRecognizeGesture(ref info);

      // True only when the recognizer returns the context-menu command for a gesture starting at
      // (x, y).
      return cmd == GN_CONTEXTMENU;
    }

		public static bool MessageBoxDelete(string title, string message, string param)
		{
			// The message is a format string, and {0} is replaced by param.
			string m = string.Format(message, param);
			// The second button (No) is the default, so confirming a delete needs an explicit Yes.
			DialogResult dr = MessageBox.Show(m, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			return dr == DialogResult.Yes;
		}

		public static void MessageBoxError(string message, string param)
		{
			string m = string.Format(message, param);
			MessageBox.Show(m, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		public static bool MessageBoxQuestion(string message, string param)
		{
			string m = string.Format(message, param);
			DialogResult dr = MessageBox.Show(m, ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			return dr == DialogResult.Yes;
		}

    #endregion

    #region private methods

    /// <summary>
    /// The field order must match the native gesture-info structure, because sequential layout
    /// marshals the fields in declaration order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct SHRGINFO
    {
      public int cbSize;
      public IntPtr hwndClient;
      public Point ptDown;
      public int dwFlags;
    }

    #endregion
	}
}
