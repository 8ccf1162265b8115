/*
 * These tests build HTML books, lay them out and check where the words land. LaidOut lays out a
 * book on a throwaway 1×1 bitmap's Graphics and collects every Word in scan order, so tests can
 * compare word rectangles: glue between words, right alignment, paragraph gaps and justification.
 * One test puts a book in a shown BookControl and turns its pages through the navigator's
 * delegates. Tests in the WinForms collection run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RALVOVIA.Books;
using Xunit;

namespace RALVOVIA.Tests.Books
{
    [Collection("WinForms")]
    public class BookTests
    {
        /// <summary>
        /// Every book in these tests shares this font, so word widths depend only on the text and
        /// the page width.
        /// </summary>
        static readonly FontGroup font = new FontGroup(FontFamily.GenericSansSerif, 8);

        /// <summary>A book as the programs write one: Build lays out Html on the whole page.</summary>
        class HtmlBook : Book
        {
            string html;
            ParagraphAlignment alignment;
            public HtmlBook(string html, ParagraphAlignment alignment) { this.html = html; this.alignment = alignment; }
            /// <summary>
            /// The page is the book's whole rectangle, so the left offset that LaidOut passes in
            /// moves every word by that much. The second case of RightParagraphEndsAtTheRightEdge
            /// relies on this.
            /// </summary>
            protected override Rectangle GetPageRect(Rectangle bookRect) { return bookRect; }
            protected override void Build() { new Html(this, html, font, false, alignment); }
        }

        /// <summary>
        /// The rectangle is 400 high, so the short texts in these tests fit on one page. The
        /// callback returns true to keep scanning, which collects every Word.
        /// </summary>
        static List<Word> LaidOut(string html, ParagraphAlignment alignment, int width, int left = 0)
        {
            Book book = new HtmlBook(html, alignment);
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                book.Build(new Rectangle(left, 0, width, 400), g);
            }
            List<Word> words = new List<Word>();
            book.ScanSubfragments(f => { if (f is Word) words.Add((Word)f); return true; });
            return words;
        }

        [Fact]
        public void HtmlInABookControlBreaksIntoPagesThatTheNavigatorTurns()
        {
            string para = "<p>Some <b>bold</b> words and a <a href=\"http://127.0.0.1/x\">link here</a> in a paragraph long enough to wrap on a small screen.</p>";
            using (Form form = new Form { ClientSize = new Size(240, 200) })
            {
                BookControl control = new BookControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                control.IconbarVisible = true;
                control.Book = new HtmlBook(string.Concat(Enumerable.Repeat(para, 12)), ParagraphAlignment.Justified);
                Book book = control.Book;
                // Twelve copies of the paragraph in a 240×200 form are more than one page holds,
                // so the book has more than one page to turn.
                Assert.True(book.PageQuantity > 1);
                // ScanSubfragments returns false once the callback returns false. The callback
                // returns false at the first Hyperlink, so a false result means the page holds a
                // link.
                bool hasLink = !book.ScanSubfragments(f => !(f is Hyperlink));
                Assert.True(hasLink);

                BookNavigatorControl navigator = control.Controls.OfType<BookNavigatorControl>().Single();
                // Pages count from 0, and on page 0 the navigator offers no left turn. The
                // sequence goes right to 1, right to 2, left back to 1, then left to 0.
                Assert.Null(navigator.DelegateLeft);
                navigator.DelegateRight();
                Assert.Equal(1, book.PageNumber);
                navigator.DelegateRight();
                navigator.DelegateLeft();
                Assert.Equal(1, book.PageNumber);
                navigator.DelegateLeft();
                Assert.Equal(0, book.PageNumber);
            }
        }

        [Fact]
        public void WordsGlueOrSeparateByTheirTrait()
        {
            // There is no space between "ab" and "cd", so "cd" is a Join word that starts where
            // "ab" ends (compared to one decimal). The space before "ef" makes it a Normal word
            // with more than one unit of gap.
            List<Word> w = LaidOut("ab<b>cd</b> ef", ParagraphAlignment.Left, 200);
            Assert.Equal(new[] { "ab", "cd", "ef" }, w.Select(x => x.ToString()));
            Assert.Equal(WordTrait.Join, w[1].Trait);
            Assert.Equal(w[0].RectangleF.Right, w[1].RectangleF.Left, 1);
            Assert.Equal(WordTrait.Normal, w[2].Trait);
            Assert.True(w[2].RectangleF.Left > w[1].RectangleF.Right + 1);
        }

        [Fact]
        public void RightParagraphEndsAtTheRightEdge()
        {
            // Right alignment pushes each line to x = 200: "two" ends the first paragraph's line
            // and "three" ends the second's. "one" then starts beyond x = 100.
            List<Word> w = LaidOut("<p>one two</p><p>three</p>", ParagraphAlignment.Right, 200);
            Assert.Equal(200f, w[1].RectangleF.Right, 0);
            Assert.Equal(200f, w[2].RectangleF.Right, 0);
            Assert.True(w[0].RectangleF.Left > 100);
            // A page that starts right of the book's left edge ends its first line at its own right edge.
            w = LaidOut("<p>one two</p>", ParagraphAlignment.Right, 200, 20);
            // A page starting at x = 20 with width 200 has its right edge at 20 + 200 = 220.
            Assert.Equal(220f, w[1].RectangleF.Right, 0);
        }

        [Fact]
        public void EveryParagraphButTheFirstGetsTheSameGap()
        {
            // The first paragraph starts at y = 0 with no gap above it. The step from "one" to
            // "two" equals the step from "two" to "three".
            List<Word> w = LaidOut("<p>one</p><p>two</p><p>three</p>", ParagraphAlignment.Left, 200);
            Assert.Equal(w[2].RectangleF.Top - w[1].RectangleF.Top, w[1].RectangleF.Top - w[0].RectangleF.Top, 1);
            Assert.Equal(0f, w[0].RectangleF.Top, 0);
        }

        [Fact]
        public void JustifiedLinesFillTheWidthButTheLastStaysLeft()
        {
            List<Word> w = LaidOut("alpha beta gamma delta epsilon zeta eta theta iota kappa lambda mu", ParagraphAlignment.Justify, 150);
            float firstTop = w[0].RectangleF.Top;
            Word endOfFirstLine = w.Last(x => x.RectangleF.Top == firstTop);
            Word last = w[w.Count - 1];
            Assert.NotEqual(firstTop, last.RectangleF.Top);
            // The first line is stretched to the full 150 width. The last line is not stretched,
            // so it ends short of 140.
            Assert.Equal(150f, endOfFirstLine.RectangleF.Right, 0);
            Assert.True(last.RectangleF.Right < 140);
        }
    }
}
