/*
 * A form that lists shopping lists in a grid filtered by a search box and a show-completed
 * checkbox. Editing the search text, toggling the checkbox, or saving a new list with OK reruns
 * Search, which passes both filters to the grid. The menu and context menu share the delete and
 * clone handlers. These edit the grid's list in place and then call Calibrate. The checkbox state
 * is saved to Options. When the input panel appears, the main panel is shrunk to the visible
 * desktop.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Shopping.Engine;
using RALVOVIA.Shopping.Properties;
namespace RALVOVIA.Shopping
{
	public class ShoppingListsForm : Form
	{
		ShoppingListGrid grid;
		RALVOVIA.Windows.Forms.A6Watermark a6Watermark1;
		MainMenu mainMenu1;
		MenuItem mnuNew;
		MenuItem mnuMenu;
		MenuItem mniDelete;
		MenuItem mniClone;
		MenuItem menuItem5;
		MenuItem mniProducts;
		MenuItem menuItem6;
		MenuItem mniAbout;
		MenuItem mniExit;
		public InputPanel input;
		RALVOVIA.Windows.Forms.A6Watermark a6Watermark2;
		RALVOVIA.Windows.Forms.A6TextBox txtSearch;
		Panel mainPanel;
		ContextMenu contextMenu1;
		MenuItem cmiDelete;
		MenuItem cmiClone;
		RALVOVIA.Windows.Forms.A6CheckBox chkShowCompleted;

		#region Constructor
		public ShoppingListsForm(Form ownerForm)
		{
			InitializeComponent();

			this.Visible = false;
			this.Owner = ownerForm;

			// Both the checkbox and the completed column start from the saved option before the
			// first Search.
			chkShowCompleted.Checked = Options.ShowCompletedShoppingLists;
			grid.CompleteColumnVisible = Options.ShowCompletedShoppingLists;

			Search();
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShoppingListsForm));
			this.grid = new RALVOVIA.Shopping.ShoppingListGrid();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.cmiDelete = new System.Windows.Forms.MenuItem();
			this.cmiClone = new System.Windows.Forms.MenuItem();
			this.a6Watermark1 = new RALVOVIA.Windows.Forms.A6Watermark();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mniDelete = new System.Windows.Forms.MenuItem();
			this.mniClone = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.mniProducts = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mniAbout = new System.Windows.Forms.MenuItem();
			this.mniExit = new System.Windows.Forms.MenuItem();
			this.input = new Microsoft.WindowsCE.Forms.InputPanel();
			this.a6Watermark2 = new RALVOVIA.Windows.Forms.A6Watermark();
			this.txtSearch = new RALVOVIA.Windows.Forms.A6TextBox();
			this.chkShowCompleted = new RALVOVIA.Windows.Forms.A6CheckBox();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.mainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// grid
			// 
			this.grid.ApplyFormatingToSortedColumn = true;
			this.grid.BackColor = System.Drawing.Color.White;
			this.grid.CellHorizontalPadding = 2;
			this.grid.CompleteColumnVisible = true;
			this.grid.ContextMenu = this.contextMenu1;
			resources.ApplyResources(this.grid, "grid");
			this.grid.DrawHeaders = true;
			this.grid.DrawSeparators = true;
			this.grid.List = null;
			this.grid.Name = "grid";
			this.grid.Origin = 0;
			this.grid.SelColumn = 0;
			this.grid.SelectWholeLines = true;
			this.grid.SelLine = 0;
			this.grid.SortColumn = 0;
			this.grid.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
			this.grid.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.a6Grid1_DrawBackground);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.Add(this.cmiDelete);
			this.contextMenu1.MenuItems.Add(this.cmiClone);
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// cmiDelete
			// 
			resources.ApplyResources(this.cmiDelete, "cmiDelete");
			this.cmiDelete.Click += new System.EventHandler(this.mniDelete_Click);
			// 
			// cmiClone
			// 
			resources.ApplyResources(this.cmiClone, "cmiClone");
			this.cmiClone.Click += new System.EventHandler(this.mniClone_Click);
			// 
			// a6Watermark1
			// 
			resources.ApplyResources(this.a6Watermark1, "a6Watermark1");
			this.a6Watermark1.Name = "a6Watermark1";
			this.a6Watermark1.OriginalImage = ((System.Drawing.Image)(resources.GetObject("a6Watermark1.OriginalImage")));
			this.a6Watermark1.TabStop = false;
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
			this.mnuMenu.MenuItems.Add(this.mniDelete);
			this.mnuMenu.MenuItems.Add(this.mniClone);
			this.mnuMenu.MenuItems.Add(this.menuItem5);
			this.mnuMenu.MenuItems.Add(this.mniProducts);
			this.mnuMenu.MenuItems.Add(this.menuItem6);
			this.mnuMenu.MenuItems.Add(this.mniAbout);
			this.mnuMenu.MenuItems.Add(this.mniExit);
			resources.ApplyResources(this.mnuMenu, "mnuMenu");
			this.mnuMenu.Popup += new System.EventHandler(this.mnuMenu_Popup);
			// 
			// mniDelete
			// 
			resources.ApplyResources(this.mniDelete, "mniDelete");
			this.mniDelete.Click += new System.EventHandler(this.mniDelete_Click);
			// 
			// mniClone
			// 
			resources.ApplyResources(this.mniClone, "mniClone");
			this.mniClone.Click += new System.EventHandler(this.mniClone_Click);
			// 
			// menuItem5
			// 
			resources.ApplyResources(this.menuItem5, "menuItem5");
			// 
			// mniProducts
			// 
			resources.ApplyResources(this.mniProducts, "mniProducts");
			this.mniProducts.Click += new System.EventHandler(this.mniProducts_Click);
			// 
			// menuItem6
			// 
			resources.ApplyResources(this.menuItem6, "menuItem6");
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
			// input
			// 
			this.input.EnabledChanged += new System.EventHandler(this.input_EnabledChanged);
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
			// chkShowCompleted
			// 
			resources.ApplyResources(this.chkShowCompleted, "chkShowCompleted");
			this.chkShowCompleted.Checked = true;
			this.chkShowCompleted.Name = "chkShowCompleted";
			this.chkShowCompleted.State = System.Windows.Forms.CheckState.Checked;
			this.chkShowCompleted.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.a6Grid1_DrawBackground);
			this.chkShowCompleted.CheckStateChanged += new System.EventHandler(this.chkShowCompleted_CheckStateChanged);
			// 
			// mainPanel
			// 
			this.mainPanel.Controls.Add(this.chkShowCompleted);
			this.mainPanel.Controls.Add(this.txtSearch);
			this.mainPanel.Controls.Add(this.a6Watermark2);
			this.mainPanel.Controls.Add(this.grid);
			this.mainPanel.Controls.Add(this.a6Watermark1);
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Name = "mainPanel";
			// 
			// ShoppingListsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.mainPanel);
			this.Menu = this.mainMenu1;
			this.Name = "ShoppingListsForm";
			this.mainPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event
		void mnuNew_Click(object sender, EventArgs e)
		{
			// The dialog gets a fresh ShoppingList, and the grid is refreshed only when the dialog
			// returns OK.
			using (ShoppingListDialog dlg = new ShoppingListDialog(this.Owner, new ShoppingList()))
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					Search();
				}
			}
			this.BringToFront();
		}
		void mniDelete_Click(object sender, EventArgs e)
		{
			// Button2, No, is the default, so accepting the default keeps the list.
			if (MessageBox.Show(Resources.DeleteShoppingList, Resources.DeleteShoppingListTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;
			(grid.SelectedObject as ShoppingList).Delete();
			// After the stored list is deleted, its row is removed at the selected index, and
			// Calibrate updates the grid.
			this.grid.List.RemoveAt(this.grid.SelLine);
			this.grid.Calibrate();
		}
		void mniClone_Click(object sender, EventArgs e)
		{
			ShoppingList clone = (grid.SelectedObject as ShoppingList).Clone();
			// The clone goes just below the original, and the selection moves down onto it.
			this.grid.List.Insert(this.grid.SelLine + 1, clone);
			this.grid.SelLine++;
			this.grid.Calibrate();
		}
		void mniProducts_Click(object sender, EventArgs e)
		{
			(Owner as MainForm).SwitchToProducts();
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
			this.Owner.Close();
		}
		void txtSearch_TextChanged(object sender, EventArgs e)
		{
			Search();
		}
		void chkShowCompleted_CheckStateChanged(Object sender, EventArgs e)
		{
			Search();
			// The chained assignment copies the checkbox value to the column visibility and to the
			// saved option.
			Options.ShowCompletedShoppingLists = grid.CompleteColumnVisible = chkShowCompleted.Checked;
		}
		#endregion

		#region Search
		void Search()
		{
			grid.Search(txtSearch.Text, chkShowCompleted.Checked);
		}
		#endregion

		#region Events

		void input_EnabledChanged(object sender, EventArgs e)
		{
			// Any exception raised while resizing is swallowed, and the panel keeps its current
			// layout.
			try
			{
				if (input.Enabled)
				{
					mainPanel.Dock = System.Windows.Forms.DockStyle.Top;
					// For example, with a visible desktop 200 pixels high and the panel top at 0,
					// the panel becomes 200 pixels high and ends above the input panel.
					mainPanel.Height = input.VisibleDesktop.Height - mainPanel.Top;
				}
				else
				{
					mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
				}
			}
			catch
			{
				;
			}
		}
		void mnuMenu_Popup(object sender, EventArgs e)
		{
			// With an empty list, delete and clone are disabled, so their handlers never run
			// without a selected row.
			this.mniDelete.Enabled = this.grid.List.Count != 0;
			this.mniClone.Enabled = this.grid.List.Count != 0;
		}
		void contextMenu1_Popup(object sender, EventArgs e)
		{
			this.cmiDelete.Enabled = this.grid.List.Count != 0;
			this.cmiClone.Enabled = this.grid.List.Count != 0;
		}
		void cmiEdit_Click(object sender, EventArgs e)
		{
			using (ShoppingListDialog dlg = new ShoppingListDialog(this.TopLevelControl as Form, grid.SelectedObject as ShoppingList))
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					Search();
				}
			}
			this.BringToFront();
		}
		#endregion

		private void a6Grid1_DrawBackground(Graphics g, Rectangle bounds)
		{
			// Both the grid and the checkbox draw the same watermark as their background.
			this.a6Watermark1.DrawInForm(g, bounds);
		}
	}
}
