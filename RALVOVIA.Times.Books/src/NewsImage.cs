/*
 * An image fragment that keeps the address it was loaded from; because it is selectable, a click
 * opens that address in the image viewer dialog, owned by the newspaper control's top-level form.
 */
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
	public class NewsImage : ImageFragment
	{
		private string mImageUrl;

		public NewsImage(MultiFragment container, Image image, ImageAlignment alignment, string imageUrl)
			: base(container, image, alignment)
		{
			mImageUrl = imageUrl;
		}

		public override bool Selectable
		{
			get	{ return true; }
		}


		public override void DoClickAction()
		{
			ImageViewerDialog.ViewImage((Form)NewspaperControl.Singleton.TopLevelControl, mImageUrl);
		}
	}
}
