/*
 * Holds six shared font groups of 7 to 14 points, all built from the generic sans-serif family
 * when the class first loads, and releases them together through DisposeAllFonts. The fields stay
 * assigned after disposal, so later readers get the disposed instances.
 */
using System.Diagnostics;
using System.Drawing;

using RALVOVIA.Databases;
using RALVOVIA.Books;

using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times {
	public static class Fonts {

		public static FontGroup Tahoma7 = new FontGroup(FontFamily.GenericSansSerif, 7.0f);
		public static FontGroup Tahoma8 = new FontGroup(FontFamily.GenericSansSerif, 8.0f);
		public static FontGroup Tahoma9 = new FontGroup(FontFamily.GenericSansSerif, 9.0f);
		public static FontGroup Tahoma10 = new FontGroup(FontFamily.GenericSansSerif, 10.0f);
		public static FontGroup Tahoma12 = new FontGroup(FontFamily.GenericSansSerif, 12.0f);
		public static FontGroup Tahoma14 = new FontGroup(FontFamily.GenericSansSerif, 14.0f);

		public static void DisposeAllFonts() {
			// One exception stops the sequence, so every font group after the failing one is left
			// undisposed.
			try {
				Tahoma7.Dispose();
				Tahoma8.Dispose();
				Tahoma9.Dispose();
				Tahoma10.Dispose();
				Tahoma12.Dispose();
				Tahoma14.Dispose();
			} catch {
				// The failure only raises an assertion in debug builds and is otherwise swallowed.
				Debug.Assert(false, "unable to dispose fonts");
			}
		}

	}
}
