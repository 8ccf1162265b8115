using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	/// <summary>Fonts shared by the controls: grid text and headers, bold titles.</summary>
	public static class Fonts
	{
		public static readonly Font ListFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
		/// <summary>Header of the sort column.</summary>
		public static readonly Font ListFontUnd = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Underline);
		public static readonly Font NormalBold = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);
	}
}
