/*
 * Provides a product-picking grid and a subtitle strip. ProductSelectorGrid keeps the ids of the
 * toggled products in one list. Clicking a line adds or removes that product's id and repaints the
 * line, and the check column reads its state from the same list. FormSubTitle draws its text with
 * an underline at a height fixed to a whole-number DPI factor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Shopping.Engine;
using RALVOVIA.Shopping.Properties;
namespace RALVOVIA.Shopping
{
	internal class ProductSelectorGrid : A6Grid
	{
		/// <summary>
		/// A toggle removes an id that is present and adds it otherwise, so no id appears twice.
		/// The property below hands out this same list.
		/// </summary>
		List<Int32> mSelections = new List<Int32>();
		public List<Int32> SelectedProductsIds
		{
			get { return mSelections; }
		}
		public ProductSelectorGrid()
		{
			this.SelectWholeLines = true;
			base.LineHeight = LineHeight;

			#region Columns

			// The null setter makes this column read-only, so its state changes only through
			// OnClickLine.
			this.Columns.Add(
				new A6GridColumnBool(
					"",
					16 * this.Dpi / 96,
					delegate(object item)
					{
						return (mSelections.Contains((item as Product).Id));
					},
					null
				)
			);
			this.Columns.Add(
				new A6GridColumnImage(
					"",
					20 * this.Dpi / 96,
					16 * this.Dpi / 96,
					16 * this.Dpi / 96,
					delegate(object item)
					{
						return Medias.CategoryIcon((item as Product).Category);
					}
				)
			);
			this.Columns.Add(
				new A6GridColumnLinkString(
					Resources.Product,
					0.99F,
					StringAlignment.Near,
					delegate(object item)
					{
						return (item as Product).Name;
					},
					null
				)
			);
			// Index 2 is the product name column, after the check and icon columns.
			this.SortColumn = 2;
			#endregion
		}
		protected override void OnClickLine()
		{
			base.OnClickLine();
			// The hard cast throws if the selected object is not a Product.
			Product product = (Product)this.SelectedObject;
			if (mSelections.Contains(product.Id))
			{
				mSelections.Remove(product.Id);
			}
			else
			{
				mSelections.Add(product.Id);
			}
			InvalidateLine(SelLine);
		}

		public Int32 LineHeight
		{
			get
			{
				return 18 * this.Dpi / 96;
			}
		}
	}
	public class FormSubTitle : ContainerControl
	{
		int mDpiPt;
		public FormSubTitle()
		{
			this.Dock = DockStyle.Top;
			using (Graphics g = this.CreateGraphics())
			{
				// Integer division truncates, so 96 and 144 DPI both give 1 and 192 gives 2. Below
				// 96 DPI the factor is 0.
				this.mDpiPt = (Int32)(g.DpiX / 96);
			}
		}
		/// <summary>
		/// The background is not erased here; OnPaint clears it with BackColor.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(this.BackColor);
			Rectangle rect = new Rectangle(2 * this.mDpiPt, 0, this.Width - 2 * this.mDpiPt, Height - mDpiPt);
			Utils.DrawString(e.Graphics, this.Text, Fonts.NormalBold, this.ForeColor, rect, Alignment.MiddleLeft, false);
			using (Pen p = new Pen(this.ForeColor, this.mDpiPt))
			{
				e.Graphics.DrawLine(p, 0, this.Height - this.mDpiPt, this.Width - this.mDpiPt, this.Height - this.mDpiPt);
			}
			base.OnPaint(e);
		}
		protected override void OnResize(EventArgs e)
		{
			// Any resize resets the height, so it stays at 21 × factor, for example 42 at factor
			// 2.
			this.Height = 21 * this.mDpiPt;
			base.OnResize(e);
		}
	}
}
