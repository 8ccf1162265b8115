/*
 * Builds the entries of a feed-search result list. Each entry is a title with a checkbox drawn at
 * its left, followed by an optional description. The checkbox fragment lays out its title as
 * indented Html, then widens its own rectangle to the full page so that the checkbox strip belongs
 * to it for drawing and clicks. DoClickAction toggles the state and raises CheckChanged. The
 * enclosing search fragment exposes that state and the result it was built from.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
    /// <summary>
    /// Title row with a checkbox square at its top-left corner; the title text starts mIndent
    /// pixels to the right of the row's left edge.
    /// </summary>
    internal class CheckboxTitleFragment : MultiFragment
    {
        /// <summary>
        /// Side of the checkbox square: 14 pixels up to 144 dpi, 28 above.
        /// </summary>
        int mCheckboxSize;
        /// <summary>
        /// Scales with page width using integer math: a page width of 226 gives 16, and 452 gives
        /// 32.
        /// </summary>
        int mIndent;
        bool mChecked;

        public delegate void CheckChangedEventDelegate(CheckboxTitleFragment sender);
        public event CheckChangedEventDelegate CheckChanged;

        public CheckboxTitleFragment(MultiFragment container, string title, FontGroup fontGroup, bool isChecked)
            : base(container)
        {
            this.mChecked = isChecked;

            Book book = base.Book;
            this.mCheckboxSize = book.GraphicsForMeasurements.DpiY <= 144 ? 14 : 28;
            this.mIndent = (book.Region.PageWidth) * 16 / 226;

            BookRegion region = book.Region;
            float previousIndent = region.LeftIndent;
            // LeftIndent is shared layout state of the book's region, so it is raised only while
            // the title Html is built and restored right after; otherwise later fragments would be
            // indented too.
            region.LeftIndent = this.mIndent;

            new Html(this, title, fontGroup, true, ParagraphAlignment.Left);
            region.LeftIndent = previousIndent;

            // After layout the rectangle covers only the indented text; stretching it to the page
            // width takes in the checkbox area.
            Rectangle titleRect = this.Rectangle;
            titleRect.X = book.PageRectangle.X;
            titleRect.Width = book.PageRectangle.Width;
            this.Rectangle = titleRect;
        }

        public bool Checked
        {
            get
            {
                return mChecked;
            }

            set
            {
                // Always invalidates and raises CheckChanged, even when the value does not change.
                mChecked = value;
                this.Invalidate();

                if(CheckChanged != null)
                    CheckChanged(this);
            }
        }

        public override void Draw(Graphics g, Rectangle clipRect,
                                  int verticalOffset)
        {
            #region Checkbox top right
            
            // The checkbox shifts with verticalOffset, like the title drawn by base.Draw.
            Rectangle r = this.Rectangle;
                r.Offset(0, verticalOffset);
                r.Width = this.mCheckboxSize;
                r.Height = this.mCheckboxSize;

            Utils.DrawCheckBox(g, r,
                        this.mChecked ? CheckState.Checked : CheckState.Unchecked);

            #endregion

            #region Title

            base.Draw(g, clipRect, verticalOffset);

            #endregion
        }

        /// <summary>
        /// Not splittable, so the checkbox and its title stay on one page.
        /// </summary>
        public override bool Splittable
        {
            get
            {
                return false;
            }
        }

        public override bool Selectable
        {
            get
            {
                return true;
            }
        }

        public override void DoClickAction()
        {
            this.Checked = !this.Checked;
        }

        /// <summary>
        /// Clicks right of the indent only select the row; clicks in the checkbox strip go to the
        /// base handling.
        /// </summary>
        public override void  Click(int x, int y)
        {
            if (x > this.Rectangle.Left + this.mIndent)
            {
                this.Select();
                return;
            }
            
 	        base.Click(x, y);
        }
    }

    public class ChannelSearchFragment : MultiFragment
    {
        CheckboxTitleFragment mTitle;
        ChannelSearchResult mCsr;

        public ChannelSearchFragment(MultiFragment container, ChannelSearchResult csr)
            : base(container)
        {
            this.mCsr = csr;

            Book book = base.Book;

            // Every result starts unchecked; Checked below reads this title's state.
            this.mTitle = new CheckboxTitleFragment(this,
                csr.Name, Fonts.NewsTitleFontGroup, false);
            Html description = new Html(this, csr.Description, Fonts.NewsFontGroup,
                                   false, ParagraphAlignment.Right);
            // A description that laid out to an empty rectangle is removed from the children.
            if (description.Rectangle.IsEmpty == true)
                this.Fragments.Remove(description);

            // Gap after each result is about 2/206 of the page height.
            float height = (book.Region.PageHeight * 2) / (206);
            book.Region.AddVerticalSpace(height);
        }

        public ChannelSearchResult ChannelSearchResult
        {
            get { return mCsr; }
        }

        public bool Checked
        {
            get { return mTitle.Checked; }
        }
    }
}
