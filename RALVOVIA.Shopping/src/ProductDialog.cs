/*
 * Edits one catalog product in a tabbed dialog: a name, a category and a grid of formats on the
 * first tab, previous buys on the second, and a free-text note on the third. The constructor
 * stores a new product in the database at once, so formats can be attached before the first save.
 * On close, Cancel deletes that new record again. Any other result writes the fields back through
 * SaveRecord and keeps the dialog open while the name is blank. Menu deletion nulls mProduct so
 * closing skips both paths.
 */
namespace RALVOVIA.Shopping
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using RALVOVIA.Windows.Forms;
	using RALVOVIA.Shopping.Engine;

    #region ProductDialog

    /// <summary>
    /// Dialog to display information about a product and let user modify it.
    /// </summary>
    public class ProductDialog : System.Windows.Forms.Form
    {
        static Category gLastCategoryUsed = Options.CurrentCategory == Category.All ? Category.Other : Options.CurrentCategory;

        private System.ComponentModel.IContainer components;
        private RALVOVIA.Windows.Forms.A6TextBox notes;
        private RALVOVIA.Shopping.CategoryCombo category;
        private RALVOVIA.Windows.Forms.A6TabControl tabs;
        private System.Windows.Forms.TabPage tabSummary;
        private System.Windows.Forms.TabPage tabNotes;

        /// <summary>
        /// Product being edited. It is set to null after a menu deletion, and OnClosing checks for
        /// that null.
        /// </summary>
        Product mProduct;
        /// <summary>
        /// Captured before Create is called, so later branches still know the product began as new,
        /// whatever IsNew reports afterwards.
        /// </summary>
        bool mProductWasNew;
        private ProductFormatGrid gridFormats;

        private RALVOVIA.Windows.Forms.A6TextBox txtName;
        private TabPage tabPrevBuys;
        private A6Grid gridPrevBuys;
        private A6Label lblTotalPrevBuys;
        private A6Label label1;
        private A6Label label3;
        private A6Label label2;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuNewFormat;
        private System.Windows.Forms.MenuItem mnuMenu;
        private System.Windows.Forms.MenuItem mniDeleteFormat;
        private System.Windows.Forms.MenuItem mniDelete;
        private Microsoft.WindowsCE.Forms.InputPanel input;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem mniCancel;
        RALVOVIA.Windows.Forms.A6Watermark a6Watermark1;
        private Panel panel1;
        #region CTOR

        public ProductDialog(System.Windows.Forms.Form ownerForm, Product product)
        {
            InitializeComponent();
            // Starts with the soft input panel hidden.
            input.Enabled = false;
            Owner = ownerForm;
            mProduct = product;
            mProductWasNew = mProduct.IsNew;
            // Created before the formats grid is bound, so formats added through
            // mnuNewFormat_Click have a stored product to belong to. OnClosing deletes it again if
            // the dialog is cancelled.
            if (mProduct.IsNew) mProduct.Create(ShoppingSession.Database);
            txtName.Text = mProductWasNew ? Properties.Resources.Untitled : mProduct.Name;
            notes.Text = mProduct.Note;
            // Reads the category that SaveRecord stored after the last new product was saved.
            category.Category = mProductWasNew ? Options.CategoryForNewProduct : mProduct.Category; // new products have the category used in the previous new product (most of the time last new product was created in the current category wich should be the one selected)
            gridFormats.List = mProduct.Formats;
            // Puts the selection on the first cell of the first format row.
            gridFormats.SelLine = 0;
            gridFormats.SelColumn = 0;
            
            // Previous buys tab
            gridPrevBuys.SelectWholeLines = true;
            // Each column reads one field of a ShoppingListItem from mProduct.History. That list
            // is bound only when the tab is selected, in tabs_SelectedIndexChanged.
            gridPrevBuys.Columns.Add(new A6GridColumnString(Properties.Resources.Date, 0.2f, StringAlignment.Near, delegate(object item) { return ((ShoppingListItem)item).Date.ToShortDateString(); }, null));
            gridPrevBuys.Columns.Add(new A6GridColumnInt(Properties.Resources.Qty, 0.1f, delegate(object item) { return ((ShoppingListItem)item).Quantity; }, null));
            gridPrevBuys.Columns.Add(new A6GridColumnString(Properties.Resources.Format, 0.55f, StringAlignment.Near, delegate(object item) { return ((ShoppingListItem)item).Format; }, null));
            gridPrevBuys.Columns.Add(new RALVOVIA.Windows.Forms.A6GridColumnMoney(Properties.Resources.Price, 0.25f, delegate(object item) { return ((ShoppingListItem)item).UnitPrice; }, null));
            gridPrevBuys.HeaderClicked += new A6Grid.HeaderClickedDelegate(gridPrevBuys_HeaderClicked);
            
            tabs.SelectedIndex = 0;
            // A new product gets focus on its placeholder name, selected so that typing replaces
            // it; an existing one starts in the formats grid.
            if (mProductWasNew)
            {
                txtName.Focus();
                txtName.SelectAll();
            }
            else
            {
                gridFormats.Focus();
            }
        }

        #endregion	
        #region methods

        protected override void OnClosing(CancelEventArgs e)
        {
            // The device's title-bar ok closes a dialog with OK; a desktop close box leaves None here.
            if (DialogResult == DialogResult.None) DialogResult = DialogResult.OK;
            base.OnClosing(e);
            input.Enabled = false;
            if (mProduct == null) return; // Product has been deleted
            if (DialogResult == DialogResult.Cancel)
            {
                // Cancel deletes only a product this dialog created. An existing product keeps
                // whatever was already written, including a save made when a format was added.
                if (mProductWasNew) mProduct.Delete();
                return;
            }
            // Cancelling the close event keeps the dialog open when SaveRecord refuses a blank
            // name.
            if (!SaveRecord()) e.Cancel = true;
        }

        /// <summary>
        /// Returns false without writing anything when the trimmed name is empty, for example "
        /// ". Otherwise it copies the trimmed name, the category and the trimmed note into mProduct
        /// and calls Update. Both OnClosing and mnuNewFormat_Click call it.
        /// </summary>
        bool SaveRecord()
        {
            if (txtName.Text.Trim().Length == 0)
            {
                MessageBox.Show(Properties.Resources.MissingName, Properties.Resources.MissingNameTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
            mProduct.Name = txtName.Text.Trim();
            mProduct.Category = category.Category;
            mProduct.Note = notes.Text.Trim();
            mProduct.Update();
            // Only a new product updates the remembered category, and the constructor reads it for
            // the next new product.
            if (mProductWasNew) Options.CategoryForNewProduct = category.Category;
            return true;
        }

        private void tabs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // History is loaded only when the previous-buys tab (index 1) is selected, and it is
            // re-read each time. Item totals are summed to two decimals, so 3.5 and 1.25 show as
            // "4.75".
            switch (tabs.SelectedIndex)
            {
                case 1: // Previous buys
                    gridPrevBuys.List = mProduct.History;
                    double total = 0;
                    foreach (ShoppingListItem item in gridPrevBuys.List) total += item.Total;
                    lblTotalPrevBuys.Text = total.ToString("0.00");
                    break;
            }
        }

        void gridPrevBuys_HeaderClicked()
        {
        }

        #endregion
        #region EventHandlers

        private void input_EnabledChanged(object sender, EventArgs e)
        {
            try
            {
                // While the input panel shows, the tabs are resized to its visible desktop so they
                // stay above the panel. Otherwise they fill the client area. Any exception during
                // resizing is ignored.
                if (input.Enabled)
                    tabs.Height = input.VisibleDesktop.Height - tabs.Top + 1;
                else
                    tabs.Height = this.ClientRectangle.Height - tabs.Top + 1;
            }
            catch { }
        }

        private void mnuNewFormat_Click(object sender, System.EventArgs e)
        {
            // Switches to the summary tab so the new row can be edited there. The product is saved
            // first, so a blank name blocks adding a format.
            tabs.SelectedIndex = 0;
            if (!SaveRecord()) return;
            ProductFormat format = new ProductFormat(mProduct, Properties.Resources.Untitled, 0);
            format.Create(ShoppingSession.Database);
            // The format is appended to the bound list instead of reloading mProduct.Formats.
            gridFormats.List.Add(format);
            gridFormats.Calibrate();
            gridFormats.EditCell(gridFormats.List.Count - 1, 0); // Corresponds to format column
        }

        private void mniCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and OnClosing then takes the Cancel
            // branch.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Permet de supprimer un produit du catalogue
        /// </summary>
        private void mniDelete_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show(Properties.Resources.DeleteProduct, Properties.Resources.DeleteProductTitle,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
            mProduct.Delete();
            // Cleared before DialogResult closes the form, so OnClosing returns early and neither
            // saves nor deletes again.
            mProduct = null;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Permet de supprimer le format de produit sélectionné
        /// </summary>
        private void mniDeleteFormat_Click(object sender, System.EventArgs e)
        {
            // Ends any cell edit before the confirmation box appears.
            gridFormats.StopCellEdit();
            if (MessageBox.Show(Properties.Resources.DeleteFormat, Properties.Resources.DeleteFormatTitle,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
            // After the deletion the grid is rebound to mProduct.Formats, and the selection goes
            // back to the same row index.
            int line = gridFormats.SelLine;
            (gridFormats.SelectedObject as ProductFormat).Delete();
            gridFormats.List = mProduct.Formats;
            gridFormats.SelLine = line;
        }

        private void mnuMenu_Popup(object sender, System.EventArgs e)
        {
            // Delete format is enabled only on the summary tab when at least one format exists, so
            // SelectedObject can be a format.
            mniDeleteFormat.Enabled = tabs.SelectedIndex == 0 && gridFormats.List.Count != 0; // 0 --> summary
        }

        /// <summary>
        /// Shared by gridFormats, gridPrevBuys and lblTotalPrevBuys to paint the watermark behind
        /// them.
        /// </summary>
        private void gridFormats_DrawBackground(System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
        {
            a6Watermark1.DrawInForm(g, bounds);
        }
        #endregion
        #region Components

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) components.Dispose();
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code

        /// <summary>
        /// Most text, sizes and positions come from the resource file through ApplyResources. Apart
        /// from layout, this method connects the tab change, menu click, menu popup, input panel
        /// and DrawBackground events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductDialog));
            this.tabs = new RALVOVIA.Windows.Forms.A6TabControl();
            this.tabSummary = new System.Windows.Forms.TabPage();
            this.a6Watermark1 = new RALVOVIA.Windows.Forms.A6Watermark();
            this.gridFormats = new RALVOVIA.Shopping.ProductFormatGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new RALVOVIA.Windows.Forms.A6Label();
            this.txtName = new RALVOVIA.Windows.Forms.A6TextBox();
            this.label3 = new RALVOVIA.Windows.Forms.A6Label();
            this.category = new RALVOVIA.Shopping.CategoryCombo();
            this.tabPrevBuys = new System.Windows.Forms.TabPage();
            this.lblTotalPrevBuys = new RALVOVIA.Windows.Forms.A6Label();
            this.gridPrevBuys = new RALVOVIA.Windows.Forms.A6Grid();
            this.label2 = new RALVOVIA.Windows.Forms.A6Label();
            this.tabNotes = new System.Windows.Forms.TabPage();
            this.notes = new RALVOVIA.Windows.Forms.A6TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuNewFormat = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mniDeleteFormat = new System.Windows.Forms.MenuItem();
            this.mniDelete = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mniCancel = new System.Windows.Forms.MenuItem();
            this.input = new Microsoft.WindowsCE.Forms.InputPanel();
            this.tabs.SuspendLayout();
            this.tabSummary.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPrevBuys.SuspendLayout();
            this.tabNotes.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabs
            // 
            resources.ApplyResources(this.tabs, "tabs");
            this.tabs.Controls.Add(this.tabSummary);
            this.tabs.Controls.Add(this.tabPrevBuys);
            this.tabs.Controls.Add(this.tabNotes);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.SelectedIndexChanged += new System.EventHandler(this.tabs_SelectedIndexChanged);
            // 
            // tabSummary
            // 
            resources.ApplyResources(this.tabSummary, "tabSummary");
            this.tabSummary.Controls.Add(this.a6Watermark1);
            this.tabSummary.Controls.Add(this.gridFormats);
            this.tabSummary.Controls.Add(this.panel1);
            this.tabSummary.Name = "tabSummary";
            // 
            // a6Watermark1
            // 
            resources.ApplyResources(this.a6Watermark1, "a6Watermark1");
            this.a6Watermark1.Name = "a6Watermark1";
            this.a6Watermark1.OriginalImage = ((System.Drawing.Image)(resources.GetObject("a6Watermark1.OriginalImage")));
            this.a6Watermark1.TabStop = false;
            // 
            // gridFormats
            // 
            resources.ApplyResources(this.gridFormats, "gridFormats");
            this.gridFormats.ApplyFormatingToSortedColumn = false;
            this.gridFormats.BackColor = System.Drawing.Color.White;
            this.gridFormats.CellHorizontalPadding = 2;
            this.gridFormats.DrawHeaders = true;
            this.gridFormats.DrawSeparators = true;
            this.gridFormats.List = null;
            this.gridFormats.Name = "gridFormats";
            this.gridFormats.Origin = 0;
            this.gridFormats.SelColumn = 0;
            this.gridFormats.SelectWholeLines = false;
            this.gridFormats.SelLine = 0;
            this.gridFormats.SortColumn = 0;
            this.gridFormats.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
            this.gridFormats.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.gridFormats_DrawBackground);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtName);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.category);
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label1.Name = "label1";
            this.label1.TabStop = false;
            this.label1.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.BackColor = System.Drawing.Color.White;
            this.txtName.Name = "txtName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label3.Name = "label3";
            this.label3.TabStop = false;
            this.label3.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
            // 
            // category
            // 
            this.category.Alignment = RALVOVIA.Windows.Forms.ImageComboAlignment.Left;
            this.category.AllowAllCategoriesItem = false;
            resources.ApplyResources(this.category, "category");
            this.category.BackColor = System.Drawing.Color.White;
            this.category.Category = RALVOVIA.Shopping.Engine.Category.Food;
            this.category.Editable = true;
            this.category.Name = "category";
            // 
            // tabPrevBuys
            // 
            resources.ApplyResources(this.tabPrevBuys, "tabPrevBuys");
            this.tabPrevBuys.Controls.Add(this.lblTotalPrevBuys);
            this.tabPrevBuys.Controls.Add(this.gridPrevBuys);
            this.tabPrevBuys.Controls.Add(this.label2);
            this.tabPrevBuys.Name = "tabPrevBuys";
            // 
            // lblTotalPrevBuys
            // 
            resources.ApplyResources(this.lblTotalPrevBuys, "lblTotalPrevBuys");
            this.lblTotalPrevBuys.Name = "lblTotalPrevBuys";
            this.lblTotalPrevBuys.TabStop = false;
            this.lblTotalPrevBuys.TextAlign = RALVOVIA.Windows.Forms.Alignment.Center;
            this.lblTotalPrevBuys.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.gridFormats_DrawBackground);
            // 
            // gridPrevBuys
            // 
            resources.ApplyResources(this.gridPrevBuys, "gridPrevBuys");
            this.gridPrevBuys.ApplyFormatingToSortedColumn = true;
            this.gridPrevBuys.BackColor = System.Drawing.Color.White;
            this.gridPrevBuys.CellHorizontalPadding = 2;
            this.gridPrevBuys.DrawHeaders = true;
            this.gridPrevBuys.DrawSeparators = true;
            this.gridPrevBuys.LineHeight = 16;
            this.gridPrevBuys.List = null;
            this.gridPrevBuys.Name = "gridPrevBuys";
            this.gridPrevBuys.Origin = 0;
            this.gridPrevBuys.SelColumn = 0;
            this.gridPrevBuys.SelectWholeLines = true;
            this.gridPrevBuys.SelLine = 0;
            this.gridPrevBuys.SortColumn = 0;
            this.gridPrevBuys.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
            this.gridPrevBuys.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.gridFormats_DrawBackground);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label2.Name = "label2";
            this.label2.TabStop = false;
            this.label2.TextAlign = RALVOVIA.Windows.Forms.Alignment.Center;
            // 
            // tabNotes
            // 
            resources.ApplyResources(this.tabNotes, "tabNotes");
            this.tabNotes.Controls.Add(this.notes);
            this.tabNotes.Name = "tabNotes";
            // 
            // notes
            // 
            this.notes.AcceptsReturn = true;
            this.notes.AcceptsTab = true;
            resources.ApplyResources(this.notes, "notes");
            this.notes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.notes.Name = "notes";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuNewFormat);
            this.mainMenu1.MenuItems.Add(this.mnuMenu);
            // 
            // mnuNewFormat
            // 
            resources.ApplyResources(this.mnuNewFormat, "mnuNewFormat");
            this.mnuNewFormat.Click += new System.EventHandler(this.mnuNewFormat_Click);
            // 
            // mnuMenu
            // 
            resources.ApplyResources(this.mnuMenu, "mnuMenu");
            this.mnuMenu.MenuItems.Add(this.mniDeleteFormat);
            this.mnuMenu.MenuItems.Add(this.mniDelete);
            this.mnuMenu.MenuItems.Add(this.menuItem1);
            this.mnuMenu.MenuItems.Add(this.mniCancel);
            this.mnuMenu.Popup += new System.EventHandler(this.mnuMenu_Popup);
            // 
            // mniDeleteFormat
            // 
            resources.ApplyResources(this.mniDeleteFormat, "mniDeleteFormat");
            this.mniDeleteFormat.Click += new System.EventHandler(this.mniDeleteFormat_Click);
            // 
            // mniDelete
            // 
            resources.ApplyResources(this.mniDelete, "mniDelete");
            this.mniDelete.Click += new System.EventHandler(this.mniDelete_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // mniCancel
            // 
            resources.ApplyResources(this.mniCancel, "mniCancel");
            this.mniCancel.Click += new System.EventHandler(this.mniCancel_Click);
            // 
            // input
            // 
            this.input.EnabledChanged += new System.EventHandler(this.input_EnabledChanged);
            // 
            // ProductDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tabs);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Menu = this.mainMenu1;
            this.Name = "ProductDialog";
            this.tabs.ResumeLayout(false);
            this.tabSummary.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabPrevBuys.ResumeLayout(false);
            this.tabNotes.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion
    }

    #endregion
}
