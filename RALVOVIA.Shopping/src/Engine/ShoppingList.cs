using System;
using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Shopping.Engine
{
	/// <summary>
	/// A shopping list. Its items are the ShoppingListItem records whose index 0 holds its id.
	/// </summary>
	public class ShoppingList : Record
	{
		string mName = "";
		string mNote = "";
		bool mCompleted;
		DateTime mDate = DateTime.Now;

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

		public bool Completed
		{
			get { return mCompleted; }
			set { mCompleted = value; }
		}

		/// <summary>
		/// When the list was made.
		/// </summary>
		public DateTime Date
		{
			get { return mDate; }
		}

		/// <summary>
		/// The stored items, in the order they were added; empty for a list never stored.
		/// </summary>
		public RecordList<ShoppingListItem> Items
		{
			get
			{
				if (IsNew) return new RecordList<ShoppingListItem>(Database);
				RecordList<ShoppingListItem> items = Database.Records<ShoppingListItem>(ShoppingListItem.LIST_INDEX, Id);
				items.InternalRecordIds.Sort();
				return items;
			}
		}

		public double Total
		{
			get
			{
				double total = 0;
				foreach (ShoppingListItem item in Items) total += item.Total;
				return total;
			}
		}

		/// <summary>
		/// Stores a new list dated today with this one's name, note and products, quantities,
		/// formats and prices; the copy and its items start not completed and unchecked.
		/// </summary>
		public ShoppingList Clone()
		{
			ShoppingList clone = new ShoppingList();
			clone.mName = mName;
			clone.mNote = mNote;
			clone.Create(Database);
			foreach (ShoppingListItem item in Items)
				item.CopyTo(clone).Create(Database);
			return clone;
		}

		/// <summary>
		/// Deletes the list's items with it.
		/// </summary>
		public override void Delete()
		{
			foreach (ShoppingListItem item in Items) item.Delete();
			base.Delete();
		}

		protected override short Signature
		{
			get { return 1; }
		}

		protected override void Read(BinaryReader r)
		{
			mName = r.ReadString();
			mNote = r.ReadString();
			mCompleted = r.ReadBoolean();
			mDate = new DateTime(r.ReadInt64());
		}

		protected override void Write(BinaryWriter w)
		{
			w.Write(mName);
			w.Write(mNote);
			w.Write(mCompleted);
			w.Write(mDate.Ticks);
		}
	}
}
