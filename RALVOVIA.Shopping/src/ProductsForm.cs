/*
 * Shows the product grid filtered by search text and category, and searches again whenever either
 * changes. The category is restored from Options on construction and saved on each change. Menu
 * items open dialogs owned by the main form, switch that form to the lists screen, or close it to
 * exit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Shopping.Engine;

namespace RALVOVIA.Shopping
{
	/// <summary>
	/// The product catalogue: products searched by name and category, sorted by a column header.
	/// </summary>
	public class ProductsForm : Form
	{
		ProductGrid grid;
		A6Watermark a6Watermark1;
		A6Watermark a6Watermark2;
		A6TextBox txtSearch;
		CategoryCombo categoryCombo;
		Panel mainPanel;
		MainMenu mainMenu1;
		MenuItem mnuNew;
		MenuItem mnuMenu;
		MenuItem mniLists;
		MenuItem menuItem1;
		MenuItem mniAbout;
		MenuItem mniExit;

		public ProductsForm(MainForm ownerForm)
		{
			InitializeComponent();
			this.Visible = false;
			this.Owner = ownerForm;
			categoryCombo.Category = Options.CurrentCategory;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductsForm));
			this.grid = new RALVOVIA.Shopping.ProductGrid();
			this.a6Watermark1 = new RALVOVIA.Windows.Forms.A6Watermark();
			this.a6Watermark2 = new RALVOVIA.Windows.Forms.A6Watermark();
			this.txtSearch = new RALVOVIA.Windows.Forms.A6TextBox();
			this.categoryCombo = new RALVOVIA.Shopping.CategoryCombo();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mniLists = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mniAbout = new System.Windows.Forms.MenuItem();
			this.mniExit = new System.Windows.Forms.MenuItem();
			this.mainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// grid
			// 
			resources.ApplyResources(this.grid, "grid");
			this.grid.BackColor = System.Drawing.Color.White;
			this.grid.CellHorizontalPadding = 2;
			this.grid.DrawHeaders = true;
			this.grid.DrawSeparators = true;
			this.grid.Name = "grid";
			this.grid.SelectWholeLines = true;
			this.grid.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.grid_DrawBackground);
			// 
			// a6Watermark1
			// 
			resources.ApplyResources(this.a6Watermark1, "a6Watermark1");
			this.a6Watermark1.Name = "a6Watermark1";
			this.a6Watermark1.OriginalImage = ((System.Drawing.Image)(resources.GetObject("a6Watermark1.OriginalImage")));
			this.a6Watermark1.TabStop = false;
			// 
			// a6Watermark2
			// 
			resources.ApplyResources(this.a6Watermark2, "a6Watermark2");
			this.a6Watermark2.Name = "a6Watermark2";
			this.a6Watermark2.OriginalImage = ((System.Drawing.Image)(resources.GetObject("a6Watermark2.OriginalImage")));
			this.a6Watermark2.TabStop = false;
			// 
			// txtSearch
			// 
			resources.ApplyResources(this.txtSearch, "txtSearch");
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
			// 
			// categoryCombo
			// 
			this.categoryCombo.Alignment = RALVOVIA.Windows.Forms.ImageComboAlignment.Right;
			this.categoryCombo.AllowAllCategoriesItem = true;
			resources.ApplyResources(this.categoryCombo, "categoryCombo");
			this.categoryCombo.BackColor = System.Drawing.Color.White;
			this.categoryCombo.Editable = true;
			this.categoryCombo.Name = "categoryCombo";
			this.categoryCombo.SelectionChanged += new System.EventHandler(this.categoryCombo_SelectionChanged);
			this.categoryCombo.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.grid_DrawBackground);
			// 
			// mainPanel
			// 
			this.mainPanel.Controls.Add(this.categoryCombo);
			this.mainPanel.Controls.Add(this.txtSearch);
			this.mainPanel.Controls.Add(this.a6Watermark2);
			this.mainPanel.Controls.Add(this.grid);
			this.mainPanel.Controls.Add(this.a6Watermark1);
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Name = "mainPanel";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuNew);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			// 
			// mnuNew
			// 
			resources.ApplyResources(this.mnuNew, "mnuNew");
			this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
			// 
			// mnuMenu
			// 
			this.mnuMenu.MenuItems.Add(this.mniLists);
			this.mnuMenu.MenuItems.Add(this.menuItem1);
			this.mnuMenu.MenuItems.Add(this.mniAbout);
			this.mnuMenu.MenuItems.Add(this.mniExit);
			resources.ApplyResources(this.mnuMenu, "mnuMenu");
			// 
			// mniLists
			// 
			resources.ApplyResources(this.mniLists, "mniLists");
			this.mniLists.Click += new System.EventHandler(this.mniLists_Click);
			// 
			// menuItem1
			// 
			resources.ApplyResources(this.menuItem1, "menuItem1");
			// 
			// mniAbout
			// 
			resources.ApplyResources(this.mniAbout, "mniAbout");
			this.mniAbout.Click += new System.EventHandler(this.mniAbout_Click);
			// 
			// mniExit
			// 
			resources.ApplyResources(this.mniExit, "mniExit");
			this.mniExit.Click += new System.EventHandler(this.mniExit_Click);
			// 
			// ProductsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.mainPanel);
			this.Menu = this.mainMenu1;
			this.Name = "ProductsForm";
			this.mainPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public void Search()
		{
			grid.Search(txtSearch.Text, categoryCombo.Category);
		}

		void mnuNew_Click(object sender, EventArgs e)
		{
			// Owned by the main form rather than this one, so BringToFront follows; the grid is
			// searched again only when the dialog returns OK.
			using (ProductDialog dlg = new ProductDialog(this.Owner, new Product()))
			{
				if (dlg.ShowDialog() == DialogResult.OK)
					Search();
			}
			this.BringToFront();
		}

		void mniLists_Click(object sender, EventArgs e)
		{
			(Owner as MainForm).SwitchToLists();
		}

		void mniAbout_Click(object sender, EventArgs e)
		{
			using (AboutDialog dlg = new AboutDialog(Owner))
			{
				dlg.ShowDialog();
			}
			this.BringToFront();
		}

		void mniExit_Click(object sender, EventArgs e)
		{
			// Closing the owner, not this form, ends the program.
			this.Owner.Close();
		}

		void txtSearch_TextChanged(object sender, EventArgs e)
		{
			Search();
		}

		void categoryCombo_SelectionChanged(object sender, EventArgs e)
		{
			Options.CurrentCategory = categoryCombo.Category;
			Search();
		}

		void grid_DrawBackground(Graphics g, Rectangle bounds)
		{
			this.a6Watermark1.DrawInForm(g, bounds);
		}
	}
}
