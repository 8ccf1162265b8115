/*
 * Shows shopping lists in a grid: an optional completed check, date, name, total and a note icon.
 * Search copies the session's lists and drops completed lists unless they are requested. It also
 * drops lists whose name does not contain the filter, ignoring case. It then sorts by the column
 * and direction saved in Options and binds the result. A line click opens that list in
 * ShoppingListDialog, and a header click saves the new sort. Both rerun Search with the last
 * arguments.
 */
namespace RALVOVIA.Shopping
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Xml.Serialization;
	using System.Windows.Forms;
	using RALVOVIA.Windows.Forms;
	using RALVOVIA.Shopping.Engine;

    class ShoppingListGrid : RALVOVIA.Windows.Forms.A6Grid
    {
        private RALVOVIA.Windows.Forms.A6GridColumn completedColumn;
        /// <summary>
        /// These two fields hold the last Search arguments, so clicks can rerun the same search.
        /// </summary>
        bool mShowCompletedLists;
        string mNameFilter = "";

        public ShoppingListGrid()
            : base()
        {
            SelectWholeLines = true;
            // LineHeight here is this class's property, which hides the base one, so the base
            // receives the DPI-scaled height.
            base.LineHeight = LineHeight;
            // Image sizes are scaled from 96 dpi with integer arithmetic: at 192 dpi, 11 * 192 /
            // 96 gives 22.
            Columns.Add(completedColumn = new RALVOVIA.Windows.Forms.A6GridColumnImage("", 11 * Dpi / 96,11 * Dpi / 96,9 * Dpi / 96,delegate(object item) { return ((ShoppingList)item).Completed ? Medias.CheckIcon : null; }));
            completedColumn.Visible = false;
            Columns.Add(new A6GridColumnString(Properties.Resources.Date, 0.2f, StringAlignment.Near, delegate(object item) { return ((ShoppingList)item).Date.ToShortDateString(); }, null));
            Columns.Add(new A6GridColumnString(Properties.Resources.ShoppingList, 0.55f, StringAlignment.Near, delegate(object item) { return ((ShoppingList)item).Name; }, null));
            Columns.Add(new A6GridColumnMoney(Properties.Resources.Total, 0.25f, delegate(object item) { return ((ShoppingList)item).Total; }, null));
            Columns.Add(new A6GridColumnImage("", 8 * Dpi / 96, 8 * Dpi / 96, 9 * Dpi / 96, delegate(object item) { return ((ShoppingList)item).Note != "" ? Medias.NoteIcon : null; }));
        }

        public bool CompleteColumnVisible
        {
            get { return completedColumn.Visible; }
            set
            {
                completedColumn.Visible = value;
                // Relayouts the columns after the visibility change.
                Calibrate();
            }
        }

        public void Search(string nameFilter, bool showCompletedLists)
        {
            mNameFilter = nameFilter;
            mShowCompletedLists = showCompletedLists;
            System.Collections.Generic.List<ShoppingList> lists = new System.Collections.Generic.List<ShoppingList>(ShoppingSession.ShoppingLists);
            
            this.SortColumn = Options.ShoppingListsSortColumn;
            this.SortDirection = Options.ShoppingListsSortDirection;
            // Walks backwards so RemoveAt never shifts an entry that has not been visited yet.
            for (int i = lists.Count - 1; i >= 0; i--)
            {
                ShoppingList list = lists[i];
                if (!showCompletedLists && list.Completed) lists.RemoveAt(i);
                else if (nameFilter.Length != 0 && list.Name.ToUpper().IndexOf(nameFilter.ToUpper()) == -1) lists.RemoveAt(i);
            }
            // Case numbers follow the column order: 0 completed, 1 date (the default), 2 name, 3
            // total, 4 note. For notes, false sorts before true, so lists with a note come first
            // in ascending order.
            lists.Sort(delegate(ShoppingList a, ShoppingList b)
            {
                int compareValue;
                switch (Options.ShoppingListsSortColumn)
                {
                    case 0: compareValue = a.Completed.CompareTo(b.Completed); break;
                    case 2: compareValue = a.Name.CompareTo(b.Name); break;
                    case 3: compareValue = a.Total.CompareTo(b.Total); break;
                    case 4: compareValue = (a.Note == "").CompareTo(b.Note == ""); break;
                    default: compareValue = a.Date.CompareTo(b.Date); break;
                }
                if (Options.ShoppingListsSortDirection == ListSortDirection.Descending) compareValue = -compareValue;
                return compareValue;
            });
            List = lists;
        }

        public int LineHeight
        {
            // Sixteen pixels at 96 dpi, for example 24 at 144 dpi.
            get { return 16 * Dpi / 96; }
        }

        protected override void OnClickLine()
        {
            using (RALVOVIA.Shopping.ShoppingListDialog dlg = new RALVOVIA.Shopping.ShoppingListDialog((Form)this.TopLevelControl, SelectedObject as ShoppingList))
            {
                dlg.ShowDialog();
                // Reruns the search after the dialog closes, so edits, deletions and completion
                // changes show in the grid.
                Search(mNameFilter, mShowCompletedLists);
            }
        }

        protected override void OnHeaderClicked()
        {
            // Stores the grid's current sort in Options, which Search reads both to sort and to
            // set the grid's own sort properties.
            Options.ShoppingListsSortColumn = SortColumn;
            Options.ShoppingListsSortDirection = SortDirection;
            Search(mNameFilter, mShowCompletedLists);
        }
    }
}
