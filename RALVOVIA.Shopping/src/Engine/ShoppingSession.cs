using System;
using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Shopping.Engine
{
	/// <summary>
	/// The open database of the program and the queries the screens start from.
	/// </summary>
	public static class ShoppingSession
	{
		internal const int DATABASE_VERSION = 1;
		internal const int FILE_THRESHOLD_KB = 256;

		/// <summary>
		/// Folder of the options file and of the database's default location.
		/// </summary>
		public static string DataFolder = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RALVOVIA Shopping");

		static Database mDatabase;

		/// <summary>
		/// Opens the database at Options.DatabaseLocation, creating it when it does not exist yet.
		/// </summary>
		public static void Initialize()
		{
			if (mDatabase != null) mDatabase.Dispose();
			mDatabase = new Database(Options.DatabaseLocation, DATABASE_VERSION, FILE_THRESHOLD_KB);
		}

		public static Database Database
		{
			get { return mDatabase; }
		}

		public static RecordList<Product> Products
		{
			get { return mDatabase.Records<Product>(); }
		}

		public static RecordList<ShoppingList> ShoppingLists
		{
			get { return mDatabase.Records<ShoppingList>(); }
		}
	}
}
