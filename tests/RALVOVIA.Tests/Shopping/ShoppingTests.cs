/*
 * Drives the Shopping screens by setting their private controls and calling their private event
 * handlers through reflection, each test over a fresh database subfolder of one data folder shared
 * by the class. Field reads fields up the type hierarchy, Call invokes a handler with the form as
 * sender, and Press and Type fake grid taps and cell edits. Modal dialogs and message boxes are
 * answered by WhenShown, whose timer runs inside the modal loop and parks the first exception in
 * failure for the test to assert afterwards. Dispose disposes the forms the tests showed and
 * restores the thread's culture and execution-context flow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using RALVOVIA.Databases;
using RALVOVIA.Shopping;
using RALVOVIA.Shopping.Engine;
using RALVOVIA.Windows.Forms;
using Xunit;

namespace RALVOVIA.Tests.Shopping
{
    /// <summary>The Shopping screens driven through their own handlers, under Xvfb.</summary>
    [Collection("WinForms")]
    public class ShoppingTests : IDisposable
    {
        /// <summary>
        /// Static, so the static constructor sets ShoppingSession.DataFolder once; Options.txt is
        /// written here, and each test's database goes to its own subfolder.
        /// </summary>
        static readonly string dataFolder = Path.Combine(Path.GetTempPath(), "ralvovia-shopping-" + Guid.NewGuid().ToString("N"));
        const string RegKey = @"Software\Ixtemex\Shopping";
        /// <summary>
        /// Captured before the constructor switches the thread to the invariant culture, for
        /// Dispose to put back.
        /// </summary>
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // Threads started here (the database's janitor) take no copy of the culture change: a thread aborted
        // while it takes on such a context ends the run (FailFast in the AsyncLocal change notification).
        AsyncFlowControl noFlow = ExecutionContext.SuppressFlow();
        /// <summary>
        /// Forms shown by Shown or added by the trial test; Dispose disposes each one.
        /// </summary>
        List<Form> forms = new List<Form>();
        /// <summary>
        /// An exception thrown inside a timer tick would escape into the modal loop, so WhenShown
        /// keeps the first one here and the tests assert it is null once the handler returns.
        /// </summary>
        Exception failure;

        static ShoppingTests()
        {
            // Runs before any instance constructor, so the folder is set before the first
            // ShoppingSession.Initialize.
            ShoppingSession.DataFolder = dataFolder;
        }

        public ShoppingTests()
        {
            // Invariant culture makes prices format and parse with a period, as in "13.00" and
            // "5.5".
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // A new folder per test, set before Initialize, keeps records from earlier tests out
            // of this one's database.
            Options.DatabaseLocation = Path.Combine(dataFolder, Guid.NewGuid().ToString("N"));
            ShoppingSession.Initialize();
        }

        public void Dispose()
        {
            foreach (Form f in forms) f.Dispose();
            Thread.CurrentThread.CurrentCulture = culture;
            // Undo restores flow suppressed by the field initializer; it has to run on the thread
            // that called SuppressFlow.
            noFlow.Undo();
        }

        /// <summary>
        /// Walks from the runtime type up through base types, because GetField on a derived type
        /// does not return private fields declared in a base class; throws MissingFieldException
        /// when no level has the name.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null) return (T)fi.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Invokes the handler with the form itself as sender and EventArgs.Empty, so it suits
        /// handlers taking (object, EventArgs) declared on the form's own type.
        /// </summary>
        static void Call(object o, string handler)
        {
            o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { o, EventArgs.Empty });
        }

        /// <summary>
        /// DoEvents lets the form's load and layout run before the test reads or sets its controls.
        /// </summary>
        T Shown<T>(T form) where T : Form { forms.Add(form); form.Show(); Application.DoEvents(); return form; }

        /// <summary>Runs act on the next visible form that matches, from inside the modal loop that shows it.</summary>
        void WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            // A 20 ms UI timer, so its ticks also run inside the message loop of a dialog shown
            // modally later.
            var t = new System.Windows.Forms.Timer { Interval = 20 };
            t.Tick += delegate {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && match(x));
                if (f == null) return;
                // Disposed on the first match, so the action runs at most once even if the form
                // stays open.
                t.Dispose();
                // Closing the form on failure ends its modal loop, so the test resumes and can
                // assert on failure.
                try { act(f); } catch (Exception e) { failure = failure ?? e; f.Close(); }
            };
            t.Start();
        }

        void AnswerMessageBox(DialogResult answer, List<string> texts = null)
        {
            // Matched by type name because the message box form's type is not referenced here;
            // setting DialogResult closes it with that answer, and its title is recorded when
            // texts is given.
            WhenShown(f => f.GetType().Name == "MessageBoxForm", f => { if (texts != null) texts.Add(f.Text); f.DialogResult = answer; });
        }

        static void Press(A6Grid grid, int line, int col)
        {
            // A negative line means the header: a one-pixel strip at y 2 spanning the column,
            // taken from row 0's cell; the tap lands in the middle, so a cell at X 100, width 40
            // is tapped at x 120.
            Rectangle r = line < 0 ? new Rectangle(grid.CellRectangle(0, col).X, 2, grid.CellRectangle(0, col).Width, 1) : grid.CellRectangle(line, col);
            // Calls the protected OnMouseDown on the grid, reaching its override as a real tap
            // would.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0) });
        }

        /// <summary>Edits a text cell as a user does: the grid lays a box over it, the box's text is saved.</summary>
        static void Type(A6Grid grid, int line, int col, string text)
        {
            // A negative line skips EditCell for a box some handler has already opened, as after
            // mnuNewFormat_Click.
            if (line >= 0) grid.EditCell(line, col);
            // Single throws unless exactly one child control, the edit box, is on the grid.
            Control box = grid.Controls.Cast<Control>().Single();
            box.Text = text;
            grid.StopCellEdit();
        }

        /// <summary>
        /// formats alternate name and price; for "1 l", 1.10, "6 x 1 l", 6.00, i 0 fills row 0 and
        /// i 2 fills row 1 through i / 2, and the tests later find the product stored once the
        /// dialog closes.
        /// </summary>
        Product NewProduct(string name, Category category, params object[] formats)
        {
            var product = new Product();
            var dlg = Shown(new ProductDialog(null, product));
            Field<TextBox>(dlg, "txtName").Text = name;
            Field<CategoryCombo>(dlg, "category").Category = category;
            A6Grid grid = Field<A6Grid>(dlg, "gridFormats");
            for (int i = 0; i < formats.Length; i += 2)
            {
                Call(dlg, "mnuNewFormat_Click");
                Type(grid, -1, 0, (string)formats[i]);
                // ToString under the invariant culture gives "1.1" for 1.10.
                Type(grid, i / 2, 1, formats[i + 1].ToString());
            }
            dlg.Close();
            return product;
        }

        [Fact]
        public void ListOfTwoProductsTotalsQuantitiesTimesUnitPricesAndKeepsChecks()
        {
            NewProduct("Milk", Category.Food, "1 l", 1.10, "6 x 1 l", 6.00);
            NewProduct("Bread", Category.Food, "Loaf", 2.50);
            var dlg = Shown(new ShoppingListDialog(null, new ShoppingList()));
            Field<TextBox>(dlg, "txtName").Text = "Weekly";
            WhenShown(f => f is ProductSelectorDialog, f => {
                A6Grid pick = Field<A6Grid>(f, "grid");
                Press(pick, 0, 1);
                Press(pick, 1, 1);
                Call(f, "mnuDone_Click");
            });
            Call(dlg, "mnuNewItem_Click");
            Assert.Null(failure);
            A6Grid grid = Field<A6Grid>(dlg, "grid");
            Assert.Equal(new[] { "Bread", "Milk" }, grid.List.Cast<ShoppingListItem>().Select(i => i.Product.Name));
            Type(grid, 0, 2, "3");
            // The format cell is set by invoking the column's private setDel delegate directly on
            // the Milk item.
            Field<Delegate>(grid.Columns[3], "setDel").DynamicInvoke(grid.List[1], "6 x 1 l", 1);
            Type(grid, 1, 4, "5.5");
            // Opening column 0 of the Bread line is what leaves that item checked in the saved
            // list.
            grid.EditCell(0, 0);
            // Bread 3 x 2.50 = 7.50 plus Milk 1 x 5.50 = 13.00.
            Assert.Equal("13.00", Field<Control>(dlg, "lblTotal").Text);
            dlg.Close();

            ShoppingList list = ShoppingSession.ShoppingLists.Single();
            Assert.Equal("Weekly", list.Name);
            Assert.Equal(13.0, list.Total);
            ShoppingListItem[] items = list.Items.ToArray();
            Assert.True(items[0].Checked);
            Assert.Equal(new object[] { 3, "Loaf", 2.5 }, new object[] { items[0].Quantity, items[0].Format, items[0].UnitPrice });
            Assert.False(items[1].Checked);
            Assert.Equal(new object[] { 1, "6 x 1 l", 5.5 }, new object[] { items[1].Quantity, items[1].Format, items[1].UnitPrice });
        }

        [Fact]
        public void ProductWithTwoFormatsShowsItsPurchaseHistoryAndDeletesWithItsFormatsAndItems()
        {
            Product milk = NewProduct("Milk", Category.Food, "1 l", 1.10, "6 x 1 l", 6.00);
            Assert.Equal(new[] { "1 l", "6 x 1 l" }, milk.Formats.Select(f => f.Name));
            foreach (string name in new[] { "Monday", "Friday" })
            {
                var list = new ShoppingList { Name = name };
                list.Create(ShoppingSession.Database);
                var item = new ShoppingListItem(list, milk.Id);
                item.Quantity = 2;
                item.Create(ShoppingSession.Database);
            }
            // Reloaded from the database so the dialog sees the two list items made above.
            var dlg = Shown(new ProductDialog(null, ShoppingSession.Database.GetRecord<Product>(milk.Id)));
            Field<TabControl>(dlg, "tabs").SelectedIndex = 1;
            Assert.Equal(2, Field<A6Grid>(dlg, "gridPrevBuys").List.Count);
            // Each list holds 2 of the first format at 1.10, so 2 x 2.20 = 4.40.
            Assert.Equal("4.40", Field<Control>(dlg, "lblTotalPrevBuys").Text);

            Field<TabControl>(dlg, "tabs").SelectedIndex = 0;
            // Selects "1 l"; the answer is queued before the handler because its confirmation box
            // is modal.
            Field<A6Grid>(dlg, "gridFormats").SelLine = 0;
            AnswerMessageBox(DialogResult.Yes);
            Call(dlg, "mniDeleteFormat_Click");
            Assert.Equal(new[] { "6 x 1 l" }, milk.Formats.Select(f => f.Name));

            AnswerMessageBox(DialogResult.Yes);
            // Deleting the product also removes its remaining format and both list items.
            Call(dlg, "mniDelete_Click");
            Assert.Empty(ShoppingSession.Products);
            Assert.Empty(ShoppingSession.Database.Records<ShoppingListItem>());
            Assert.Empty(ShoppingSession.Database.Records<ProductFormat>());
        }

        [Fact]
        public void CompletedListsHideAndShowAndTheSortColumnIsKept()
        {
            foreach (string name in new[] { "Zoo", "Bakery", "Alpha" })
                new ShoppingList { Name = name, Completed = name == "Bakery" }.Create(ShoppingSession.Database);
            Options.ShowCompletedShoppingLists = true;
            var form = Shown(new ShoppingListsForm(null));
            A6Grid grid = Field<A6Grid>(form, "grid");
            Assert.Equal(3, grid.List.Count);

            // Unchecking hides the completed "Bakery" list.
            Field<A6CheckBox>(form, "chkShowCompleted").Checked = false;
            Assert.Equal(new[] { "Zoo", "Alpha" }.OrderBy(n => n), grid.List.Cast<ShoppingList>().Select(l => l.Name).OrderBy(n => n));
            // A tap on the first header shown, Date, sorts by it and not by the hidden Completed column.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
            Assert.Equal(1, Options.ShoppingListsSortColumn);
            Field<A6CheckBox>(form, "chkShowCompleted").Checked = true;
            Assert.Equal(3, grid.List.Count);

            // Two taps on column 2's header give Zoo, Bakery, Alpha, descending by name, saved as
            // direction 1.
            Press(grid, -1, 2);
            Press(grid, -1, 2);
            Assert.Equal(new[] { "Zoo", "Bakery", "Alpha" }, grid.List.Cast<ShoppingList>().Select(l => l.Name));
            string saved = File.ReadAllText(Path.Combine(dataFolder, "Options.txt"));
            Assert.Contains("ShoppingListsSortColumn=2", saved);
            Assert.Contains("ShoppingListsSortDirection=1", saved);
            Assert.Contains("ShowCompletedShoppingLists=1", saved);
        }

        [Fact]
        public void CloneCopiesTheItemsUncheckedAndDeleteTakesTheItemsAlong()
        {
            Product bread = NewProduct("Bread", Category.Food, "Loaf", 2.50);
            var list = new ShoppingList { Name = "Weekly", Completed = true };
            list.Create(ShoppingSession.Database);
            var item = new ShoppingListItem(list, bread.Id) { Quantity = 2, Checked = true };
            item.Create(ShoppingSession.Database);
            var form = Shown(new ShoppingListsForm(null));
            A6Grid grid = Field<A6Grid>(form, "grid");

            // The clone becomes the grid's selection, which is why the later delete removes the
            // clone and leaves the original with its item.
            Call(form, "mniClone_Click");
            var clone = (ShoppingList)grid.SelectedObject;
            Assert.NotEqual(list.Id, clone.Id);
            Assert.Equal(2, ShoppingSession.ShoppingLists.Count);
            Assert.False(clone.Completed);
            ShoppingListItem copy = clone.Items.Single();
            // 2 loaves at 2.50 give a total of 5.0, and the copy starts unchecked.
            Assert.Equal(new object[] { bread.Id, 2, "Loaf", 5.0, false }, new object[] { copy.Product.Id, copy.Quantity, copy.Format, copy.Total, copy.Checked });

            var titles = new List<string>();
            AnswerMessageBox(DialogResult.Yes, titles);
            Call(form, "mniDelete_Click");
            Assert.Equal(new[] { "Delete shopping list" }, titles);
            Assert.Equal(list.Id, ShoppingSession.ShoppingLists.Single().Id);
            Assert.Equal(item.Id, ShoppingSession.Database.Records<ShoppingListItem>().Single().Id);
        }

        [Fact]
        public void ProductsScreenSearchesByCategoryAndNameAndAddsANewProduct()
        {
            NewProduct("Milk", Category.Food);
            NewProduct("Mints", Category.Food);
            NewProduct("Mirror", Category.Home);
            var form = Shown(new ProductsForm(null));
            form.Search();
            A6Grid grid = Field<A6Grid>(form, "grid");
            Field<CategoryCombo>(form, "categoryCombo").Category = Category.Food;
            Call(form, "categoryCombo_SelectionChanged");
            Assert.Equal(Category.Food, Options.CurrentCategory);
            Assert.Equal(2, grid.List.Count);
            // Lowercase "mil" is in "Milk" but not in "Mints", so one product remains.
            Field<TextBox>(form, "txtSearch").Text = "MIL";
            Assert.Equal("Milk", grid.List.Cast<Product>().Single().Name);

            Field<TextBox>(form, "txtSearch").Text = "";
            string shownName = null;
            WhenShown(f => f is ProductDialog, f => { shownName = Field<TextBox>(f, "txtName").Text; Field<TextBox>(f, "txtName").Text = "Eggs"; Field<CategoryCombo>(f, "category").Category = Category.Food; f.Close(); });
            Call(form, "mnuNew_Click");
            Assert.Null(failure);
            // A new product opens named "Untitled" before the action renames it.
            Assert.Equal("Untitled", shownName);
            // Still filtered to Food, so "Eggs" joins Milk and Mints, while Mirror, filed under
            // Home, stays out.
            Assert.Equal(new[] { "Eggs", "Milk", "Mints" }, grid.List.Cast<Product>().Select(p => p.Name));
        }

        [Fact]
        public void EmptyListNameKeepsTheDialogOpen()
        {
            var titles = new List<string>();
            bool openAfterBlankName = false;
            WhenShown(f => f is ShoppingListDialog, f => {
                // A name of spaces alone is refused like an empty one.
                Field<TextBox>(f, "txtName").Text = "  ";
                // Queued inside the action so the "Missing name" box raised by the Close below is
                // answered; the dialog stays visible.
                AnswerMessageBox(DialogResult.OK, titles);
                f.Close();
                openAfterBlankName = f.Visible;
                Field<TextBox>(f, "txtName").Text = "Party";
                f.Close();
            });
            using (var dlg = new ShoppingListDialog(null, new ShoppingList()))
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
            Assert.Null(failure);
            Assert.True(openAfterBlankName);
            Assert.Equal(new[] { "Missing name" }, titles);
            Assert.Equal("Party", ShoppingSession.ShoppingLists.Single().Name);
        }

        [Fact]
        public void TrialOpensTheProgramRefusesCodesAndEndsWhenExpired()
        {
            // The test starts a trial of its own and gives the user's trial back at the end.
            object firstStart = Registry.GetValue(@"HKEY_CURRENT_USER\" + RegKey, "FirstStart", null);
            // Removing the key makes MainForm start a fresh trial.
            Registry.CurrentUser.DeleteSubKeyTree(RegKey, false);
            try { TrialRun(); }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(RegKey, false);
                // When the user had no FirstStart before, the key stays deleted.
                if (firstStart != null) Registry.SetValue(@"HKEY_CURRENT_USER\" + RegKey, "FirstStart", firstStart);
            }
        }

        void TrialRun()
        {
            var seen = new List<string>();
            WhenShown(f => f is ProductActivationDialog, f => {
                seen.Add(Field<Control>(f, "lblMessage").Text);
                Field<TextBox>(f, "edtCode").Text = "1234-5678";
                Call(f, "mnuActivate_Click");
                seen.Add(Field<Control>(f, "lblMessage").Text);
                Call(f, "mnuEval_Click");
            });
            // The constructor shows the activation dialog modally; the queued action reads the
            // days left, tries a code that fails, then chooses evaluation.
            var main = new MainForm();
            forms.Add(main);
            Assert.Null(failure);
            Assert.False(main.IsDisposed);
            // Polls up to 100 times at 10 ms for the lists screen that follows the dialog.
            for (int i = 0; i < 100 && !Application.OpenForms.OfType<ShoppingListsForm>().Any(); i++) { Application.DoEvents(); Thread.Sleep(10); }
            forms.AddRange(Application.OpenForms.OfType<ShoppingListsForm>());
            Assert.True(forms.Last() is ShoppingListsForm && forms.Last().Visible);
            Assert.Contains("14 more days", seen[0]);
            Assert.Equal("This activation code is not valid.", seen[1]);

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey))
                key.SetValue("FirstStart", DateTime.UtcNow.AddDays(-15).ToString("o", CultureInfo.InvariantCulture));
            WhenShown(f => f is ProductActivationDialog, f => { seen.Add(Field<MenuItem>(f, "mnuEvaluate").Text); Call(f, "mnuEval_Click"); });
            var expired = new MainForm();
            Assert.Equal("Exit", seen[2]);
            // With the trial over the menu item reads "Exit", and choosing it leaves the main form
            // disposed.
            Assert.True(expired.IsDisposed);
        }

        [Fact]
        public void FirstStartMakesTheDatabaseInTheChosenFolder()
        {
            string folder = Path.Combine(dataFolder, "chosen");
            // Pointing at a folder without a database makes CheckDatabase show the location
            // dialog, whose action creates one in the chosen folder and stores that folder in
            // Options.
            Options.DatabaseLocation = Path.Combine(dataFolder, "missing");
            WhenShown(f => f is DatabaseLocationDialog, f => { Field<TextBox>(f, "txtFolder").Text = folder; Call(f, "mnuCreate_Click"); });
            Assert.True(DatabaseLocationDialog.CheckDatabase(null));
            Assert.True(Database.Exists(folder));
            Assert.Equal(folder, Options.DatabaseLocation);
        }
    }
}
