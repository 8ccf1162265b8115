/*
 * Edits one shopping list: its name, date, completed flag, note and items. The constructor copies
 * the list into the controls. Closing with any result but Cancel writes them back through
 * SaveRecord, which creates a new list or updates an existing one; a blank name keeps the dialog
 * open. Adding items first saves a new list, then creates one item per chosen product. Deleting
 * the list clears mEditedList so that closing skips the save, and the total is re-read after item
 * changes and on the grid's TotalChanged event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Shopping.Engine;
using Microsoft.WindowsCE.Forms;

using RALVOVIA.Shopping.Properties;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Shopping
{
	public class ShoppingListDialog : System.Windows.Forms.Form
	{
		#region Private Members

		private ShoppingList mEditedList;

		private System.ComponentModel.IContainer components;
		private A6TextBox notes;
		private ShoppingListItemsGrid grid;
		private A6Label lblTotal;
		private A6Label lblDate;
		private A6TextBox txtName;
		private A6TabControl tabs;
		private TabPage tabSummary;
		private TabPage tabNotes;
		private MainMenu mainMenu1;
		private MenuItem mnuNewItem;
		private MenuItem mnuMenu;
		private MenuItem mniDelete;
		private System.Windows.Forms.MenuItem mniDeleteItem;
		private Microsoft.WindowsCE.Forms.InputPanel input;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mniCancel;
		private ContextMenu contextMenuListItem;
		private MenuItem cmiDeleteItem;
		private Panel panel1;
		private Label label1;
		private A6CheckBox chkCompleted;
		private A6Watermark a6Watermark1;
		private MenuItem cmiOpenItemProduct;
		private MenuItem mniOpenItemProduct;
		private MenuItem menuItem2;

		#endregion Private Members

		#region Constructor

		public ShoppingListDialog(
			System.Windows.Forms.Form ownerForm,
			ShoppingList shoppingList)
		{
			this.InitializeComponent();
			// The input panel starts off; its EnabledChanged handler sizes the tab control to fit.
			this.input.Enabled = false;

			this.Owner = ownerForm;
			this.mEditedList = shoppingList;

			this.txtName.Text =
				(this.mEditedList.IsNew
				? Resources.Untitled
				: this.mEditedList.Name);

			this.lblDate.Text = this.mEditedList.Date.ToShortDateString();
			this.chkCompleted.Checked = this.mEditedList.Completed;

			this.notes.Text = this.mEditedList.Note;

			UpdateTotalOnScreen();

			this.tabs.SelectedIndex = 0;

			this.grid.ShoppingList = this.mEditedList;
			this.grid.SelLine = 0;
			this.grid.SelColumn = 3;

			// A new list gets focus on the name with the placeholder selected, so typing replaces
			// it.
			if (this.mEditedList.IsNew)
			{
				this.txtName.Focus();
				this.txtName.SelectAll();
			}
			else
			{
				this.grid.Focus();
			}
		}
		#endregion Constructor

		#region Methods

		protected override void OnClosing(CancelEventArgs e)
		{
			// The base handlers run before the save, so they see the close before any record is
			// written.
			// The device's title-bar ok closes a dialog with OK; a desktop close box leaves None here.
			if (DialogResult == DialogResult.None) DialogResult = DialogResult.OK;
			base.OnClosing(e);

			this.input.Enabled = false;

			// avoid save if cancel
			if (this.DialogResult == System.Windows.Forms.DialogResult.Cancel
				|| this.mEditedList == null)
			{
				return;
			}

			// if save failed, cancel the close
			if (!this.SaveRecord())
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Returns false and leaves the list unchanged when the trimmed name is empty. Otherwise it
		/// copies the trimmed name and note and the completed flag into the list, then creates the
		/// list in the session database if it is new or updates it if not.
		/// </summary>
		private bool SaveRecord()
		{
			// check name is not blank
			if (this.txtName.Text.Trim().Length == 0)
			{
				MessageBox.Show(Resources.MissingName,
					Resources.MissingNameTitle, MessageBoxButtons.OK,
					MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

				return false;
			}

			this.mEditedList.Name = this.txtName.Text.Trim();
			this.mEditedList.Note = this.notes.Text.Trim();
			this.mEditedList.Completed = this.chkCompleted.Checked;

			if (this.mEditedList.IsNew)
			{
				this.mEditedList.Create(
					ShoppingSession.Database);
			}
			else
			{
				this.mEditedList.Update();
			}

			return true;
		}

		private void RefreshList()
		{
			this.grid.List = this.mEditedList.Items;
			this.UpdateTotalOnScreen();
		}

		#endregion Methods

		#region Event handling

		private void mnuNewItem_Click(object sender, EventArgs e)
		{
			// if list is new, save it
			if (this.mEditedList.IsNew)
			{
				// if save fails, return
				if (!this.SaveRecord())
				{
					return;
				}
			}

			// enter the product selector
			using (ProductSelectorDialog f = new ProductSelectorDialog())
			{
				if (f.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}

				// Each selected id becomes its own item and is written to the database at once;
				// the grid and total reload after the loop.
				foreach (int id in f.SelectedProductIds)
				{
					ShoppingListItem item = new ShoppingListItem(
						this.mEditedList, id);

					item.Create(ShoppingSession.Database);
				}

				RefreshList();
			}
		}

		private void input_EnabledChanged(object sender, EventArgs e)
		{
			try
			{
				if (input.Enabled)
				{
					// With the input panel up, the tabs end at the bottom of the visible desktop;
					// otherwise they fill the client area. Any exception here is swallowed, and
					// the height stays as it was.
					tabs.Height = input.VisibleDesktop.Height -
						tabs.Top + 1;
				}
				else
				{
					tabs.Height = this.ClientRectangle.Height -
						this.tabs.Top + 1;
				}
			}
			catch { }
		}

		private void mniCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void mniDeleteItem_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(Resources.DeleteItem,
				Resources.DeleteItemTitle, MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) ==
					DialogResult.No)
			{
				return;
			}

			// The line index is kept so that the selection stays at the same position after the
			// reload.
			int line = this.grid.SelLine;

			(this.grid.SelectedObject as ShoppingListItem).Delete();
			this.RefreshList();

			this.grid.SelLine = line;
		}

		private void mnuMenu_Popup(object sender, EventArgs e)
		{
			// Item commands are offered only on the summary tab and only when the grid has rows,
			// since both act on the selected item.
			this.mniDeleteItem.Enabled =
				this.tabs.SelectedIndex == 0
				&& this.grid.List.Count != 0;
			this.mniOpenItemProduct.Enabled =
				this.tabs.SelectedIndex == 0
				&& this.grid.List.Count != 0;
		}

		private void mniDelete_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(Resources.DeleteShoppingList,
				Resources.DeleteShoppingListTitle, MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) ==
					DialogResult.No)
			{
				return;
			}

			// A new list was never stored, so only a saved one is deleted. Clearing the field then
			// makes OnClosing skip the save when OK closes the dialog.
			if (!this.mEditedList.IsNew)
			{
				this.mEditedList.Delete();
			}

			this.mEditedList = null;

			this.DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// The context-menu entry runs the same confirm-and-delete path as the main menu.
		/// </summary>
		private void cmiDeleteItem_Click(object sender, EventArgs e)
		{
			this.mniDeleteItem_Click(sender, e);
		}

		private void mniOpenItemProduct_Click(object sender, EventArgs e)
		{
			Product product =
				(this.grid.SelectedObject as ShoppingListItem).Product;

			using (ProductDialog f = new ProductDialog(
				(Form)this.TopLevelControl, product))
			{
				f.ShowDialog();

				// Reloads the items after the product dialog so that edits to the product show in
				// the grid.
				RefreshList();
				UpdateTotalOnScreen();
			}
		}

		private void cmiOpenItemProduct_Click(object sender, EventArgs e)
		{
			this.mniOpenItemProduct_Click(sender, e);
		}

		private void UpdateTotalOnScreen()
		{
			// ReRead runs before Total is read so the label reflects items created or deleted
			// since the last refresh; the total shows two decimals, so 12.5 appears as 12.50.
			this.mEditedList.ReRead();
			this.lblTotal.Text = this.mEditedList.Total.ToString("0.00");
		}

		private void grid_DrawBackground(Graphics g, Rectangle bounds)
		{
			// The watermark paints behind the grid, the labels and the check box, all of which
			// route their background drawing here.
			this.a6Watermark1.DrawInForm(g, bounds);
		}
		#endregion Event handling

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion Dispose

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(ShoppingListDialog));
			this.tabs = new RALVOVIA.Windows.Forms.A6TabControl();
			this.tabSummary = new System.Windows.Forms.TabPage();
			this.chkCompleted = new RALVOVIA.Windows.Forms.A6CheckBox();
			this.lblTotal = new RALVOVIA.Windows.Forms.A6Label();
			this.lblDate = new RALVOVIA.Windows.Forms.A6Label();
			this.grid = new RALVOVIA.Shopping.ShoppingListItemsGrid();
			this.contextMenuListItem = new System.Windows.Forms.ContextMenu();
			this.cmiDeleteItem = new System.Windows.Forms.MenuItem();
			this.cmiOpenItemProduct = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.txtName = new RALVOVIA.Windows.Forms.A6TextBox();
			this.a6Watermark1 = new RALVOVIA.Windows.Forms.A6Watermark();
			this.tabNotes = new System.Windows.Forms.TabPage();
			this.notes = new RALVOVIA.Windows.Forms.A6TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuNewItem = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mniDeleteItem = new System.Windows.Forms.MenuItem();
			this.mniOpenItemProduct = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mniDelete = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mniCancel = new System.Windows.Forms.MenuItem();
			this.input = new Microsoft.WindowsCE.Forms.InputPanel();
			this.tabs.SuspendLayout();
			this.tabSummary.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabNotes.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			resources.ApplyResources(this.tabs, "tabs");
			this.tabs.Controls.Add(this.tabSummary);
			this.tabs.Controls.Add(this.tabNotes);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			// 
			// tabSummary
			// 
			resources.ApplyResources(this.tabSummary, "tabSummary");
			this.tabSummary.Controls.Add(this.chkCompleted);
			this.tabSummary.Controls.Add(this.lblTotal);
			this.tabSummary.Controls.Add(this.lblDate);
			this.tabSummary.Controls.Add(this.grid);
			this.tabSummary.Controls.Add(this.panel1);
			this.tabSummary.Controls.Add(this.a6Watermark1);
			this.tabSummary.Name = "tabSummary";
			// 
			// chkCompleted
			// 
			resources.ApplyResources(this.chkCompleted, "chkCompleted");
			this.chkCompleted.Checked = false;
			this.chkCompleted.ForeColor = System.Drawing.SystemColors.WindowText;
			this.chkCompleted.Name = "chkCompleted";
			this.chkCompleted.State = System.Windows.Forms.CheckState.Unchecked;
			this.chkCompleted.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.grid_DrawBackground);
			// 
			// lblTotal
			// 
			resources.ApplyResources(this.lblTotal, "lblTotal");
			this.lblTotal.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lblTotal.Name = "lblTotal";
			this.lblTotal.TabStop = false;
			this.lblTotal.TextAlign = RALVOVIA.Windows.Forms.Alignment.MiddleRight;
			this.lblTotal.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.grid_DrawBackground);
			// 
			// lblDate
			// 
			resources.ApplyResources(this.lblDate, "lblDate");
			this.lblDate.Name = "lblDate";
			this.lblDate.TabStop = false;
			this.lblDate.TextAlign = RALVOVIA.Windows.Forms.Alignment.TopLeft;
			this.lblDate.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.grid_DrawBackground);
			// 
			// grid
			// 
			resources.ApplyResources(this.grid, "grid");
			this.grid.ApplyFormatingToSortedColumn = true;
			this.grid.BackColor = System.Drawing.Color.White;
			this.grid.CellHorizontalPadding = 2;
			this.grid.ContextMenu = this.contextMenuListItem;
			this.grid.DrawHeaders = true;
			this.grid.DrawSeparators = true;
			this.grid.List = null;
			this.grid.Name = "grid";
			this.grid.Origin = 0;
			this.grid.SelColumn = 0;
			this.grid.SelectWholeLines = false;
			this.grid.SelLine = 0;
			this.grid.ShoppingList = null;
			this.grid.SortColumn = 0;
			this.grid.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
			this.grid.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.grid_DrawBackground);
			this.grid.TotalChanged += new RALVOVIA.Shopping.ShoppingListItemsGrid.TotalChangedDelegate(this.UpdateTotalOnScreen);
			// 
			// contextMenuListItem
			// 
			this.contextMenuListItem.MenuItems.Add(this.cmiDeleteItem);
			this.contextMenuListItem.MenuItems.Add(this.cmiOpenItemProduct);
			// 
			// cmiDeleteItem
			// 
			resources.ApplyResources(this.cmiDeleteItem, "cmiDeleteItem");
			this.cmiDeleteItem.Click += new System.EventHandler(this.cmiDeleteItem_Click);
			// 
			// cmiOpenItemProduct
			// 
			resources.ApplyResources(this.cmiOpenItemProduct, "cmiOpenItemProduct");
			this.cmiOpenItemProduct.Click += new System.EventHandler(this.cmiOpenItemProduct_Click);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.txtName);
			this.panel1.Name = "panel1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.SystemColors.Highlight;
			this.label1.Name = "label1";
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.BackColor = System.Drawing.Color.White;
			this.txtName.Name = "txtName";
			// 
			// a6Watermark1
			// 
			resources.ApplyResources(this.a6Watermark1, "a6Watermark1");
			this.a6Watermark1.Name = "a6Watermark1";
			this.a6Watermark1.OriginalImage = ((System.Drawing.Image)(resources.GetObject("a6Watermark1.OriginalImage")));
			this.a6Watermark1.TabStop = false;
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
			this.mainMenu1.MenuItems.Add(this.mnuNewItem);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			// 
			// mnuNewItem
			// 
			resources.ApplyResources(this.mnuNewItem, "mnuNewItem");
			this.mnuNewItem.Click += new System.EventHandler(this.mnuNewItem_Click);
			// 
			// mnuMenu
			// 
			resources.ApplyResources(this.mnuMenu, "mnuMenu");
			this.mnuMenu.MenuItems.Add(this.mniDeleteItem);
			this.mnuMenu.MenuItems.Add(this.mniOpenItemProduct);
			this.mnuMenu.MenuItems.Add(this.menuItem2);
			this.mnuMenu.MenuItems.Add(this.mniDelete);
			this.mnuMenu.MenuItems.Add(this.menuItem1);
			this.mnuMenu.MenuItems.Add(this.mniCancel);
			this.mnuMenu.Popup += new System.EventHandler(this.mnuMenu_Popup);
			// 
			// mniDeleteItem
			// 
			resources.ApplyResources(this.mniDeleteItem, "mniDeleteItem");
			this.mniDeleteItem.Click += new System.EventHandler(this.mniDeleteItem_Click);
			// 
			// mniOpenItemProduct
			// 
			resources.ApplyResources(this.mniOpenItemProduct, "mniOpenItemProduct");
			this.mniOpenItemProduct.Click += new System.EventHandler(this.mniOpenItemProduct_Click);
			// 
			// menuItem2
			// 
			resources.ApplyResources(this.menuItem2, "menuItem2");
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
			// ShoppingListDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tabs);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Menu = this.mainMenu1;
			this.Name = "ShoppingListDialog";
			this.tabs.ResumeLayout(false);
			this.tabSummary.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.tabNotes.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
