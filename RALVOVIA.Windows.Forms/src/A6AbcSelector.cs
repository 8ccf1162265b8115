/*
 * A strip split into nine equal cells, each labelled with a three-character group. Clicking a cell
 * steps the selection through that group's characters and raises SelectionChanged. OnPaint and
 * OnMouseDown both divide Width by GROUP_QTY, so the drawn cells and the hit areas line up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Windows.Forms {
    public class A6AbcSelector : A6Control {
        /// <summary>Gets the character currently selected: # or a lowercase letter from a to z.</summary>
        public string Selection { get { return selection.ToString(); } }
        public event EventHandler SelectionChanged;

        private const int GROUP_QTY = 9;
        static string[] groups = new string[] { "#ab", "cde", "fgh", "ijk", "lmn", "opq", "rst", "uvw", "xyz" };
        char selection = '#';

        public A6AbcSelector() { }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            using (System.Drawing.Pen p = new Pen(ForeColor)) {
                for (int group = 0; group < GROUP_QTY; group++) {
                    // Each left edge is computed as Width*group/9, so integer rounding does not
                    // build up across cells, while every cell is Width/9 pixels wide, rounded
                    // down.
                    Rectangle r = new Rectangle(Width * group / GROUP_QTY, 0, Width / GROUP_QTY, Height);
                    Utils.DrawString(e.Graphics, groups[group], Font, ForeColor, r, Alignment.MiddleCenter, false);
                    if (group != GROUP_QTY - 1) e.Graphics.DrawLine(p, r.Right, 0, r.Right, Height);
                }
                // The rectangle runs from x=-1 to x=Width, so its sides fall outside the client
                // area and only the top and bottom edges show.
                e.Graphics.DrawRectangle(p, new Rectangle(-1, 0, Width + 1, Height - 1));
            }

        }
        protected override void OnMouseDown(MouseEventArgs e) {
            // The X position is mapped to a cell index, e.g. Width 180 and X 45 give 0.25*9 =
            // 2.25, which is group 2, "fgh"; a zero Width is replaced by 1 to avoid dividing by
            // zero.
            int group = (int)((float)e.X / (Width == 0 ? 1 : Width) * GROUP_QTY);
            string options = groups[group];
            // A selection outside the clicked group gives IndexOf -1, so the first character is
            // picked; the last character wraps around, e.g. 'b' in "#ab" moves to '#'.
            selection = options[(options.IndexOf(selection) + 1) % options.Length];
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
            base.OnMouseDown(e);
        }
    }
}
