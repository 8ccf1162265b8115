using System;
using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Shopping.Engine
{
	/// <summary>
	/// A product of the catalogue. Its formats are the ProductFormat records whose index 0 holds
	/// its id, its history the ShoppingListItem records whose index 1 does.
	/// </summary>
	public class Product : Record
	{
		string mName = "";
		string mNote = "";
		Category mCategory = Category.Other;

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public string Note
		{
			get { return mNote; }
			set { mNote = value; }
		}

		public Category Category
		{
			get { return mCategory; }
			set { mCategory = value; }
		}

		/// <summary>
		/// The stored formats in the order they were added; Add puts a created format at the end.
		/// </summary>
		public RecordList<ProductFormat> Formats
		{
			get
			{
				if (IsNew) return new RecordList<ProductFormat>(Database);
				RecordList<ProductFormat> formats = Database.Records<ProductFormat>(ProductFormat.PRODUCT_INDEX, Id);
				formats.InternalRecordIds.Sort();
				return formats;
			}
		}

		/// <summary>
		/// The list items that used the product, oldest first.
		/// </summary>
		public RecordList<ShoppingListItem> History
		{
			get
			{
				if (IsNew) return new RecordList<ShoppingListItem>(Database);
				RecordList<ShoppingListItem> items = Database.Records<ShoppingListItem>(ShoppingListItem.PRODUCT_INDEX, Id);
				items.InternalRecordIds.Sort();
				return items;
			}
		}

		/// <summary>
		/// Deletes the product's formats and the list items that used it, which could no longer
		/// show their product.
		/// </summary>
		public override void Delete()
		{
			foreach (ProductFormat format in Formats) format.Delete();
			foreach (ShoppingListItem item in History) item.Delete();
			base.Delete();
		}

		protected override short Signature
		{
			get { return 3; }
		}

		protected override void Read(BinaryReader r)
		{
			mName = r.ReadString();
			mNote = r.ReadString();
			mCategory = (Category)r.ReadInt32();
		}

		protected override void Write(BinaryWriter w)
		{
			w.Write(mName);
			w.Write(mNote);
			w.Write((int)mCategory);
		}
	}
}
