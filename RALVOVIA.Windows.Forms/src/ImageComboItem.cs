using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	/// <summary>An entry of an ImageCombo: its text and an optional image.</summary>
	public class ImageComboItem
	{
		string text;
		Image image;

		public ImageComboItem(string text, Image image)
		{
			this.text = text;
			this.image = image;
		}

		public string Text { get { return text; } }
		public Image Image { get { return image; } }
	}
}
