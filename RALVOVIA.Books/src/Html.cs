/*
 * Splits an HTML string into words, builds a word fragment for each one, and lines those words up
 * inside the book's current region. The constructor reads the parser's state for each word:
 * paragraph starts, link target, bold and italic, and whether a space comes before it. From that
 * state it picks the container, font and word trait. Before each line is closed, the constructor
 * sets the book's shared WorkingLineAlignment and WorkingLineWidth. PlaceWordsOnLine then uses
 * them to shift the rectangles of the words in the book's working line, and clears that line.
 */
using System.Drawing;
using RALVOVIA.Books;

namespace RALVOVIA.Books
{
	/// <summary>
	/// Summary description for HTML.
	/// </summary>
	public class Html : MultiFragment
	{
		public Html(MultiFragment container, string html, FontGroup fontGroup)
			: this(container, html, fontGroup, false, ParagraphAlignment.Justified)
		{
		}

		public Html(MultiFragment container, string html, FontGroup fontGroup, bool forceBold,
			ParagraphAlignment alignment)
			: this(container, html, fontGroup, forceBold, alignment, Color.Black)
		{
		}

		public Html(MultiFragment container, string html, FontGroup fontGroup, bool forceBold,
			ParagraphAlignment alignment, Color color)
			: base(container)
		{
			Book	b = this.Book;
			HtmlParser	parser = new HtmlParser(html);
			string	linkhref = "";
			MultiFragment	hyperlink = this;

			b.WorkingLineAlignment = alignment;
			b.Region.GetTextRectangle(0);
								   
			bool	flagfirst = true;
			
			foreach(string word in parser.Parse())
			{
				// A paragraph break closes the pending line; that last line keeps the alignment
				// but is never justified.
				if(parser.ParagraphStart)
				{
					b.WorkingLineAlignment = (alignment == ParagraphAlignment.Justified ? 
						ParagraphAlignment.Left : alignment);

					PlaceWordsOnLine(b);

					// Restores the requested alignment for the lines of the new paragraph.
					b.WorkingLineAlignment = alignment;
					b.Region.CarriageReturn();
				
					// The extra gap goes only between paragraphs, not above the first one.
					if(!flagfirst)
					{
						// Example: a regular font size of 12 at 96 dpi gives 12 * 0.75 * 96 / 96 =
						// 9 units of vertical space.
						float	pixelFontSize = 
							fontGroup.Regular.Size * 0.75f * b.GraphicsForMeasurements.DpiX / 96;
					
						b.Region.AddVerticalSpace(pixelFontSize);
					}
					flagfirst = false;
				}

				// A new container is chosen only when the link target changes, so consecutive
				// words of one link share one Hyperlink. Leaving a link returns to this fragment.
				if(linkhref != parser.LinkHref)
				{
					hyperlink = parser.InLink ? 
						(MultiFragment) new Hyperlink(this, parser.LinkHref) : this;

					linkhref = parser.LinkHref;
				}

				bool	spacebefore = parser.SpaceBeforeWord;

				// A word with no space before it is joined, so justification adds no space in
				// front of it.
				WordTrait wordTrait = spacebefore ? WordTrait.Normal : WordTrait.Join;

				// Mise en forme du nouveau mot selon son style
				Font	font = fontGroup.Font(
					forceBold || parser.Bold, parser.Italic);

				if(parser.InLink && parser.LinkHref.Length > 0)
				{
					if(!((hyperlink is RALVOVIA.Books.Hyperlink)))
					{
						hyperlink = new Hyperlink(this, parser.LinkHref);
					}

					new HyperlinkWord(hyperlink, b, word, font, wordTrait);
				}
				else
				{	
					new Word(hyperlink, b, word, font, wordTrait, color);
				}
		
				// Each word refreshes the line width that PlaceWordsOnLine uses to work out the
				// free space.
				b.WorkingLineWidth = b.Region.TextWidth;
			}

			// The last line keeps its alignment but is never justified.
			b.WorkingLineAlignment = (b.WorkingLineAlignment == ParagraphAlignment.Justified ? 
				ParagraphAlignment.Left : b.WorkingLineAlignment);
			
			PlaceWordsOnLine(b);
			b.Region.CarriageReturn();
		}

		// Methods

		internal static void PlaceWordsOnLine(Book book)
		{
			if(book.WorkingLineWords.Count == 0) return;

			Word	first = (Word) book.WorkingLineWords[0];
			Word	last = (Word) book.WorkingLineWords[book.WorkingLineWords.Count - 1];

			// w is the span from the first word's left edge to the last word's right edge; w2 is
			// the free space left on the line.
			float	w = last.RectangleF.Right - first.RectangleF.Left;
			float	w2 = book.WorkingLineWidth - w;
    
			switch(book.WorkingLineAlignment)
			{
				case ParagraphAlignment.Center:

					// Example: with a line width of 200 and words spanning 160, every word moves
					// right by 20.
					float	x = w2 / 2;
										
					foreach(Word wrd in book.WorkingLineWords)
					{
						RectangleF	r = wrd.RectangleF;

						r.X += x;
						wrd.RectangleF = r;
					}
						
					break;

				case ParagraphAlignment.Right:

					// The whole free space goes before the first word.
					foreach(Word wrd in book.WorkingLineWords)
					{
						RectangleF	r = wrd.RectangleF;

						r.X += w2;
						wrd.RectangleF = r;
					}

					break;

				case ParagraphAlignment.Justified:
					
					// Counts the gaps that can be widened: the Normal words after the first one.
					int	sep = 0;
							
					for(int i = 1; i < book.WorkingLineWords.Count; i++)
					{
						Word wrd = (Word) book.WorkingLineWords[i];
		
						if(wrd.Trait == WordTrait.Normal) sep++;
					}
							
					// With a single word or only joined words, the line stays where it is but is
					// still cleared.
					if(sep == 0) break;

					float	bonus = w2 / sep;
					float	totalBonus = 0;
					
					for(int i = 1; i < book.WorkingLineWords.Count; i++)
					{
						Word wrd = (Word) book.WorkingLineWords[i];
						
						RectangleF	r = wrd.RectangleF;
												
						// The offset builds up from gap to gap. Example: w2 = 30 with 3 gaps moves
						// the following words by 10, 20 and 30, and a joined word moves as far as
						// the word before it.
						if (wrd.Trait == WordTrait.Normal) totalBonus += bonus;

						r.X += totalBonus;
						wrd.RectangleF = r;
					}
					
					break;
			}
					
			// Left-aligned words keep their positions; only the list of words on the line is
			// emptied.
			book.WorkingLineWords.Clear();

		}
	}

	/// <summary>
	/// A Word created with a fixed blue color instead of a caller-chosen one.
	/// </summary>
	internal class HyperlinkWord : Word
	{
		public HyperlinkWord(MultiFragment container, Book book, string text, 
			Font font, WordTrait specialTrait) 
			:
			base(container, book, text, font, specialTrait, Color.Blue)
		{

		}
	}
}
