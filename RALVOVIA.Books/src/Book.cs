/*
 * Lays out a book as one tall strip of content cut into pages of fixed height, and shows one page
 * at a time by shifting coordinates by page number × page height − page top. Build stores the
 * geometry, creates a new BookRegion, disposes the old fragments and runs the subclass's Build,
 * then pulls the page number back into range. Draw, Click and Invalidate all apply that same
 * offset to move between book and screen coordinates. Selection and up/down navigation walk the
 * fragment tree in order, and selecting a fragment on another page switches to that page. The
 * WorkingLine members hold per-line state that words share while the layout runs.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace RALVOVIA.Books
{
    /// <summary>
    /// Root fragment: owns the page geometry, the selection and the layout, and
    /// maps book coordinates to the current screen page.
    /// </summary>
    public abstract class Book : MultiFragment
    {
        /// <summary>
        /// Setting PageNumber to this value skips the repaint that every other value triggers.
        /// </summary>
        public const int LAST_PAGE_NO = 99999999;
        public delegate void OnSelectedFragmentChangedDelegate(Fragment newFrag);
        /// <summary>
        /// Receives rectangles in screen coordinates: either the whole book rectangle or a region
        /// already shifted by the current page's offset.
        /// </summary>
        public delegate void InvalidateHandler(Rectangle r);

        /// <summary>
        /// Recreated on every Build, with its overflow handler attached; fragments ask it for their
        /// rectangles while they lay themselves out.
        /// </summary>
        private BookRegion mRegion;
        /// <summary>
        /// Kept from the last Build call so fragments can measure text during layout; this class
        /// neither creates nor disposes it.
        /// </summary>
        private Graphics mGraphicsForMeasurements;
        /// <summary>
        /// Zero-based index of the page on screen.
        /// </summary>
        private int mPageNumber;
        private Fragment mSelectedFragment;
        /// <summary>
        /// Building reports true while this is non-null; Build aborts and joins it before starting
        /// a new layout.
        /// </summary>
        private Thread mBuildThread;
        /// <summary>
        /// mBookRect is the screen area of the whole book; mPageRect, from GetPageRect, is one
        /// page's content area, and its Height is the stride used in every page calculation.
        /// </summary>
        private Rectangle mBookRect;
        private Rectangle mPageRect;

        public event OnSelectedFragmentChangedDelegate OnSelectedFragmentChanged;
        public event InvalidateHandler OnInvalidate;

        /// <summary>
        /// Words of the line being laid out: each Word appends itself here and compares its top
        /// with the last entry to notice that a new line has begun.
        /// </summary>
        private List<Word> mWorkingLineWords = new List<Word>();
        private ParagraphAlignment mWorkingLineAlignment;
        private float mWorkingLineWidth;
        private ImageAlignment mImageAlignment;

        /// <summary>
        /// Runs after the geometry and region have been reset; fragments created with a container
        /// register themselves through the Fragment constructor.
        /// </summary>
        protected abstract void Build();
        /// <summary>
        /// Derives the page content area from the whole book rectangle; the Height of the result
        /// becomes the page stride.
        /// </summary>
        protected abstract Rectangle GetPageRect(Rectangle bookRect);

        public Book()
            : base(null)
        {
        }

        /// <summary>
        /// Aborts any running layout before the base class disposes the fragments.
        /// </summary>
        public override void Dispose()
        {
            if (Building)
                mBuildThread.Abort();
            base.Dispose();
        }

        public bool Building { get { return mBuildThread != null; } }
        public int PageQuantity { get { return mRegion.PageQuantity; } }
        public int PageNumber
        {
            get { return mPageNumber; }
            set
            {
                // Clearing the selection first repaints the old selected fragment and raises
                // OnSelectedFragmentChanged with null.
                SelectedFragment = null;
                mPageNumber = value;
                if (mPageNumber != LAST_PAGE_NO)
                    Invalidate();
            }
        }
        public Fragment SelectedFragment
        {
            get { return mSelectedFragment; }
            set 
            {
                // Repaints the previous fragment so its selection outline is erased.
                if( mSelectedFragment != null )
                    mSelectedFragment.Invalidate(); // old fragment was deselected

                mSelectedFragment = value;

                if (mSelectedFragment != null)
                {
                    // The page of a fragment is its top divided by the page height, e.g. top 1250
                    // with height 600 is page 2; if that differs from the current page, the book
                    // jumps there and repaints completely, otherwise only the fragment is
                    // repainted.
                    int destPage = mSelectedFragment.Rectangle.Top / mPageRect.Height;
                    if (destPage == mPageNumber)
                        mSelectedFragment.Invalidate();
                    else
                    {
                        mPageNumber = destPage;
                        Invalidate();
                    }
                }
                // Raised on every assignment, including null and re-selecting the same fragment.
                if (OnSelectedFragmentChanged != null)
                    OnSelectedFragmentChanged(mSelectedFragment);
            }
        }
        public Graphics GraphicsForMeasurements { get { return mGraphicsForMeasurements; } }
        public BookRegion Region { get { return mRegion; } }

        /// <summary>
        /// Both rectangle setters ignore the value, so when children union their bounds into this
        /// container, the book rectangle stays as Build set it.
        /// </summary>
        public override RectangleF RectangleF
        {
            get
            {
                return new RectangleF(mBookRect.X, mBookRect.Y, mBookRect.Width, mBookRect.Height);
            }
            set { }
        }

        public override Rectangle Rectangle
        {
            get { return mBookRect; }
            set { }
        }

        public Rectangle PageRectangle { get { return mPageRect; } }

        private Rectangle CurrentPageRect
        {
            // The current page in book coordinates: x from the page rect, y at page number × page
            // height, full book width, e.g. page 3 with height 600 starts at y 1800.
            get { return new Rectangle(mPageRect.Left, mPageNumber * mPageRect.Height, mBookRect.Width, mPageRect.Height); }
        }
                                                                                                      
        public override void DoClickAction()
        {
            if (mSelectedFragment != null)
                mSelectedFragment.DoClickAction();
        }

        /// <summary>
        /// Moves the selection to the next selectable fragment in depth-first order. With no
        /// selection, it picks the first selectable fragment touching the current page; otherwise
        /// it picks the first selectable one after the current selection. Returning false stops the
        /// scan as soon as a fragment is selected, and if none follows, the selection is unchanged.
        /// </summary>
        public virtual void GotoDown()
        {
            Rectangle pageRect = CurrentPageRect;
            bool currentFocusWasScanned = false;
            ScanSubfragments(delegate(Fragment f)
                {
                    if (!f.Selectable) return true;
                    if (mSelectedFragment == null)
                    {
                        if (f.Rectangle.IntersectsWith(pageRect))
                        {
                            f.Select();
                            return false;
                        }
                    }
                    else if (f == mSelectedFragment)
                        currentFocusWasScanned = true;
                    else if (currentFocusWasScanned)
                    {
                        f.Select();
                        return false;
                    }
                    return true;
                });
        }

        /// <summary>
        /// Moves the selection to the previous selectable fragment in scan order. With a selection,
        /// it picks the selectable fragment seen just before it. With none, it picks the last
        /// selectable fragment that touches the current page, found either when the scan first
        /// leaves the page or, if the page's fragments run to the end, after the scan.
        /// </summary>
        public virtual void GotoUp()
        {
            Rectangle pageRect = CurrentPageRect;
            Fragment lastSelectable = null;
            bool wentInside = false;
            bool didntSelectNewFrag = ScanSubfragments(delegate(Fragment f)
                {
                    if (!f.Selectable) return true;
                    if (mSelectedFragment == null)
                    {
                        if (f.Rectangle.IntersectsWith(pageRect))
                            wentInside = true;
                        else if (wentInside && lastSelectable != null)
                        {
                            lastSelectable.Select();
                            return false;
                        }
                    }
                    else if (lastSelectable != null && f == mSelectedFragment && lastSelectable != null)
                    {
                        lastSelectable.Select();
                        return false;
                    }
                    lastSelectable = f;
                    return true;
                });
            // The scan ran to the end without selecting; if the current page's selectable
            // fragments reached the last one, that last one is chosen.
            if (didntSelectNewFrag)
            {
                if (wentInside && lastSelectable != null)
                    lastSelectable.Select();
            }
        }

        /// <summary>
        /// Repaints the whole book area in screen coordinates.
        /// </summary>
        public override void Invalidate()
        {
            // Resets the wait cursor that the layout may have set.
            Cursor.Current = null;
            if (OnInvalidate != null)
                OnInvalidate(mBookRect);
        }

        /// <summary>
        /// Lets MultiFragment.Click report a click that hit no child, without changing
        /// SelectedFragment.
        /// </summary>
        internal void RaiseSelectedFragmentChanged(Fragment frag)
        {
            if (OnSelectedFragmentChanged != null)
                OnSelectedFragmentChanged(frag);
        }

        /// <summary>
        /// Forwards a book-coordinate rectangle only if it touches the current page, shifted to
        /// screen coordinates; e.g. page 2, height 600, page top 40 gives offset 1160, so a
        /// rectangle at y 1300 is repainted at y 140.
        /// </summary>
        protected override void Invalidate(Rectangle r)
        {
            if (CurrentPageRect.IntersectsWith(r))
            {
                if (OnInvalidate != null)
                {
                    int offsetY = mPageNumber * mPageRect.Height - mPageRect.Top;
                    r.Offset(0, -offsetY);
                    Cursor.Current = null;
                    OnInvalidate(r);
                }
            }
        }

        /// <summary>
        /// Lays the book out again with the rectangle and graphics from the last Build; before any
        /// Build these are an empty rectangle and null.
        /// </summary>
        public virtual void Rebuild()
        {
            Build(mBookRect, mGraphicsForMeasurements);
        }

        // Lays the book out on the calling (UI) thread: under Mono, libgdiplus measures and draws text
        // through Pango, which is not thread-safe, so no text may be measured on another thread.
        public void Build(Rectangle bookRect, Graphics graphicsForMeasurements)
        {
            // Exceptions from the reset or the layout are swallowed, so the book keeps whatever
            // fragments were created up to that point.
            try
            {
                if (mBuildThread != null)
                {
                    mBuildThread.Abort();
                    mBuildThread.Join();
                    mBuildThread = null;
                }
                mBookRect = bookRect;
                mGraphicsForMeasurements = graphicsForMeasurements;
                mPageRect = GetPageRect(bookRect);
                mRegion = new BookRegion(mPageRect.Left, mPageRect.Width, mPageRect.Height);
                mRegion.OnOverflow += new BookRegion.OnOverflowDelegate(mRegion_OnOverflow);
                // Each old fragment is disposed separately, so a failure in one does not stop the
                // others or the rebuild.
                for (int i = 0; i < Fragments.Count; i++)
                {
                    Fragment f = Fragments[i];
                    try
                    {
                        f.Dispose();
                    }
                    catch
                    { 
                    }
                }
                Fragments.Clear();
                // The page goes back to 0 before layout; BuildThread clamps it into range
                // afterwards.
                mPageNumber = 0;
                BuildThread();
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Runs on the calling thread: the subclass's Build, then Trim to shrink every fragment
        /// list. Afterwards, a page past the end is pulled back to the last page, and a one-page
        /// book is set to page 0; both go through the PageNumber setter, so the selection is
        /// cleared and the book is repainted.
        /// </summary>
        private void BuildThread()
        {
            // Invalidate resets it.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                Build();
                Trim();
                // Cleared before the snap below, so a page set after it is snapped by the caller.
                mBuildThread = null;
                if (PageNumber > PageQuantity - 1 || PageQuantity == 1)
                    PageNumber = PageQuantity - 1;
            }
            catch (Exception)
            {
            }
            finally
            {
                mBuildThread = null; 
            }
        }

        /// <summary>
        /// Handles the region's overflow at newPageY by passing it to PageOverflow, whose result is
        /// returned to the region; the whole book is repainted when the page on screen is the
        /// second-to-last one.
        /// </summary>
        private float mRegion_OnOverflow(float newPageY)
        {
            float overflow = PageOverflow(newPageY);
            if (PageNumber == PageQuantity - 2)
                Invalidate();
            return overflow;
        }

        /// <summary>
        /// Draws the background, flagging page 0 as the first page. It then clips to the page area
        /// and shifts the clip into book coordinates so children can be culled by their own
        /// rectangles; e.g. page 1, height 600, top 40 gives offset 560, so a clip starting at y 40
        /// starts at y 600. Children get −offset to shift back when painting.
        /// </summary>
        public virtual void Draw(Graphics g, Rectangle clipRect)
        {
            DrawBackground(g, clipRect, mPageNumber < 1);
            int verticalOffset = mPageNumber * mPageRect.Height - mPageRect.Top;
            clipRect.Intersect(mPageRect);
            clipRect.Offset(0, verticalOffset);
            base.Draw(g, clipRect, -verticalOffset);
        }

        /// <summary>
        /// Converts screen y to book coordinates with the same offset as Draw before hit-testing
        /// the children; x is unchanged.
        /// </summary>
        public override void Click(int x, int y)
        {
            int verticalOffset = mPageNumber * mPageRect.Height - mPageRect.Top;
            base.Click(x, verticalOffset + y);
        }

        protected virtual void DrawBackground(Graphics g, Rectangle clipRect, bool isFirstPage)
        {
        }

        /// <summary>
        /// Shared state for the line under construction; Word resets WorkingLineWidth to the
        /// region's text width whenever a word starts a new line.
        /// </summary>
        internal List<Word> WorkingLineWords { get { return mWorkingLineWords; } }

        internal ParagraphAlignment WorkingLineAlignment
        {
            get { return mWorkingLineAlignment; }
            set { mWorkingLineAlignment = value; }
        }

        internal float WorkingLineWidth
        {
            get { return mWorkingLineWidth; }
            set { mWorkingLineWidth = value; }
        }

        public ImageAlignment ImageAlignment
        {
            get { return mImageAlignment; }
            set { mImageAlignment = value; }
        }
    }
}
