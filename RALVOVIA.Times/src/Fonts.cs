/*
 * Holds the shared font groups used for layout, all in the generic sans-serif family at sizes from
 * 7 to 14, and disposes all six at once.
 */
using System.Drawing;
using RALVOVIA.Books;

namespace RALVOVIA.Times
{
	public static class Fonts
	{
		public static FontGroup Tahoma7  = new FontGroup(FontFamily.GenericSansSerif, 7.0f);
		public static FontGroup Tahoma8  = new FontGroup(FontFamily.GenericSansSerif, 8.0f);
		public static FontGroup Tahoma9  = new FontGroup(FontFamily.GenericSansSerif, 9.0f);
		public static FontGroup Tahoma10 = new FontGroup(FontFamily.GenericSansSerif, 10.0f);
		public static FontGroup Tahoma12 = new FontGroup(FontFamily.GenericSansSerif, 12.0f);
		public static FontGroup Tahoma14 = new FontGroup(FontFamily.GenericSansSerif, 14.0f);

		/// <summary>
		/// The static fields are not reset, so any use after this call reaches disposed groups.
		/// </summary>
		public static void DisposeAllFonts()
		{
			Tahoma7.Dispose();
			Tahoma8.Dispose();
			Tahoma9.Dispose();
			Tahoma10.Dispose();
			Tahoma12.Dispose();
			Tahoma14.Dispose();
		}
	}
}
