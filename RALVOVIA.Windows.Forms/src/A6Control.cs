using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	/// <summary>
	/// Base of the controls that draw themselves. The background is either painted by the
	/// DrawBackground handler (a form's watermark, say) or cleared with BackColor; the subclass then
	/// draws over it in Paint.
	/// </summary>
	public class A6Control : Control
	{
		/// <summary>bounds is the control's Bounds in its parent, so a parent's watermark can draw the
		/// part this control covers.</summary>
		public delegate void DrawBackgroundDelegate(Graphics g, Rectangle bounds);
		public event DrawBackgroundDelegate DrawBackground;

		/// <summary>The A6Control that has the focus; cleared when a display comes to the front.</summary>
		public static A6Control FocusControl;

		static int dpi;

		/// <summary>Screen resolution, read once; sizes are scaled by Dpi / 96.</summary>
		public int Dpi
		{
			get {
				if (dpi == 0) {
					using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
						dpi = (int)g.DpiX;
				}
				return dpi;
			}
		}

		protected virtual void Paint(Graphics g, Rectangle clip)
		{
			if (DrawBackground != null)
				DrawBackground(g, Bounds);
			else
				g.Clear(BackColor);
		}

		/// <summary>Paint draws the background itself.</summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Paint(e.Graphics, e.ClipRectangle);
			base.OnPaint(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			FocusControl = this;
			base.OnGotFocus(e);
		}

		/// <summary>On the device every key reaches the control: arrows are the controls' own keys.</summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode) {
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
					return true;
			}
			return base.IsInputKey(keyData);
		}
	}
}
