/*
 * Supplies the application's images, loading each one on first use from resources embedded in this
 * assembly and keeping it in a static field so the resource is read once. Most of them are wrapped
 * in A6Watermark and returned as its ColoredImage. BigNew comes from Resources, and SmallNew is
 * returned as the plain bitmap.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// contains all images and media
	/// </summary>
	class Medias
	{
		const string root = "RALVOVIA.Times.Medias.";

		static A6Watermark  genericSectionHeader;
		static A6Watermark  recycleIcon;
		static A6Watermark  checkIcon;
		static A6Watermark  noteIcon;
		static A6Watermark mDialogSubtitleBackground;
		
		static Bitmap mBigNew;
		static Bitmap mSmallNew;

		public static Image GenericSectionHeader
		{
			get
			{
				if (genericSectionHeader == null)
					genericSectionHeader = new A6Watermark(GetBitmap("genericSectionHeader.png"));

				return genericSectionHeader.ColoredImage;
			}
		}

		public static Image RecycleIcon
		{
			get
			{
				if (recycleIcon == null)
					recycleIcon = new A6Watermark(GetBitmap("recycle.png"));

				return recycleIcon.ColoredImage;
			}
		}

		public static Image CheckIcon
		{
			get
			{
				if (checkIcon == null)
					checkIcon = new A6Watermark(GetBitmap("check.bmp"));

				return  checkIcon.ColoredImage;
			}
		}

		public static Image NoteIcon
		{
			get
			{
				if (noteIcon == null)
					noteIcon = new A6Watermark(GetBitmap("note.bmp"));

				return noteIcon.ColoredImage;
			}
		}

		public static Image DialogSubtitleBackground
		{
			get
			{
				if (mDialogSubtitleBackground == null)
					mDialogSubtitleBackground = new A6Watermark(GetBitmap("dialogSubtitle.bmp"));

				return mDialogSubtitleBackground.ColoredImage;
			}
		}

		public static Image BigNew
		{
			get
			{
				if (mBigNew == null)
				{
					mBigNew = Resources.ImageNewNews;
				}

				return mBigNew;
			}
		}

		public static Image SmallNew
		{
			get
			{
				if (mSmallNew == null)
					mSmallNew = GetBitmap("newSmall.bmp");

				return mSmallNew;
			}
		}

		//----------------------
		// statics
		//

		public static Bitmap GetBitmap(string resName)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			// A resource name is the root prefix plus the file name, so "check.bmp" becomes
			// "RALVOVIA.Times.Medias.check.bmp". GetManifestResourceStream returns null for a name
			// that is not embedded.
			return new Bitmap(asm.GetManifestResourceStream(root + resName));
		}

		public static Icon GetIcon(string resName)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			// Unlike GetBitmap, this method appends the ".ico" extension, so callers pass the bare
			// name.
			return new Icon(asm.GetManifestResourceStream(root + resName + ".ico"));
		}
	}
}
