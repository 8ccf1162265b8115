/*
 * A grid that edits a product format's name and price in place. Each column reads its value
 * through a getter delegate and writes an edit through a setter delegate, which stores the value
 * and then calls Update on the format. Row height scales with screen DPI.
 */
using System;
using System.Drawing;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Shopping.Engine;
using RALVOVIA.Shopping.Properties;

namespace RALVOVIA.Shopping
{
	internal class ProductFormatGrid : A6Grid
	{
		public ProductFormatGrid()
		{
			this.ApplyFormatingToSortedColumn = false;
			this.SelectWholeLines = false;
			// The height comes from the property below, which hides the base one: 16 pixels at 96
			// DPI, 32 at 192.
			base.LineHeight = LineHeight;

			// An edit that is blank or only whitespace stores Resources.Untitled; any other edit
			// is stored trimmed.
			this.Columns.Add(
				new A6GridColumnString(
					Resources.Format,
					0.8F,
					StringAlignment.Near,
					delegate(object item)
					{
						return (item as ProductFormat).Name;
					},
					delegate(object item, String v)
					{
						(item as ProductFormat).Name = v.Trim().Length == 0 ? Resources.Untitled : v.Trim();
						(item as ProductFormat).Update();
					}
				)
			);
			this.Columns.Add(
				new A6GridColumnMoney(
					Resources.Price,
					0.2F,
					delegate(object item)
					{
						return (item as ProductFormat).Price;
					},
					delegate(object item, Double v)
					{
						(item as ProductFormat).Price = v;
						(item as ProductFormat).Update();
					}
				)
			);
		}
		public Int32 LineHeight
		{
			get
			{
				return 16 * this.Dpi / 96;
			}
		}
	}
}
