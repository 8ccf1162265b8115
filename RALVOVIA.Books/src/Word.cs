/*
 * Places one word when it is constructed: first an optional space, then its own measured rectangle
 * from the book's region. When that rectangle lands on a new line, the book is passed to
 * Html.PlaceWordsOnLine before the word joins the working line, and the line width is reset. Draw
 * paints the text in its colour at its rectangle.
 */
using System.Drawing;

namespace RALVOVIA.Books
{
    public class Word : Fragment
    {
        private string mText;
        private Font mFont;
        private WordTrait mTrait;
        private Color mColor = Color.Black;

        public Word(MultiFragment container, Book book, string text, Font font, WordTrait trait, Color color)
            : base(container)
        {
            mText = text;
            mFont = font;
            mTrait = trait;
            mColor = color;
            // The space is reserved only for a word with the first trait that follows another word
            // on the working line, and only if it still fits in the remaining width, so no space
            // is left dangling at a line's end.
            if (trait == WordTrait.first && book.WorkingLineWords.Count > 0)
            {
                SizeF spaceSize = book.GraphicsForMeasurements.MeasureString(" ", font);
                if (book.Region.RemainingTextWidth > spaceSize.Width)
                    book.Region.GetTextRectangle(spaceSize.Width, spaceSize.Height);
            }
            SizeF size = book.GraphicsForMeasurements.MeasureString(mText, mFont);
            RectangleF = book.Region.GetTextRectangle(size.Width, size.Height);
            if (book.WorkingLineWords.Count > 0)
            {
                Fragment prevWord = book.WorkingLineWords[book.WorkingLineWords.Count - 1];
                // A different top means the region wrapped this word onto a new line; the previous
                // line is handled before this word is added to the list.
                if (RectangleF.Top != prevWord.RectangleF.Top)
                {
                    Html.PlaceWordsOnLine(book);
                    book.WorkingLineWidth = book.Region.TextWidth;
                }
            }
            book.WorkingLineWords.Add(this);
        }

        public WordTrait Trait { get { return mTrait; } }

        public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
        {
            base.Draw(g, clipRect, verticalOffset);
            float y = RectangleF.Y + verticalOffset;
            using( SolidBrush brush = new SolidBrush(mColor) )
                g.DrawString(mText, mFont, brush, RectangleF.X, y);
        }

        /// <summary>
        /// On overflow, hands the book to Html.PlaceWordsOnLine and reports no movement.
        /// </summary>
        public override float PageOverflow(float newPageY)
        {
            Html.PlaceWordsOnLine(Book);
            return 0;
        }

        public override string ToString()
        {
            return mText;
        }
    }
}
