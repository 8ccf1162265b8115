namespace RALVOVIA.Shopping.Properties
{
	/// <summary>
	/// Strongly typed access to the strings of Properties/Resources.resx.
	/// </summary>
	internal class Resources
	{
		static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("RALVOVIA.Shopping.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		internal static string ActivationAnomalousRegistry
		{
			get { return ResourceManager.GetString("ActivationAnomalousRegistry", Culture); }
		}

		internal static string ActivationDaysLeft
		{
			get { return ResourceManager.GetString("ActivationDaysLeft", Culture); }
		}

		internal static string ActivationEvalExpired
		{
			get { return ResourceManager.GetString("ActivationEvalExpired", Culture); }
		}

		internal static string ActivationInvalidCode
		{
			get { return ResourceManager.GetString("ActivationInvalidCode", Culture); }
		}

		internal static string ActivationInvalidOwner
		{
			get { return ResourceManager.GetString("ActivationInvalidOwner", Culture); }
		}

		internal static string Evaluate
		{
			get { return ResourceManager.GetString("Evaluate", Culture); }
		}

		internal static string Exit
		{
			get { return ResourceManager.GetString("Exit", Culture); }
		}

		internal static string Ctg
		{
			get { return ResourceManager.GetString("Ctg", Culture); }
		}

		internal static string Date
		{
			get { return ResourceManager.GetString("Date", Culture); }
		}

		internal static string Format
		{
			get { return ResourceManager.GetString("Format", Culture); }
		}

		internal static string Price
		{
			get { return ResourceManager.GetString("Price", Culture); }
		}

		internal static string Product
		{
			get { return ResourceManager.GetString("Product", Culture); }
		}

		internal static string Qty
		{
			get { return ResourceManager.GetString("Qty", Culture); }
		}

		internal static string ShoppingList
		{
			get { return ResourceManager.GetString("ShoppingList", Culture); }
		}

		internal static string Total
		{
			get { return ResourceManager.GetString("Total", Culture); }
		}

		internal static string DeleteFormat
		{
			get { return ResourceManager.GetString("DeleteFormat", Culture); }
		}

		internal static string DeleteFormatTitle
		{
			get { return ResourceManager.GetString("DeleteFormatTitle", Culture); }
		}

		internal static string DeleteItem
		{
			get { return ResourceManager.GetString("DeleteItem", Culture); }
		}

		internal static string DeleteItemTitle
		{
			get { return ResourceManager.GetString("DeleteItemTitle", Culture); }
		}

		internal static string DeleteProduct
		{
			get { return ResourceManager.GetString("DeleteProduct", Culture); }
		}

		internal static string DeleteProductTitle
		{
			get { return ResourceManager.GetString("DeleteProductTitle", Culture); }
		}

		internal static string DeleteShoppingList
		{
			get { return ResourceManager.GetString("DeleteShoppingList", Culture); }
		}

		internal static string DeleteShoppingListTitle
		{
			get { return ResourceManager.GetString("DeleteShoppingListTitle", Culture); }
		}

		internal static string MissingName
		{
			get { return ResourceManager.GetString("MissingName", Culture); }
		}

		internal static string MissingNameTitle
		{
			get { return ResourceManager.GetString("MissingNameTitle", Culture); }
		}

		internal static string NoProductsFound
		{
			get { return ResourceManager.GetString("NoProductsFound", Culture); }
		}

		internal static string Untitled
		{
			get { return ResourceManager.GetString("Untitled", Culture); }
		}
	}
}
