/*
 * Combo-style control that draws the selected item's image and text plus a tinted drop arrow. A
 * click or Enter shows a context menu of all items, and picking one sets the selection and raises
 * SelectionChanged. Calibrate and Paint both clamp the index, so an index past the end shows the
 * last item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms
{
	public enum ImageComboAlignment
	{
		Left,
		Right,
	}

	public class ImageCombo : A6Control
	{
		const int IMAGE_WIDTH = 16;
		const int MARGIN_AFTER_IMAGE = 2;

		List<ImageComboItem> items = new List<ImageComboItem>();
		int selection;

		/// <summary>
		/// Shared by all instances and used only for its caption-tinted image, which is drawn as
		/// the drop arrow.
		/// </summary>
		static A6Watermark triangle = new A6Watermark(new Bitmap(
			Assembly.GetExecutingAssembly().GetManifestResourceStream("RALVOVIA.Windows.Forms.triangle.bmp")));

		public ImageCombo()
		{
			Height = IMAGE_WIDTH * Dpi / 96;
			Width = 50 * Dpi / 96;
			editable = true;
		}
		/// <summary>
		/// Exposed as an IList over a List&lt;ImageComboItem&gt;, so adding any other type throws.
		/// </summary>
		public System.Collections.IList Items
		{
			get {
				return items;
			}
		}

		bool editable;
		ImageComboAlignment align;
		public ImageComboAlignment Alignment
		{
			get {
				return align;
			}
			set {
				align = value;
				Invalidate();
			}
		}

		public bool Editable
		{
			get {
				return editable;
			}
			set {
				editable = value;
				Invalidate();
			}
		}

		protected int Selection
		{
			get {
				return selection;
			}
			set {
				selection = value;
				Calibrate();
			}
		}

		#region events
		EventHandler selectionChanged;
		public event EventHandler SelectionChanged
		{
			add {
				selectionChanged += value;
			}
			remove {
				selectionChanged -= value;
			}
		}
		#endregion


		#region private things
		protected override void Paint(Graphics g, Rectangle cliprect)
		{
			ImageComboItem item;
			if (items.Count == 0)
				item = new ImageComboItem(Name, null);
			else
				item = items[selection = Math.Min(selection, items.Count - 1)];
			int textlen = (int)Math.Ceiling(g.MeasureString(item.Text, Font).Width);
			Rectangle imgrect, textrect, trirect;
			Rectangle r = ClientRectangle;
			int px;
			// At up to 96 DPI, the image is 16px at (2,2) and the text starts at 19 (2 without an
			// image). The 11x6 arrow follows one pixel after the text, so 30px of text at 19 puts
			// the arrow at 50.
			if (Dpi <= 96) {
				r.Width -= 1;
				r.Height -= 1;
				px = item.Image == null ? 2 : 19;
				imgrect = new Rectangle(2, 2, IMAGE_WIDTH, IMAGE_WIDTH);
				textrect = new Rectangle(px, 1, textlen, Height - 2);
				trirect = new Rectangle(px + textlen + 1, (Height - 6) / 2, 11, 6);
				// WorkPen is shared with every Utils caller, and this width stays for later draws
				// with it.
				Utils.WorkPen.Width = 1;
			} else {
				r.X += 1;
				r.Y += 1;
				r.Width -= 3;
				r.Height -= 3;
				px = 8 + (item.Image == null ? 0 : 32);
				imgrect = new Rectangle(4, 4, 32, 32);
				textrect = new Rectangle(px, 2, textlen, Height - 4);
				trirect = new Rectangle(px + textlen + 2, (Height - 12) / 2, 22, 12);
				Utils.WorkPen.Width = 2;
			}
			base.Paint(g, cliprect);
			if (align == ImageComboAlignment.Right) {
				// Shifts the whole layout so the arrow's right edge meets the control's right
				// edge.
				int dx = ClientRectangle.Right - trirect.Right;
				imgrect.Offset(dx, 0);
				textrect.Offset(dx, 0);
				trirect.Offset(dx, 0);
			}
			if (item.Image != null) {
				Utils.DrawStretchedImage(g, item.Image, imgrect);
			}
			Utils.DrawString(g, item.Text, Font, ForeColor, textrect, RALVOVIA.Windows.Forms.Alignment.MiddleLeft, false);
			if (editable) {
				Utils.DrawStretchedImage(g, triangle.ColoredImage, trirect);
			}
			if (Focused) {
				Utils.WorkPen.Color = SystemColors.Highlight;
				g.DrawRectangle(Utils.WorkPen, r);
			}
		}

		protected virtual void Calibrate()
		{
			// With an empty list, Min(selection, -1) is -1, and Max then gives 0.
			selection = Math.Max(0, Math.Min(selection, items == null ? 0 : items.Count - 1));
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Non-editable combos ignore the press entirely, including the base handling.
			if (!editable)
				return;
			Focus();
			ShowMenu();
			base.OnMouseDown(e);
		}
		protected override void OnResize(EventArgs e)
		{
			// Height is forced to 20 or 40 on every resize, overriding the value set in the
			// constructor.
			Height = Dpi <= 96 ? 20 : 40;
			base.OnResize(e);
		}
		private void ShowMenu()
		{
			Application.DoEvents();
			using (ContextMenu mnu = new ContextMenu()) {
				foreach (ImageComboItem item in items) {
					MenuItem mitm = new MenuItem();
					mitm.Text = item.Text;
					mitm.Click += mitm_Click;
					// The menu count before adding equals this item's index, so only the current
					// selection is checked.
					mitm.Checked = mnu.MenuItems.Count == selection;
					mnu.MenuItems.Add(mitm);
				}
				mnu.Show(this, new Point(0, 0));
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') {
				ShowMenu();
			}
			base.OnKeyPress(e);
		}
		void mitm_Click(object sender, EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			// The setter clamps the index and repaints. The event fires even when the same item is
			// chosen again.
			Selection = menuItem.Parent.MenuItems.IndexOf(menuItem);
			if (selectionChanged != null)
				selectionChanged(this, EventArgs.Empty);
		}

		#endregion
	}
}
