/*
 * Lists the session's products in a grid, filtered by the category combo and a case-insensitive
 * name search and sorted by the grid's sort column and direction. Every category, text or header
 * change reruns Search, which rebuilds the whole list from ShoppingSession.Products. The
 * new-product item opens a product editor and refreshes the list when it closes with OK. Callers
 * read SelectedProductIds after the dialog closes, and a close with no result set is turned into
 * OK. Showing or hiding the soft keyboard resizes the main panel so the grid stays above it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

using RALVOVIA.Windows.Forms;
using RALVOVIA.Shopping.Engine;

namespace RALVOVIA.Shopping
{
	public class ProductSelectorDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private RALVOVIA.Windows.Forms.A6TextBox txtSearch;
		private ProductSelectorGrid grid;
		private CategoryCombo categoryCombo;
		private A6Watermark a6Watermark1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuNewProduct;
		private System.Windows.Forms.MenuItem mnuDone;
		private FormSubTitle formSubTitle1;
		private A6Watermark a6Watermark2;
		/// <summary>
		/// Its EnabledChanged handler docks and resizes mainPanel, so changing Enabled also changes
		/// the layout.
		/// </summary>
		public InputPanel input;
		private Panel mainPanel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductSelectorDialog));
			txtSearch = new RALVOVIA.Windows.Forms.A6TextBox();
			a6Watermark1 = new RALVOVIA.Windows.Forms.A6Watermark();
			mainMenu1 = new MainMenu();
			mnuNewProduct = new MenuItem();
			mnuDone = new MenuItem();
			formSubTitle1 = new FormSubTitle();
			categoryCombo = new CategoryCombo();
			grid = new ProductSelectorGrid();
			a6Watermark2 = new RALVOVIA.Windows.Forms.A6Watermark();
			input = new Microsoft.WindowsCE.Forms.InputPanel();
			mainPanel = new Panel();
			mainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtSearch
			// 
			resources.ApplyResources(txtSearch, "txtSearch");
			txtSearch.Name = "txtSearch";
			txtSearch.TextChanged += new EventHandler(txtSearch_TextChanged);
			// 
			// a6Watermark1
			// 
			resources.ApplyResources(a6Watermark1, "a6Watermark1");
			a6Watermark1.Name = "a6Watermark1";
			a6Watermark1.OriginalImage = ((System.Drawing.Image)(resources.GetObject("a6Watermark1.OriginalImage")));
			a6Watermark1.TabStop = false;
			// 
			// mainMenu1
			// 
			mainMenu1.MenuItems.Add(mnuNewProduct);
			mainMenu1.MenuItems.Add(mnuDone);
			// 
			// mnuNewProduct
			// 
			resources.ApplyResources(mnuNewProduct, "mnuNewProduct");
			mnuNewProduct.Click += new EventHandler(mnuNewProduct_Click);
			// 
			// mnuDone
			// 
			resources.ApplyResources(mnuDone, "mnuDone");
			mnuDone.Click += new EventHandler(mnuDone_Click);
			// 
			// formSubTitle1
			// 
			resources.ApplyResources(formSubTitle1, "formSubTitle1");
			formSubTitle1.ForeColor = System.Drawing.SystemColors.Highlight;
			formSubTitle1.Name = "formSubTitle1";
			formSubTitle1.TabStop = false;
			// 
			// categoryCombo
			// 
			categoryCombo.Alignment = RALVOVIA.Windows.Forms.ImageComboAlignment.Right;
			categoryCombo.AllowAllCategoriesItem = true;
			resources.ApplyResources(categoryCombo, "categoryCombo");
			categoryCombo.BackColor = System.Drawing.Color.White;
			categoryCombo.Category = RALVOVIA.Shopping.Engine.Category.All;
			categoryCombo.Editable = true;
			categoryCombo.Name = "categoryCombo";
			categoryCombo.SelectionChanged += new EventHandler(category_SelectionChanged);
			categoryCombo.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(grid_DrawBackground);
			// 
			// grid
			// 
			resources.ApplyResources(grid, "grid");
			grid.ApplyFormatingToSortedColumn = true;
			grid.BackColor = System.Drawing.Color.White;
			grid.CellHorizontalPadding = 2;
			grid.DrawHeaders = true;
			grid.DrawSeparators = true;
			grid.List = null;
			grid.Name = "grid";
			grid.Origin = 0;
			grid.SelColumn = 0;
			grid.SelectWholeLines = true;
			grid.SelLine = 0;
			grid.SortColumn = 2;
			grid.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
			grid.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(grid_DrawBackground);
			// 
			// a6Watermark2
			// 
			resources.ApplyResources(a6Watermark2, "a6Watermark2");
			a6Watermark2.Name = "a6Watermark2";
			a6Watermark2.OriginalImage = ((System.Drawing.Image)(resources.GetObject("a6Watermark2.OriginalImage")));
			a6Watermark2.TabStop = false;
			// 
			// input
			// 
			input.EnabledChanged += new EventHandler(input_EnabledChanged);
			// 
			// mainPanel
			// 
			resources.ApplyResources(mainPanel, "mainPanel");
			mainPanel.Controls.Add(this.a6Watermark1);
			mainPanel.Controls.Add(this.categoryCombo);
			mainPanel.Controls.Add(this.txtSearch);
			mainPanel.Controls.Add(this.grid);
			mainPanel.Controls.Add(this.a6Watermark2);
			mainPanel.Name = "mainPanel";
			// 
			// ProductSelectorDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(mainPanel);
			this.Controls.Add(formSubTitle1);
			this.Menu = mainMenu1;
			this.Name = "ProductSelectorDialog";
			mainPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public ProductSelectorDialog() {
			InitializeComponent();
			// Starts with the keyboard hidden, so the panel fills the form.
			input.Enabled = false;
			Search();
			this.grid.HeaderClicked += new RALVOVIA.Windows.Forms.A6Grid.HeaderClickedDelegate(grid_HeaderClicked);
			grid.Focus();
			Search();
		}

		public List<int> SelectedProductIds {
			get {
				return grid.SelectedProductsIds;
			}
		}

		protected override void OnClosing(CancelEventArgs e) {
			// The device's title-bar ok closes a dialog with OK; a desktop close box leaves None here.
			if (DialogResult == DialogResult.None) DialogResult = DialogResult.OK;
			base.OnClosing(e);
			// Hides the soft keyboard once the dialog is closing.
			input.Enabled = false;
		}

		private void Search() {
			List<Product> list = new List<Product>(ShoppingSession.Products);

			// Walks backwards so RemoveAt never shifts an item that has not been checked yet.
			for (int i = list.Count - 1; i >= 0; i--) {
				Product p = list[i];
				// Category.All skips the category filter and empty search text skips the name
				// filter; "mil" keeps "Milk" since both sides are uppercased.
				if (categoryCombo.Category != RALVOVIA.Shopping.Engine.Category.All &&
					p.Category != categoryCombo.Category) {
					list.RemoveAt(i);
				} else if (txtSearch.Text.Length > 0 &&
							p.Name.ToUpper().IndexOf(txtSearch.Text.ToUpper()) == -1) {
					list.RemoveAt(i);
				}
			}

			list.Sort(delegate(Product a, Product b) 
			{
				int comp;
				// Column 1 sorts by category; any other column, including the designer default of
				// 2, sorts by name.
				switch (grid.SortColumn) {
					case 1:
						comp = a.Category.CompareTo(b.Category);
						break;
					default:
						comp = a.Name.CompareTo(b.Name);
						break;
				}
				// Descending just negates the ascending comparison.
				if (grid.SortDirection == ListSortDirection.Descending) comp = -comp;
				return comp;
			}
			);

			grid.List = list;
		}

		private void category_SelectionChanged(object sender, EventArgs e) {
			Search();
		}

		private void txtSearch_TextChanged(object sender, EventArgs e) {
			Search();
		}

		private Product SelectedProduct {
			get {
				return grid.List[grid.SelLine] as Product;
			}
		}
		
		private void grid_HeaderClicked() {
			Search();
		}
		
		private void mnuDone_Click(object sender, EventArgs e) {
			this.DialogResult = DialogResult.OK;
		}

		private void mnuNewProduct_Click(object sender, EventArgs e) {
			// The editor gets a new empty Product; on OK, Search reloads from
			// ShoppingSession.Products so whatever the editor stored there shows up.
			using (ProductDialog productDialog = new ProductDialog(Owner, new RALVOVIA.Shopping.Engine.Product())) {
				if (productDialog.ShowDialog() == DialogResult.OK) {
					Search();
				}
			}
		}

		private void grid_DrawBackground(Graphics g, Rectangle bounds) {
			a6Watermark2.DrawInForm(g, bounds);
		}

		private void input_EnabledChanged(object sender, EventArgs e) {
			try {
				if (input.Enabled) {
					mainPanel.Dock = DockStyle.Top;
					// Fits the panel above the keyboard, e.g. a visible desktop 188 high with the
					// panel at top 20 gives a height of 168.
					mainPanel.Height = input.VisibleDesktop.Height - mainPanel.Top;
				} else {
					mainPanel.Dock = DockStyle.Fill;
				}
			}
			catch {
			}
		}
	}
}
