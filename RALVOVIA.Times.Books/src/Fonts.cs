/*
 * Holds a fixed set of sans-serif font groups and maps the user's font-size option to the group
 * used for news text, news titles and headers. Each role steps through the sizes in order: titles
 * sit one step above news text, and headers one step above titles, topping out at 14 point because
 * there is no 13-point group. The groups are shared statics, so DisposeAllFonts affects every
 * caller that draws with them.
 */
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public static class Fonts
	{
		/// <summary>
		/// All groups use the generic sans-serif family whatever their names say; the number in
		/// each name is the point size.
		/// </summary>
		public static FontGroup Tahoma7 = new FontGroup(FontFamily.GenericSansSerif, 7);
		public static FontGroup Tahoma8 = new FontGroup(FontFamily.GenericSansSerif, 8);
		public static FontGroup Tahoma9 = new FontGroup(FontFamily.GenericSansSerif, 9);
		public static FontGroup Tahoma10 = new FontGroup(FontFamily.GenericSansSerif, 10);
		public static FontGroup Tahoma11 = new FontGroup(FontFamily.GenericSansSerif, 11);
		public static FontGroup Tahoma12 = new FontGroup(FontFamily.GenericSansSerif, 12);
		public static FontGroup Tahoma14 = new FontGroup(FontFamily.GenericSansSerif, 14);

		public static FontGroup NewsFontGroup
		{
			get
			{
				switch (Options.FontSize)
				{
					case FontSize.Smallest: return Tahoma7;
					case FontSize.Smaller: return Tahoma8;
					case FontSize.Normal: return Tahoma9;
					case FontSize.Bigger: return Tahoma10;
					// Any level above Bigger, or one not listed, gets 11 point.
					default: return Tahoma11;
				}
			}
		}

		public static FontGroup NewsTitleFontGroup
		{
			get
			{
				switch (Options.FontSize)
				{
					case FontSize.Smallest: return Tahoma8;
					case FontSize.Smaller: return Tahoma9;
					case FontSize.Normal: return Tahoma10;
					case FontSize.Bigger: return Tahoma11;
					default: return Tahoma12;
				}
			}
		}

		public static FontGroup HeaderFontGroup
		{
			get
			{
				switch (Options.FontSize)
				{
					case FontSize.Smallest: return Tahoma9;
					case FontSize.Smaller: return Tahoma10;
					case FontSize.Normal: return Tahoma11;
					case FontSize.Bigger: return Tahoma12;
					default: return Tahoma14;
				}
			}
		}

		/// <summary>
		/// One try covers the whole sequence, so an exception from one group ends the call before
		/// the groups after it are disposed.
		/// </summary>
		public static void DisposeAllFonts()
		{
			try
			{
				Tahoma7.Dispose();
				Tahoma8.Dispose();
				Tahoma9.Dispose();
				Tahoma10.Dispose();
				Tahoma11.Dispose();
				Tahoma12.Dispose();
				Tahoma14.Dispose();
			}
			catch
			{
			}
		}
	}
}
