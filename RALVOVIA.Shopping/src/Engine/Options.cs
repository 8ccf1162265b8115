using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;

namespace RALVOVIA.Shopping.Engine
{
	/// <summary>
	/// The user's choices, kept between runs in Options.txt (one "Name=value" line each) inside
	/// ShoppingSession.DataFolder. The file is read on first use and written on every change.
	/// </summary>
	public static class Options
	{
		static Dictionary<string, string> mValues;

		static string FilePath
		{
			get { return Path.Combine(ShoppingSession.DataFolder, "Options.txt"); }
		}

		static string Get(string name, string defaultValue)
		{
			if (mValues == null) Load();
			string value;
			return mValues.TryGetValue(name, out value) ? value : defaultValue;
		}

		static void Set(string name, string value)
		{
			if (mValues == null) Load();
			mValues[name] = value;
			Save();
		}

		static int GetInt(string name, int defaultValue)
		{
			int value;
			return int.TryParse(Get(name, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		static void SetInt(string name, int value)
		{
			Set(name, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Reads the file again; a missing file leaves every option at its default.
		/// </summary>
		static void Load()
		{
			mValues = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) mValues[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}

		static void Save()
		{
			Directory.CreateDirectory(ShoppingSession.DataFolder);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in mValues)
				lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(FilePath, lines.ToArray());
		}

		/// <summary>
		/// Folder of the database, chosen on the first start.
		/// </summary>
		public static string DatabaseLocation
		{
			get { return Get("DatabaseLocation", Path.Combine(ShoppingSession.DataFolder, "Database")); }
			set { Set("DatabaseLocation", value); }
		}

		public static bool ShowCompletedShoppingLists
		{
			get { return GetInt("ShowCompletedShoppingLists", 1) != 0; }
			set { SetInt("ShowCompletedShoppingLists", value ? 1 : 0); }
		}

		/// <summary>
		/// Category shown by the products screen.
		/// </summary>
		public static Category CurrentCategory
		{
			get { return (Category)GetInt("CurrentCategory", (int)Category.All); }
			set { SetInt("CurrentCategory", (int)value); }
		}

		/// <summary>
		/// Category given to the next new product: the one the last new product got.
		/// </summary>
		public static Category CategoryForNewProduct
		{
			get { return (Category)GetInt("CategoryForNewProduct", (int)Category.Food); }
			set { SetInt("CategoryForNewProduct", (int)value); }
		}

		public static int ProductsSortColumn
		{
			get { return GetInt("ProductsSortColumn", 1); }
			set { SetInt("ProductsSortColumn", value); }
		}

		public static ListSortDirection ProductsSortDirection
		{
			get { return (ListSortDirection)GetInt("ProductsSortDirection", (int)ListSortDirection.Ascending); }
			set { SetInt("ProductsSortDirection", (int)value); }
		}

		public static int ShoppingListsSortColumn
		{
			get { return GetInt("ShoppingListsSortColumn", 1); }
			set { SetInt("ShoppingListsSortColumn", value); }
		}

		public static ListSortDirection ShoppingListsSortDirection
		{
			get { return (ListSortDirection)GetInt("ShoppingListsSortDirection", (int)ListSortDirection.Descending); }
			set { SetInt("ShoppingListsSortDirection", (int)value); }
		}
	}
}
