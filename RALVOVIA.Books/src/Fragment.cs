/*
 * Base for every laid-out piece of a book. Each fragment keeps a rectangle in book coordinates,
 * registers with its container when constructed, and widens the container's bounds whenever its
 * own rectangle is set. Selection, clicks and repaints travel up the container chain to the Book
 * at the root, which owns the selected fragment and maps book coordinates to the screen.
 * Subclasses supply PageOverflow and may override drawing, selection and movement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Books
{
    public abstract class Fragment : IDisposable
    {
        private MultiFragment mContainer;
        private RectangleF mRectangleF;
        private const int SEL_PADDING = 3;

        /// <summary>
        /// Registration happens in the base constructor, so a subclass constructor already has a
        /// working container chain, and Book, when it computes its own rectangle.
        /// </summary>
        public Fragment(MultiFragment container) 
        {
            mContainer = container;
            if (container != null)
                container.AddFragment(this);
        }

        public abstract float PageOverflow(float newPageY);

        public virtual void Trim()
        {
        }

        public virtual void Dispose()
        {
        }

        public MultiFragment Container { get { return mContainer; } }
        /// <summary>
        /// Walks up the container chain, starting with this fragment, and returns the first Book
        /// found, or null if the chain has none.
        /// </summary>
        public Book Book
        {
            get
            {
                for (Fragment f = this; f != null; f = f.Container)
                {
                    if (f is Book)
                        return (Book)f;
                }
                return null;
            }
        }
        public virtual Rectangle Rectangle
        {
            get { return Rectangle.Round(RectangleF); }
            set
            {
                RectangleF = new RectangleF(value.X, value.Y, value.Width, value.Height);
            }
        }
        public virtual RectangleF RectangleF
        {
            get { return mRectangleF; }
            // Bounds propagate upward: a container with zero width takes this rectangle outright,
            // otherwise it becomes the rounded union of both, e.g. children (10,20,30,12) then
            // (45,20,20,12) give a container of (10,20,55,12). The container's setter then passes
            // the result on to its own container.
            set
            {
                mRectangleF = value;
                if (mContainer != null)
                {
                    if (mContainer.RectangleF.Width == 0.0)
                        mContainer.RectangleF = value;
                    else
                        mContainer.Rectangle = Rectangle.Union(mContainer.Rectangle, Rectangle);
                }
            }
        }
        public int PageNumber
        {
            get
            {
                Rectangle rect = Rectangle;
                // The page index comes from the rounded top divided by the page height, e.g. top
                // 599 with height 600 is still page 0.
                return rect.Y / Book.PageRectangle.Height;
            }
        }

        public virtual bool Splittable { get { return true; } }

        public virtual bool Selectable { get { return false; } }
        public bool Selected { get { return this == Book.SelectedFragment; } }
        public virtual void Select()
        {
            Book.SelectedFragment = this;
        }

        /// <summary>
        /// Inflated by 4 on each side so the selection outline, drawn 2 pixels outside the
        /// rectangle, is repainted as well.
        /// </summary>
        public virtual void Invalidate()
        {
            Rectangle rect = Rectangle;
            rect.Inflate(4, 4);
            Invalidate(rect);
        }

        public virtual void Click(int x, int y)
        {
            if (Selectable)
            {
                Select();
                // Pumps pending messages after selecting so the selection repaint can appear
                // before DoClickAction runs.
                Application.DoEvents();
                DoClickAction();
            }
        }

        public virtual void DoClickAction()
        {
            if (Selectable)
                Select();
        }

        public virtual void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
        {
            if (Selected)
                DrawSelection(g, verticalOffset);
        }

        /// <summary>
        /// The outline sits 2 pixels outside the rectangle; width and height are reduced by one
        /// because DrawRectangle covers one pixel more than its rectangle in each direction.
        /// </summary>
        protected virtual void DrawSelection(Graphics g, int verticalOffset)
        {
            Rectangle rect = Rectangle;
            rect.Offset(0, verticalOffset);
            rect.Inflate(2, 2);
            rect.Width -= 1;
            rect.Height -= 1;
            using (Pen p = new Pen(SystemColors.Highlight))
                g.DrawRectangle(p, rect);
        }

        /// <summary>
        /// Shifts only this fragment's stored top; the container's bounds are not updated.
        /// </summary>
        internal virtual void Move(float delta)
        {
            mRectangleF.Y += delta;
        }

        /// <summary>
        /// Passes the rectangle up unchanged, in book coordinates; the Book converts it for the
        /// screen.
        /// </summary>
        protected virtual void Invalidate(Rectangle r)
        {
            if (Container != null)
                Container.Invalidate(r);
        }
    }
}
