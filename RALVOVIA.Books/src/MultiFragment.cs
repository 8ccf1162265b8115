/*
 * A container fragment that keeps an ordered list of children, filled by the Fragment constructor,
 * and passes drawing, clicks, disposal, trimming, movement and page overflow down to them.
 * ScanSubfragments walks the tree depth-first and stops as soon as its callback returns false,
 * which Book's navigation depends on. Drawing expects children ordered top to bottom so that it
 * can stop early.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RALVOVIA.Books
{
    public abstract class MultiFragment : Fragment
    {
        /// <summary>
        /// Return true to continue the scan, false to stop it at once.
        /// </summary>
        public delegate bool ScanAllFragmentDelegate(Fragment f);

        private List<Fragment> mFragments = new List<Fragment>();

        public MultiFragment(MultiFragment container )
            : base(container)
        {
        }

        public override void Dispose()
        {
            for (int i = 0; i < mFragments.Count; i++)
                mFragments[i].Dispose();
            base.Dispose();
        }

        public override void Trim()
        {
            mFragments.TrimExcess();
            for (int i = 0; i < mFragments.Count; i++)
                mFragments[i].Trim();
        }

        internal void AddFragment(Fragment f)
        { 
             mFragments.Add(f);
        }

        /// <summary>
        /// The container's own click runs first, so a selectable container such as Hyperlink
        /// selects itself and acts before its children are tested. Only the first child containing
        /// the point is clicked; if none does, the Book reports a change to null without altering
        /// SelectedFragment.
        /// </summary>
        public override void Click(int x, int y)
        {
            bool noSubfragmentsSelected = true;
            base.Click(x, y);
            for (int i = 0; i < mFragments.Count; i++)
            {
                Fragment f = mFragments[i];
                if (f.Rectangle.Contains(x, y))
                {
                    f.Click(x, y);
                    noSubfragmentsSelected = false;
                    break;
                }
            }
            if( noSubfragmentsSelected )
                this.Book.RaiseSelectedFragmentChanged(null);
        }

        public List<Fragment> Fragments { get { return mFragments; } }

        /// <summary>
        /// Pre-order: each container is passed to the callback before its children; returns false
        /// if the callback stopped the scan.
        /// </summary>
        public bool ScanSubfragments( ScanAllFragmentDelegate del )
        {
            for (int i = 0; i < mFragments.Count; i++)
            {
                Fragment f = mFragments[i];
                if (!del(f))
                    return false;
                if (f is MultiFragment && !((MultiFragment)f).ScanSubfragments(del))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Skips children outside the clip and stops at the first one that both misses the clip and
        /// starts below it.
        /// </summary>
        public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
        {
            base.Draw(g, clipRect, verticalOffset);
            for (int i = 0; i < mFragments.Count; i++)
            {
                Fragment f = mFragments[i];
                Rectangle rect = f.Rectangle;
                if (rect.IntersectsWith(clipRect))
                    f.Draw(g, clipRect, verticalOffset);
                else if (f.Rectangle.Top > clipRect.Bottom)
                    break;
            }
        }
        /// <summary>
        /// A splittable container hands the overflow to its last child. An unsplittable one moves
        /// itself and all its children so its top lands on newPageY, e.g. top 580 and newPageY 600
        /// moves everything by 20; a top of exactly 0 moves nothing.
        /// </summary>
        public override float PageOverflow(float newPageY)
        {
            if (Splittable)
            {
                Fragment f = Fragments[Fragments.Count - 1];
                return f.PageOverflow(newPageY);
            }
            else
            {
                float top = RectangleF.Top;
                float overflow = top == 0 ? 0 : newPageY - top;
                Move(overflow);
                return overflow;
            }
        }

        public override string ToString()
        {
            string s = "";
            for (int i = 0; i < mFragments.Count; i++)
            {
                Fragment f = mFragments[i];
                s += f.ToString() + " ";
            }
            return s;
        }

        /// <summary>
        /// Moves this container's stored top and every child's by the same delta, recursively.
        /// </summary>
        internal override void Move(float delta)
        {
            base.Move(delta);
            for (int i = 0; i < mFragments.Count; i++)
            {
                Fragment f = mFragments[i];
                f.Move(delta);
            }
        }
    }
}
