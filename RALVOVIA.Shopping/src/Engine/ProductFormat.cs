using System;
using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Shopping.Engine
{
	/// <summary>
	/// A way a product is sold (a size, a pack) with its price. Index 0 is the product's id.
	/// </summary>
	public class ProductFormat : Record
	{
		internal const int PRODUCT_INDEX = 0;

		long mProductId;
		string mName = "";
		double mPrice;

		public ProductFormat()
		{
		}

		public ProductFormat(Product product, string name, double price)
		{
			mProductId = product.Id;
			mName = name;
			mPrice = price;
		}

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public double Price
		{
			get { return mPrice; }
			set { mPrice = value; }
		}

		protected override short Signature
		{
			get { return 4; }
		}

		protected override int IndexQty
		{
			get { return 1; }
		}

		protected override void Read(BinaryReader r)
		{
			mProductId = r.ReadInt64();
			mName = r.ReadString();
			mPrice = r.ReadDouble();
		}

		protected override void Write(BinaryWriter w)
		{
			w.Write(mProductId);
			w.Write(mName);
			w.Write(mPrice);
		}
	}
}
