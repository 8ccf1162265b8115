namespace RALVOVIA.Shopping.Engine
{
	/// <summary>
	/// Product categories. Values 1 to 10 follow the order of the icons in Medias.CategoryIcon;
	/// All only selects every category in a filter and is never given to a product.
	/// </summary>
	public enum Category
	{
		None = 0,
		Car = 1,
		Clothes = 2,
		Electronics = 3,
		Food = 4,
		Hardware = 5,
		Hobbies = 6,
		Home = 7,
		Pets = 8,
		Toys = 9,
		Other = 10,
		All = 11,
	}
}
