/*
 * A selectable container for a link: clicking it passes its target to NetUtil.StartHyperlink, and
 * its selection outline is one polygon that follows its children line by line instead of a single
 * box around all of them.
 */
using System.Collections.Generic;
using System.Drawing;
using RALVOVIA.Net.Util;

namespace RALVOVIA.Books
{
    public class Hyperlink : MultiFragment
    {
        private string mLink;

        public Hyperlink(MultiFragment container, string link)
            : base(container)
        {
            mLink = link;
        }

        public override bool Selectable { get { return true; } }

        public override void DoClickAction()
        {
            NetUtil.StartHyperlink(mLink);
        }

        /// <summary>
        /// Merges the children into one rectangle per line, grouping them by equal tops, and
        /// extends each line's rectangle down to the next line's top. The polygon then runs down
        /// the right edges, 2 pixels out, and back up the left edges; e.g. lines (0,0,50,10) and
        /// (0,12,30,10) become (0,0,50,12) and (0,12,30,10), giving a stepped outline.
        /// </summary>
        protected override void DrawSelection(Graphics g, int verticalOffset)
        {
            if (Fragments.Count == 0) return;

            List<Rectangle> rects = new List<Rectangle>();
            for (int i = 0; i < Fragments.Count; i++)
            {
                Fragment f = Fragments[i];
                Rectangle r = f.Rectangle;

                if (rects.Count == 0)
                {
                    rects.Add(r);
                    continue;
                }

                // If this fragment is on the same line, add them togehter.
                if (rects[rects.Count - 1].Top == r.Top)
                {
                    rects[rects.Count - 1] = Rectangle.Union(rects[rects.Count - 1], r);
                    continue;
                }

                Rectangle prevRect = rects[rects.Count - 1];
                if (prevRect.Bottom != r.Top)
                {
                    // separeted
                    prevRect.Height = r.Top - prevRect.Top;
                    rects[rects.Count - 1] = prevRect;
                }

                // this fragment is on a different line, start a new rectangle
                rects.Add(r);
            }
            List<Point> points = new List<Point>();
            for (int i = 0; i < rects.Count; i++)
            {
                Rectangle r = rects[i];
                points.Add(new Point(r.Right + 2, r.Top + verticalOffset));
                points.Add(new Point(r.Right + 2, r.Bottom + verticalOffset));
            }
            for (int i = rects.Count - 1; i >= 0; i--)
            {
                Rectangle r = rects[i];
                points.Add(new Point(r.Left - 2, r.Bottom + verticalOffset));
                points.Add(new Point(r.Left - 2, r.Top + verticalOffset));
            }
            using (Pen p = new Pen(SystemColors.Highlight))
                g.DrawPolygon(p, points.ToArray());
        }
    }
}
