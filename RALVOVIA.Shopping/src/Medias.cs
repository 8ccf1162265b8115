/*
 * Loads images embedded in the assembly as manifest resources under a fixed name prefix, and
 * caches them in static fields on first use. Category icons are gathered once into an ImageList,
 * and a category picks its image by position. The check and note icons are each wrapped once in an
 * A6Watermark, and every read returns that watermark's ColoredImage.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RALVOVIA.Shopping.Engine;
using System.Drawing;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Shopping
{
	internal class Medias
	{
		private const String root = "RALVOVIA.Shopping.Medias.";
		static ImageList categoryIcons;
		public static Bitmap CategoryIcon(Category category)
		{
			// Built on the first call only, and the order of these Add calls is the lookup order:
			// a category's integer value minus one picks the image.
			if (categoryIcons == null)
			{
				categoryIcons = new ImageList();
				categoryIcons.Images.Add(GetBitmap("car.png"));
				categoryIcons.Images.Add(GetBitmap("clothes.png"));
				categoryIcons.Images.Add(GetBitmap("electronics.png"));
				categoryIcons.Images.Add(GetBitmap("grocery.png"));
				categoryIcons.Images.Add(GetBitmap("hardware.png"));
				categoryIcons.Images.Add(GetBitmap("hobbies.png"));
				categoryIcons.Images.Add(GetBitmap("home.png"));
				categoryIcons.Images.Add(GetBitmap("pets.png"));
				categoryIcons.Images.Add(GetBitmap("toys.png"));
				categoryIcons.Images.Add(GetBitmap("other.png"));
			}
			// Category.None gives null; otherwise, for example, a category with value 1 reads
			// index 0, car.png, and one with value 10 reads other.png.
			if (category != Category.None)
				return categoryIcons.Images[(Int32)category - 1] as Bitmap;
			else
				return null;
		}
		static A6Watermark noteIcon;
		static A6Watermark checkIcon;
		public static Image CheckIcon
		{
			get
			{
				// The watermark is created from the bitmap only once and is reused by every later
				// read.
				if (checkIcon == null)
				{
					checkIcon = new A6Watermark(GetBitmap("check.bmp"));
				}
				return checkIcon.ColoredImage;
			}
		}
		public static Image NoteIcon
		{
			get
			{
				if (noteIcon == null)
				{
					noteIcon = new A6Watermark(GetBitmap("note.bmp"));
				}
				return noteIcon.ColoredImage;
			}
		}

		public static Bitmap GetBitmap(String resName)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			// The resource name is the root plus the file name, e.g.
			// "RALVOVIA.Shopping.Medias.car.png". An unknown name gives a null stream, and the
			// Bitmap constructor then throws.
			return new Bitmap(asm.GetManifestResourceStream(root + resName));
		}
	}
}
