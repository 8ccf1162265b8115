using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;
using Xunit;

namespace RALVOVIA.Tests.WindowsForms
{
    /// <summary>WinForms tests share Mono's one UI state: every such class joins this collection.</summary>
    [CollectionDefinition("WinForms", DisableParallelization = true)]
    public class WinFormsCollection { }

    [Collection("WinForms")]
    public class GridTests : IDisposable
    {
        class Row { public string Name; public double Price; public bool Done; public int Qty; }

        /// <summary>A grid as the programs subclass it; Press is the pointer going down.</summary>
        class Grid : A6Grid
        {
            public void Press(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            public int PageLines { get { return LinesPerPage; } }
        }

        Form form = new Form();
        Grid grid = new Grid();
        List<Row> rows = new List<Row>();
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // Threads started here (the database's janitor) take no copy of the culture change: a thread aborted
        // while it takes on such a context ends the run (FailFast in the AsyncLocal change notification).
        AsyncFlowControl noFlow = ExecutionContext.SuppressFlow();

        public GridTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            for (int i = 0; i < 40; i++) rows.Add(new Row { Name = "item" + (char)('a' + i % 26) + i, Price = 40 - i, Qty = i });
            grid.SelectWholeLines = false;
            grid.Columns.Add(new A6GridColumnString("Name", .4f, StringAlignment.Near, o => ((Row)o).Name, (o, v) => ((Row)o).Name = v));
            grid.Columns.Add(new A6GridColumnMoney("Price", .3f, o => ((Row)o).Price, (o, v) => ((Row)o).Price = v));
            grid.Columns.Add(new A6GridColumnBool("", 16, o => ((Row)o).Done, (o, v) => ((Row)o).Done = v));
            grid.Columns.Add(new A6GridColumnInt("Qty", .3f, o => ((Row)o).Qty, (o, v) => ((Row)o).Qty = v));
            grid.Dock = DockStyle.Fill;
            form.ClientSize = new Size(240, 300);
            form.Controls.Add(grid);
            form.Show();
            grid.List = rows;
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
            Thread.CurrentThread.CurrentCulture = culture;
            noFlow.Undo();
        }

        Point Cell(int line, int col) { Rectangle r = grid.CellRectangle(line, col); return new Point(r.X + r.Width / 2, r.Y + r.Height / 2); }

        static readonly System.Reflection.MethodInfo wndProc = typeof(Control).GetMethod("WndProc",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        /// <summary>Clicks a cell, then hands the editor the grid lays over it the messages typing
        /// gives (WM_CHAR per character, then WM_KEYDOWN per key): Xvfb has no window manager to
        /// make the form active for real keys.</summary>
        void Type(int line, int col, string text, params Keys[] keys)
        {
            grid.Press(Cell(line, col));
            Control box = Assert.Single(grid.Controls.Cast<Control>());
            foreach (char c in text) wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x102, (IntPtr)c, IntPtr.Zero) });
            foreach (Keys k in keys) wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x100, (IntPtr)k, IntPtr.Zero) });
            Application.DoEvents();
        }

        [Fact]
        public void HeaderClickSortsByTheColumnAndFlipsDirection()
        {
            grid.HeaderClicked += () => {
                rows.Sort((a, b) => grid.SortColumn == 1 ? a.Price.CompareTo(b.Price) : string.CompareOrdinal(a.Name, b.Name));
                if (grid.SortDirection == System.ComponentModel.ListSortDirection.Descending) rows.Reverse();
                grid.List = rows;
            };
            Point price = new Point(Cell(0, 1).X, 5);
            grid.Press(price);
            Assert.Equal(1, grid.SortColumn);
            Assert.Equal(1.0, rows[0].Price);
            grid.Press(price);
            Assert.Equal(System.ComponentModel.ListSortDirection.Descending, grid.SortDirection);
            Assert.Equal(40.0, rows[0].Price);
        }

        [Fact]
        public void PagerPagesDownAndUp()
        {
            int n = grid.PageLines;
            Assert.True(n > 0 && n < rows.Count);
            grid.Press(new Point(grid.Width - 10, grid.Height - 6));
            Assert.Equal(n, grid.Origin);
            Assert.Equal(n, grid.SelLine);
            grid.Press(new Point(grid.Width - 10, grid.Height - 16));
            Assert.Equal(0, grid.Origin);
        }

        [Fact]
        public void StringCellSavesTypedText()
        {
            Type(1, 0, "Milk\r");
            Assert.Equal("Milk", rows[1].Name);
            Assert.Empty(grid.Controls);
        }

        [Fact]
        public void MoneyCellTakesDigitsAndRefusesLetters()
        {
            Type(2, 1, "1x2.5y0\r");
            Assert.Equal(12.50, rows[2].Price);
            // A lone minus is no number: an arrow key leaves it, and leaving the cell keeps the price.
            Type(3, 1, "-", Keys.Up);
            grid.Press(Cell(4, 0));
            Assert.Equal(37.0, rows[3].Price);
        }

        [Fact]
        public void BoolCellToggles()
        {
            grid.Press(Cell(3, 2));
            Assert.True(rows[3].Done);
            grid.Press(Cell(3, 2));
            Assert.False(rows[3].Done);
        }

        [Fact]
        public void IntCellSavesWhenFocusLeaves()
        {
            Type(4, 3, "7", Keys.Up);
            grid.Press(Cell(5, 0));
            Assert.Equal(8, rows[4].Qty);
            Type(6, 3, "-", Keys.Down);
            grid.Press(Cell(5, 0));
            Assert.Equal(6, rows[6].Qty);
        }
    }
}
