/*
 * Shows the rows of an IList through A6GridColumn objects, one page at a time instead of
 * scrolling. Origin is the first shown line, and Calibrate snaps it to a multiple of LinesPerPage,
 * clamps the selection and splits the scroll area's width among the visible columns. An
 * IBindingList source calls Calibrate on every ListChanged. Paint draws the pager images, the
 * headers and only the lines that meet the clip rectangle. Mouse clicks go to the sort state in
 * the header, to page stepping on the pager, or to row selection, the context menu and cell
 * editing. All geometry is scaled by Dpi/96.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using System.Drawing;
namespace RALVOVIA.Windows.Forms {
    /// <summary>
    /// A6Grid is a data grid that can be tied to a data source.
    /// </summary>
    public class A6Grid : A6Control {

        public delegate void HeaderClickedDelegate();
        public event HeaderClickedDelegate HeaderClicked;

        /// <summary>Gets/sets the datasource.</summary>
        public IList List {
            get { return list; }
            set {
                // The handler is detached from the old list before the swap, so the old list no
                // longer recalibrates this grid.
                if (list != null && list is IBindingList) ((IBindingList)list).ListChanged -= new ListChangedEventHandler(A6Grid_ListChanged);
                list = value;
                if (list != null && list is IBindingList) ((IBindingList)list).ListChanged += new ListChangedEventHandler(A6Grid_ListChanged);
                Calibrate();
            }
        }

        void A6Grid_ListChanged(object sender, ListChangedEventArgs e)
        {
            Calibrate();

        }

        /// <summary>Gets the list of columns.</summary>
        public IList Columns { get { return columns; } }
        /// <summary>Gets/sets the first line visible. Expressed in line number.</summary>
        public int Origin {
            get { return origin; }
            set {
                if (origin == value) return;
                origin = value;
                Calibrate();
            }
        }
        /// <summary>Gets/sets whether to select and draw a whole row at once.</summary>
        public bool SelectWholeLines {
            get { return selectWholeLines; }
            set { selectWholeLines = value; Invalidate(); }
        }
        /// <summary>Gets/sets the space between the cells</summary>
        public int CellHorizontalPadding {
            get { return cellHorizontalPadding; }
            set {
                // Negative padding is stored as 0.
                cellHorizontalPadding = value <= 0 ? 0 : value;
                Calibrate();
            }
        }
        /// <summary>Gets/sets whether to draw lines separating the rows or not.</summary>
        public bool DrawSeparators {
            get { return drawSeparators; }
            set { drawSeparators = value; Invalidate(); }
        }
        /// <summary>Gets/sets whether to draw the header with the column names or not.</summary>
        public bool DrawHeaders {
            get { return drawHeaders; }
            set { drawHeaders = value; Calibrate(); }
        }
        /// <summary>Gets/sets the selected column.</summary>
        public int SelColumn {
            get { return selColumn; }
            set {
                // Values out of range are ignored silently. Only the selected line is repainted,
                // because the column highlight appears on that line alone.
                if (list == null || value < 0 || value >= columns.Count || value == selColumn) return;
                selColumn = value;
                Invalidate(LineRect(selLine));
            }
        }
        /// <summary>Gets/sets the selected row.</summary>
        public int SelLine {
            get { return selLine; }
            set {
                if (list == null || value < 0 || value >= list.Count || value == selLine) return;
                int oldSelLine = selLine;
                selLine = value;
                // Both the old and the new line are repainted. EnsureVisible may then move Origin,
                // which recalibrates and repaints everything.
                Invalidate(LineRect(oldSelLine));
                Invalidate(LineRect(selLine));
                EnsureVisible(selLine);
            }
        }
        /// <summary>Gets the selected item.</summary>
        public object SelectedObject { get { return list[selLine]; } }
        /// <summary>Gets/sets the context menu.</summary>
        public ContextMenu ContextMenu { get { return contextMenu; } set { contextMenu = value; } }

        /// <summary>Gets/sets the line height in pixels.</summary>
        public int LineHeight {
            get { return lineHeight; }
            // Keeping the height at 1 or more keeps TrueLineHeight positive, and it is the divisor
            // in LinesPerPage and in the mouse hit tests.
            set { lineHeight = value <= 0 ? 1 : value; Calibrate(); }
        }

        const int PAGEUP_HEIGHT = 8;
        const int PAGER_HEIGHT = 17;
        const int PAGER_WIDTH = 15;
        const int HEADER_HEIGHT = 18;

        int origin;
        int selLine;
        int selColumn;
        bool clickUp;
        bool clickDown;

        int cellHorizontalPadding = 2;
        int lineHeight = 16;
        bool drawSeparators = true;
        bool selectWholeLines = true;
        bool drawHeaders = true;
        /// <summary>
        /// Sort state is only recorded here and shown in the header; nothing in this class reorders
        /// the list.
        /// </summary>
        private int mSortColumn;
        private System.ComponentModel.ListSortDirection mSortDirection;
        private bool mApplyFormatingToSortedColumn = true;

        /// <summary>Gets/sets whether to draw the chosen sortcolumn with a specific text formating</summary>
        public bool ApplyFormatingToSortedColumn
        {
            get { return mApplyFormatingToSortedColumn; }
            set { mApplyFormatingToSortedColumn = value; }
        }

        private IList list;


        /// <summary>Gets/sets the sort direction.</summary>
        public System.ComponentModel.ListSortDirection SortDirection
        {
            get { return mSortDirection; }
            set { mSortDirection = value; }
        }

        /// <summary>Gets/sets the sort column.</summary>
        public int SortColumn
        {
            get { return mSortColumn; }
            set { mSortColumn = value; Calibrate(); }
        }

        List<A6GridColumn> columns = new List<A6GridColumn>();
        ContextMenu contextMenu;

        public event EventHandler ClickLine;

        public A6Grid() {
        }

        /// <summary>
        /// The pager images are static, so they are loaded once and shared by every grid.
        /// </summary>
        static A6Watermark up = new A6Watermark(Utils.GetBitmap("pageUp.bmp"));
        static A6Watermark upOff = new A6Watermark(Utils.GetBitmap("pageUpOff.bmp"));
        static A6Watermark down = new A6Watermark(Utils.GetBitmap("pageDown.bmp"));
        static A6Watermark downOff = new A6Watermark(Utils.GetBitmap("pageDownOff.bmp"));

        public void EnsureVisible(int line) {
            if (origin <= line && line < origin + LinesPerPage) return;
            Origin = line;
        }

        public void Calibrate() {
            // A control with no size cannot lay out pages, so the call does nothing.
            if (Width == 0 || Height == 0) return;
            // Any open editor is closed first, because the cell rectangles are about to change.
            StopCellEdit();
            // Origin is clamped to the last line, then floored to a page multiple, e.g. origin 37,
            // 30 lines, 10 per page gives min(37,29)=29, then 20. An empty list gives -1/10 = 0.
            origin = LinesPerPage == 0 ? 0 : Math.Max(0, (Math.Min(origin, LineCount - 1) / LinesPerPage) * LinesPerPage);
            // On an empty list the setter rejects -1, so selLine keeps its old value.
            if (selLine >= LineCount) SelLine = LineCount - 1;
            int width = 0;
            float proportion = 0;
            // A width above 1 is in fixed pixels. A width of 1 or less is a share of the space the
            // fixed columns leave over.
            foreach (A6GridColumn gc in columns) {
                if (!gc.Visible) continue;
                if (gc.Width > 1) width += (int)gc.Width;
                else proportion += gc.Width;
            }
            // With no share columns the factor is never used, because every visible column then
            // takes its fixed width.
            float factor = (ScrollRect.Width - width) / proportion;
            int total = 0;
            A6GridColumn last = null;
            foreach (A6GridColumn gc in columns) {
                if (!gc.Visible) continue;
                gc.InternalWidth = (int)(gc.Width > 1 ? gc.Width : factor * gc.Width);
                total += gc.InternalWidth;
                // The first share column takes the rounding remainder, e.g. 100 px split over
                // three 0.3 columns gives 33 each, and the first gets 34.
                if (gc.Width < 1 && last == null) last = gc;
            }
            if (last != null) last.InternalWidth += ScrollRect.Width - total;
            Invalidate(ClientRectangle);
        }

        public void InvalidateLine(int line) {
            Invalidate(LineRect(line));
        }
        /// <summary>
        /// Hidden columns do not move x, and the loop stops once it reaches the column index. One
        /// pixel is taken off the height so the cell does not cover the separator line.
        /// </summary>
        public Rectangle CellRectangle(int line, int col) {
            Rectangle r = LineRect(line);
            if (drawSeparators) r.Height--;
            foreach (A6GridColumn c in columns) {
                r.Width = c.InternalWidth;
                if (col-- == 0) break;
                if (c.Visible) r.Offset(r.Width, 0);
            }
            return r;
        }

        public void EditCell(int line, int column) {
            StopCellEdit();
            SelLine = line;
            SelColumn = column;
            // The properties are read back because the setters may have rejected the arguments.
            A6GridColumn c = columns[SelColumn];
            if (!c.Editable) return;
            c.EditCell(this, List[selLine], CellRectangle(SelLine, SelColumn));
        }

        public void StopCellEdit()
        {
            foreach (A6GridColumn c in columns)
                c.StopCellEdit();
        }

        void columns_Changed(object sender) {
            OnResize(EventArgs.Empty);
        }

        /// <summary>
        /// Calibrate must run first, since EnsureVisible depends on LinesPerPage and Origin as it
        /// leaves them.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            Calibrate();
            EnsureVisible(selLine);
            base.OnResize(e);
        }

        protected override void Paint(System.Drawing.Graphics g, Rectangle cliprect) {
            base.Paint(g, cliprect);
            // The greyed images show that there is no page before or after this one. The pressed
            // state shows the original image instead of the coloured one.
            A6Watermark upimg = origin != 0 ? up : upOff;
            A6Watermark downimg = origin + LinesPerPage < LineCount ? down : downOff;
            Rectangle r = PageUpRectangle;
            Utils.DrawStretchedImage(g, clickUp ? upimg.OriginalImage : upimg.ColoredImage, r);
            r = PageDownRectangle;
            Utils.DrawStretchedImage(g, clickDown ? downimg.OriginalImage : downimg.ColoredImage, r);
            if (LineCount == 0) {
                PaintEmptyMessage(g);
                return;
            }
            if (DrawHeaders)
                PaintColumnHeaders(g);
            int lastVisible = Math.Min(Origin + LinesPerPage - 1, LineCount - 1);
            int begin = Math.Max(0, Math.Min(Origin + Math.Max(0, cliprect.Top - ScrollRect.Top) / TrueLineHeight, LineCount - 1));
            int end = Math.Min(Origin + (cliprect.Bottom - ScrollRect.Top - 1) / TrueLineHeight, lastVisible);
            r = LineRect(begin);
            for (int i = begin; i <= end; i++, r.Offset(0, TrueLineHeight))
                PaintLine(g, r, List[i], i == selLine);

        }

        protected virtual void PaintEmptyMessage(Graphics g) {
            Utils.DrawBigMessage(g, Text, ScrollRect);
        }


        /// <summary>
        /// The header is 16 px scaled, underlined across the full width.
        /// </summary>
        protected virtual void PaintColumnHeaders(Graphics g) {
            Rectangle r = ClientRectangle;
            r.Inflate(-1, -1);
            r.Height = 16 * Dpi / 96;
            Utils.WorkPen.Color = SystemColors.ActiveCaption;
            Utils.WorkPen.Width = Dpi / 96;
            g.DrawLine(Utils.WorkPen, Dpi / 96, r.Bottom - Dpi / 96, ClientRectangle.Right - Dpi / 96, r.Bottom - Dpi / 96);
                int columnNbr = 0;
            foreach (A6GridColumn c in columns) {
                // columnNbr also counts hidden columns, so it matches mSortColumn as an index into
                // columns.
                if (!c.Visible) {columnNbr++;continue;}
                r.Width = c.InternalWidth;
                r.Inflate(-cellHorizontalPadding, 0);
                if (columnNbr == mSortColumn && mApplyFormatingToSortedColumn) Utils.DrawString(g, c.Title, Fonts.ListFontUnd, SystemColors.ActiveCaption, r, c.Alignment, false);
                else Utils.DrawString(g, c.Title, Fonts.ListFont, SystemColors.ActiveCaption, r, c.Alignment, false);
                r.Inflate(cellHorizontalPadding, 0);
                r.Offset(c.InternalWidth, 0);
            columnNbr++;
            }
        }

        private void PaintLine(Graphics g, Rectangle r, Object item, bool selected) {
            int col = 0;
            Rectangle cellr = r;
            foreach (A6GridColumn c in columns) {
                if (!c.Visible) { col++; continue; }
                cellr.Width = c.InternalWidth;
                // With whole-line selection every cell of the selected line is highlighted;
                // otherwise only the cell in selColumn is.
                bool cellsel = selected && (selectWholeLines || col == selColumn);
                Color textColor = cellsel && Focused ? SystemColors.HighlightText : SystemColors.WindowText;
                if (cellsel) {
                    // Without focus the selection is drawn in the Control colour with normal text.
                    Utils.WorkBrush.Color = Focused ? SystemColors.Highlight : SystemColors.Control;
                    g.FillRectangle(Utils.WorkBrush, cellr);
                }
                cellr.Inflate(-cellHorizontalPadding, 0);
                c.PaintCell(this, item, g, cellr, cellsel, textColor);
                cellr.Inflate(cellHorizontalPadding, 0);
                cellr.Offset(c.InternalWidth, 0);
                col++;
            }
            if (drawSeparators) {
                Utils.WorkPen.Color = SystemColors.Control;
                Utils.WorkPen.Width = Dpi / 96;
                // The separator sits on the bottom pixel row that TrueLineHeight adds for it.
                g.DrawLine(Utils.WorkPen, Dpi / 96, r.Bottom - Dpi / 96, r.Width, r.Bottom - Dpi / 96);
            }
        }

        protected override void OnGotFocus(EventArgs e) {
            base.OnGotFocus(e);
            // A full repaint is needed because the selection colours depend on Focused.
            Invalidate();
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            if (e.Y >=0 ) {
                // The band above ScrollRect is the header. With headers off, ScrollRect.Top is 0,
                // so this branch never runs.
                if (e.Y < ScrollRect.Top)
                {
                    int columnNbr = 0;
                    int last = 0;
                    foreach (A6GridColumn c in columns)
                    {
                        if (!c.Visible) { columnNbr++; continue; }
                        // The click maps to the first visible column whose right edge is at or
                        // past X. A click past every column leaves columnNbr equal to
                        // columns.Count.
                        last += c.InternalWidth;
                        if (e.X <= last)
                            break;
                        columnNbr++;
                    }
                    // Clicking the sort column again flips its direction; a new column starts
                    // ascending.
                    if (mSortColumn == columnNbr)
                        mSortDirection = mSortDirection == System.ComponentModel.ListSortDirection.Ascending ? mSortDirection = System.ComponentModel.ListSortDirection.Descending : mSortDirection = System.ComponentModel.ListSortDirection.Ascending;
                    else
                    {
                        mSortDirection = System.ComponentModel.ListSortDirection.Ascending;
                        mSortColumn = columnNbr;
                    }
                    OnHeaderClicked();
                    Focus();
                    return;
                }
            }
            clickUp = PageUpRectangle.Contains(e.X, e.Y);
            clickDown = PageDownRectangle.Contains(e.X, e.Y);
            if (clickUp || clickDown) {
                // Each pass moves one page; Origin's setter calibrates, which keeps it in range.
                // Update paints now, since this loop blocks normal message-driven painting.
                do {
                    if (clickUp) { Origin -= LinesPerPage; SelLine = Origin; }
                    else { Origin += LinesPerPage; SelLine = Origin; }

                    Invalidate(PageUpRectangle);
                    Invalidate(PageDownRectangle);
                    Update();
                }
                while (LeftButtonStillDown());

                // The pressed state is cleared and the pager redrawn unpressed.
                clickUp = clickDown = false;
                Invalidate(PageUpRectangle);
                Invalidate(PageDownRectangle);
                Update();

                Focus();
                return;
            }
            // Clicks below the last full line are ignored.
            int line = Origin + (e.Y - ScrollRect.Top) / TrueLineHeight; Focus();
            if (line >= origin + LinesPerPage) return;
            SelLine = line;
            // The setter rejects lines past the end of the list, which is caught by comparing the
            // value back.
            if (SelLine != line) return;
            if (line >= LineCount) return;

            Rectangle cellrect;
            int column;
            // This stops at the first column whose rectangle starts at or after the click or ends
            // past it. If none match, column ends at columns.Count, which SelColumn rejects.
            for (column = 0; column < columns.Count; column++) {
                cellrect = CellRectangle(line, column);
                if (cellrect.X >= e.X || e.X < cellrect.X + cellrect.Width) break;
            }
            SelColumn = column;
            Update();
            // A gesture that Utils.RecognizeGesture reports opens the menu instead of editing the
            // cell.
            if (contextMenu != null && Utils.RecognizeGesture(Handle, e.X, e.Y)) {
                contextMenu.Show(this, new Point(e.X, e.Y));
                return;
            }
            EditCell(SelLine, SelColumn);
            OnClickLine();
        }

        /// <summary>
        /// Mono updates Control.MouseButtons only while it handles messages: they are handled for
        /// up to a repeat delay, so a tap pages once and a held press keeps paging.
        /// </summary>
        private static bool LeftButtonStillDown() {
            // This polls every 10 ms for up to 250 ms. Any button state other than Left alone
            // counts as released.
            int end = Environment.TickCount + 250;
            do {
                Application.DoEvents();
                if (Control.MouseButtons != MouseButtons.Left) return false;
                System.Threading.Thread.Sleep(10);
            } while (Environment.TickCount - end < 0);
            return true;
        }

        /// <summary>
        /// A 15x8 box, scaled, in the bottom-right corner. Page down sits just below it with a
        /// one-pixel gap.
        /// </summary>
        private Rectangle PageUpRectangle { get { int px = Width - PAGER_HEIGHT * Dpi / 96;
            int py = Height - 19 * Dpi / 96;
            int width = 8 * Dpi / 96;
            int height = PAGER_WIDTH * Dpi / 96;
            return new Rectangle(px, py, height, width); } }
        private Rectangle PageDownRectangle { get { Rectangle r = PageUpRectangle; r.Offset(0, r.Height + Dpi / 96); return r; } }
        protected virtual void OnHeaderClicked()
        {
            if (HeaderClicked != null) HeaderClicked();
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            base.OnKeyPress(e);
            if (e.Handled) return;
            // Update flushes pending paints before the menu or editor appears. The gesture is
            // tested at the top middle of the selected line.
            if (e.KeyChar == '\r' && LineCount != 0) {
                Update();
                Rectangle r = LineRect(selLine);
                int px = (r.Left + r.Right) / 2;
                int py = r.Top;
                if (contextMenu != null && Utils.RecognizeGesture(Handle, px, py)) {
                    contextMenu.Show(this, new Point(px, py));
                }
                else {
                    // With whole-line selection no single cell is chosen, so Enter only raises
                    // ClickLine.
                    if (!selectWholeLines)
                        EditCell(SelLine, SelColumn);
                    OnClickLine();
                }
                e.Handled = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            switch (e.KeyCode) {
                // The setter ignores out-of-range lines, so the selection stops at the first and
                // last rows.
                case Keys.Down: SelLine++; e.Handled = true; break;
                case Keys.Up: SelLine--; e.Handled = true; break;
                case Keys.Left: GotoNextColumn(e, false); break;
                case Keys.Right: GotoNextColumn(e, true); break;
            }
            Update();
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Hidden and non-selectable columns are skipped. At either end e stays unhandled, so the
        /// key passes on.
        /// </summary>
        private void GotoNextColumn(KeyEventArgs e, bool forward) {
            if (SelectWholeLines) return;
            int c = SelColumn;
            while (true) {
                c += forward ? 1 : -1;
                if (c < 0) return;
                if (c >= columns.Count) return;
                if (columns[c].Visible && columns[c].Selectable) break;
            }
            SelColumn = c;
            e.Handled = true;
        }

        protected virtual void OnClickLine() {
            if (ClickLine != null) ClickLine(this, EventArgs.Empty);
        }

        /// <summary>Gets a rectangle representing the scrolling area of the text.</summary>
        protected Rectangle ScrollRect {
            get {
                // At 96 dpi with headers on, a 200x200 grid gives (1,18,198,162): 18 px for the
                // header, 20 px at the bottom for the pager and 1 px side margins.
                int yo = DrawHeaders ? HEADER_HEIGHT * Dpi / 96 : 0;
                int hm = 20 * Dpi / 96;
                return new Rectangle(Dpi / 96, yo, Width - 2 * Dpi / 96, Height - yo - hm);
            }
        }

        /// <summary>Gets a rectangle representing where a specific line is.</summary>
        /// <param name="line">Line number.</param>
        protected Rectangle LineRect(int line) {
            Rectangle r = ScrollRect;
            // Lines above Origin get negative offsets, placing them above the scroll area.
            return new Rectangle(r.Left, r.Top + TrueLineHeight * (line - Origin), r.Width, TrueLineHeight);
        }

        protected int LineCount { get { return list == null ? 0 : list.Count; } }

        /// <summary>
        /// Partial lines are dropped, e.g. 162/17 = 9.
        /// </summary>
        protected int LinesPerPage { get { return ScrollRect.Height / TrueLineHeight; } }

        private int TrueLineHeight { get { return drawSeparators ? lineHeight + Dpi / 96 : lineHeight; } }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // A6Grid
            this.BackColor = System.Drawing.Color.White;
            this.Name = "A6Grid";
            this.ResumeLayout(false);
      
        }


    }
}
