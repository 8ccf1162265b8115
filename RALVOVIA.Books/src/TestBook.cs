/*
 * Builds a sample series of four books, numbered 0 to 3, filled with generated content. Build adds
 * a title only to book 0, then thirty blocks, each made of a floated blank image, a numbered
 * heading and two French paragraphs, the second with inline bold, italic, a link and a line break.
 * The navigation properties create new instances with neighbouring numbers.
 */
using RALVOVIA.Windows.Forms;
using System.Windows.Forms;
using System.Drawing;

namespace RALVOVIA.Books
{
	public class TestBook : SeriesBook
	{
		private int mBookNumber;
		private FontGroup headingFontGroup = new FontGroup(FontFamily.GenericSansSerif, 8), 
			textFontGroup = new FontGroup(FontFamily.GenericSansSerif, 7);

		public TestBook(int bookNumber)
		{
			mBookNumber = bookNumber;
		}

		protected override Rectangle GetPageRect(Rectangle bookRect)
		{
			// Insets the page 7 pixels on the left and right and 16 at the top, with no bottom
			// margin.
			return new Rectangle(bookRect.X + 7, bookRect.Y + 16, bookRect.Width - 14, bookRect.Height - 16);
		}

		protected override void Build()
		{
			if (mBookNumber == 0)
			{
				new Title(this, "Ixtemex Unveils a New RSS Reader", 50, textFontGroup);
			}
			Region.AddVerticalSpace(10);

			for (int i = 0; i < 30; i++)
			{
				Region.AddVerticalSpace(10);
				// Even iterations float the image right, odd ones left.
				new ImageFragment(this, new Bitmap(100, 60), (i % 2 == 0) ? ImageAlignment.Right : ImageAlignment.Left);
				// Headings are numbered bookNumber*100 + i, so book 2, block 5 reads 205.
				new Html(this, "Salut les copains du monde entier! " + (mBookNumber * 100 + i).ToString(), headingFontGroup, true, ParagraphAlignment.Left);
				new Html(this, "Des dizaines de milliers de manifestants ont défilé pour protester contre la guerre en Irak, trois ans après l'intervention de la coalition dirigée par les États-Unis, l'Italie et la Grande-Bretagne rassemblant le plus grand nombre de manifestants.", textFontGroup);
				new Html(this, "Pis c'est <b>comme ça</b> que ça finit. <br />Mais l'histoire dit pas ce qui est <i>arrivé <a href=\"abc\">ensuite</a></i>, pis bybye" + "      tout le monde à soère.", textFontGroup);
			}
		}

		public override Book FirstBook
		{
			get
			{
				return new TestBook(0);
			}
		}

		public override bool PreviousBookExists
		{
			get
			{
				return mBookNumber != 0;
			}
		}

		public override Book PreviousBook
		{
			get
			{
				return new TestBook(mBookNumber - 1);
			}
		}

		public override bool NextBookExists
		{
			get
			{
				// Books 0 to 3 exist, so book 3 has no next book.
				return mBookNumber < 3;
			}
		}
		public override Book NextBook
		{
			get
			{
				return new TestBook(mBookNumber + 1);
			}
		}
	}
}
