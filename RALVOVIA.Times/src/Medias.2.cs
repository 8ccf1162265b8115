/*
 * Loads bitmaps and icons embedded in this assembly, found by prefixing the resource name with a
 * shared namespace root. One subtitle background is built once and cached.
 */
using System;
using System.Drawing;
using System.Reflection;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Summary description for Medias.
	/// </summary>
	internal class Medias
	{
		/// <summary>
		/// The trailing dot lets callers pass bare file names, e.g. "dialogSubtitle.bmp".
		/// </summary>
		private const String root = "RALVOVIA.Times.Medias.";

		private static A6Watermark mDialogSubtitleBackground;


		public static System.Drawing.Image DialogSubtitleBackground
		{
			get 
			{
				// Lazy creation: the first get loads the bitmap and wraps it; later gets reuse the
				// cached wrapper.
				if (mDialogSubtitleBackground == null)
				{
					mDialogSubtitleBackground = new
						A6Watermark((System.Drawing.Image)Medias.GetBitmap("dialogSubtitle.bmp"));
				}

				return (System.Drawing.Image)mDialogSubtitleBackground.ColoredImage;
			}
		}


		public static System.Drawing.Bitmap GetBitmap(String resName)
		{
			Assembly assem = Assembly.GetExecutingAssembly();
			Bitmap bmp = new Bitmap(assem.GetManifestResourceStream(root + resName));
			return bmp;
		}

		public static System.Drawing.Icon GetIcon(String resName)
		{
			Assembly assem = Assembly.GetExecutingAssembly();
			// Callers omit the extension; ".ico" is appended here.
			System.Drawing.Icon bmp = new System.Drawing.Icon(assem.GetManifestResourceStream(root + 
				resName + ".ico"));
			return bmp;			
		}
	}
}
