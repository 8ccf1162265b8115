/*
 * Lists the session's products with a category icon, the name and a note marker, filtered by
 * category and name and sorted by the column and direction kept in Options. Search stores its
 * filter in fields, so a header click or a closed product dialog can run the same search again and
 * show the change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Shopping.Engine;
using RALVOVIA.Shopping.Properties;

using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Shopping
{
	internal class ProductGrid : A6Grid
	{
		private string mNameFilter = "";

		private Category mCategory;

		public ProductGrid()
		{
			this.Text = Resources.NoProductsFound;

			// The base line height takes the DPI-scaled value from this class's own property; at
			// 192 dpi that is 36.
			base.LineHeight = this.LineHeight;

			this.Columns.Add(new A6GridColumnImage(Resources.Ctg,
				20 * this.Dpi / 96, 16 * this.Dpi / 96, 16 * this.Dpi / 96,
				delegate(object item)
				{
					return Medias.CategoryIcon(
						(item as Product).Category);
				}
				));

			this.Columns.Add(new A6GridColumnString(Resources.Product,
				0.99F, StringAlignment.Near,
				delegate(object item)
				{
					return (item as Product).Name;
				}, null));

			this.Columns.Add(new A6GridColumnImage("",
				10 * this.Dpi / 96, 8 * this.Dpi / 96, 9 * this.Dpi / 96,
				delegate(object item)
				{
					if ((item as Product).Note != "")
					{
						return Medias.NoteIcon;
					}
					else
					{
						return null;
					}
				}
				));

			this.SortColumn = 1;
		}

		public void Search(string nameFilter, Category category)
		{
			this.mNameFilter = nameFilter;
			this.mCategory = category;

			this.SortColumn = Options.ProductsSortColumn;
			this.SortDirection = Options.ProductsSortDirection;

			System.Collections.Generic.List<Product>
				list = new System.Collections.Generic.List<Product>(
				ShoppingSession.Products);

			// Walks backward so that RemoveAt never shifts an item that has not been checked yet.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				Product p = list[i];

				// Category.All skips the category test. The name test is a case-insensitive
				// substring match, so "app" keeps "Apple", and an empty filter keeps every name.
				if (category != Category.All && p.Category != category)
				{
					list.RemoveAt(i);
				}
				else if (nameFilter.Length != 0
					&& p.Name.ToUpper().IndexOf(nameFilter.ToUpper()) == -1)
				{
					list.RemoveAt(i);
				}
			}

			list.Sort(delegate(Product a, Product b)
			{
				int result;

				switch (Options.ProductsSortColumn)
				{
					case 0:		// category
						result = a.Category.CompareTo(b.Category);
						break;

					case 1:		// name
						result = a.Name.CompareTo(b.Name);
						break;

					case 2:		// note
						// False sorts before true, so an ascending sort puts products that have a
						// note first.
						result = (a.Note == "").CompareTo(b.Note == "");
						break;

					default:
						result = a.Name.CompareTo(b.Name);
						break;
				}

				if (Options.ProductsSortDirection
					== ListSortDirection.Descending)
				{
					result = -result;
				}

				return result;
			});

			this.List = list;
		}

		public int LineHeight
		{
			get
			{
				return 18 * this.Dpi / 96;
			}
		}

		/// <summary>
		/// Searching again after the dialog closes shows any edit while keeping the same filter.
		/// </summary>
		protected override void OnClickLine()
		{
			using (ProductDialog f = new
				ProductDialog(this.TopLevelControl as System.Windows.Forms.Form,
				(Product)this.SelectedObject))
			{
				f.ShowDialog();
				Search(this.mNameFilter, this.mCategory);
			}
		}

		protected override void OnHeaderClicked()
		{
			Options.ProductsSortColumn = this.SortColumn;
			Options.ProductsSortDirection = this.SortDirection;

			Search(this.mNameFilter, this.mCategory);
		}
	}
}
