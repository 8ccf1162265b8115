using System;
using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Shopping.Engine
{
	/// <summary>
	/// One product on a shopping list. Index 0 is the list's id, index 1 the product's id.
	/// </summary>
	public class ShoppingListItem : Record
	{
		internal const int LIST_INDEX = 0;
		internal const int PRODUCT_INDEX = 1;

		long mListId;
		long mProductId;
		DateTime mDate = DateTime.Now;
		int mQuantity = 1;
		string mFormat = "";
		double mUnitPrice;
		bool mChecked;

		public ShoppingListItem()
		{
		}

		/// <summary>
		/// One unit of the product, in its first format at that format's price.
		/// </summary>
		public ShoppingListItem(ShoppingList list, int productId)
		{
			mListId = list.Id;
			mProductId = productId;
			mDate = list.Date;
			foreach (ProductFormat format in list.Database.GetRecord<Product>(productId).Formats)
			{
				mFormat = format.Name;
				mUnitPrice = format.Price;
				break;
			}
		}

		internal ShoppingListItem CopyTo(ShoppingList list)
		{
			ShoppingListItem copy = new ShoppingListItem();
			copy.mListId = list.Id;
			copy.mProductId = mProductId;
			copy.mDate = list.Date;
			copy.mQuantity = mQuantity;
			copy.mFormat = mFormat;
			copy.mUnitPrice = mUnitPrice;
			return copy;
		}

		public Product Product
		{
			get { return Database.GetRecord<Product>((int)mProductId); }
		}

		/// <summary>
		/// The date of the list the item was put on.
		/// </summary>
		public DateTime Date
		{
			get { return mDate; }
		}

		public int Quantity
		{
			get { return mQuantity; }
			set { mQuantity = value; }
		}

		/// <summary>
		/// Name of the product format chosen.
		/// </summary>
		public string Format
		{
			get { return mFormat; }
			set { mFormat = value; }
		}

		public double UnitPrice
		{
			get { return mUnitPrice; }
			set { mUnitPrice = value; }
		}

		public bool Checked
		{
			get { return mChecked; }
			set { mChecked = value; }
		}

		public double Total
		{
			get { return mQuantity * mUnitPrice; }
		}

		protected override short Signature
		{
			get { return 2; }
		}

		protected override int IndexQty
		{
			get { return 2; }
		}

		protected override void Read(BinaryReader r)
		{
			mListId = r.ReadInt64();
			mProductId = r.ReadInt64();
			mDate = new DateTime(r.ReadInt64());
			mQuantity = r.ReadInt32();
			mFormat = r.ReadString();
			mUnitPrice = r.ReadDouble();
			mChecked = r.ReadBoolean();
		}

		protected override void Write(BinaryWriter w)
		{
			w.Write(mListId);
			w.Write(mProductId);
			w.Write(mDate.Ticks);
			w.Write(mQuantity);
			w.Write(mFormat);
			w.Write(mUnitPrice);
			w.Write(mChecked);
		}
	}
}
