/*
 * Lists the categories Car to Other with their icons, optionally after an All item, and converts
 * between the selected index and a Category.
 */
using System;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Shopping.Engine;

namespace RALVOVIA.Shopping
{
	/// <summary>
	/// Picks a product category, each shown with its icon; with AllowAllCategoriesItem the first
	/// item is Category.All.
	/// </summary>
	public class CategoryCombo : ImageCombo
	{
		bool mAllowAllCategoriesItem;

		public CategoryCombo()
		{
			Fill();
		}

		public bool AllowAllCategoriesItem
		{
			get { return mAllowAllCategoriesItem; }
			set
			{
				// Read before Fill clears the items, then restored under the new index offset.
				Category category = Category;
				mAllowAllCategoriesItem = value;
				Fill();
				Category = category;
			}
		}

		public Category Category
		{
			get
			{
				// With the All item, index 0 is All and index 3 is Electronics (3); without it,
				// index 3 is Food (4).
				if (mAllowAllCategoriesItem)
					return Selection == 0 ? Category.All : (Category)Selection;
				return (Category)(Selection + 1);
			}
			set
			{
				if (mAllowAllCategoriesItem)
					Selection = value == Category.All ? 0 : (int)value;
				else
					Selection = (int)value - 1;
			}
		}

		void Fill()
		{
			Items.Clear();
			if (mAllowAllCategoriesItem)
				Items.Add(new ImageComboItem(Category.All.ToString(), null));
			for (Category c = Category.Car; c <= Category.Other; c++)
				Items.Add(new ImageComboItem(c.ToString(), Medias.CategoryIcon(c)));
		}
	}
}
