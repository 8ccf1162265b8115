/*
 * Shows the saved bookmarks in a book control and lets the user open, delete, email or inspect
 * them from either the main menu or a context menu on the list. Both menus route to the same Click
 * handlers, and each menu's Popup handler enables its items from the current selection just before
 * the menu opens. Every action reads the selection through SelectedBookmark, and both delete
 * actions call Rebuild on the book after deleting. ShowDialog assigns a fresh BookmarksBook each
 * time and disposes the form when the dialog ends.
 */
using System;
using System.Windows.Forms;

using RALVOVIA.Information;
using RALVOVIA.Books;
using RALVOVIA.Databases;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times
{
    #region BookmarksManagerDialog

    /// <summary>
    /// Represents a dialog box that displays the bookmarks and to manage them.
    /// </summary>
    public class BookmarksManagerDialog : Form
    {
        #region Controls/Components

        /// <summary>
        /// Holds designer-created components; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;

        private MenuItem mnuDone;
		private MenuItem mnuMenu;
		private MenuItem mniDisplay;
		private MenuItem menuItem1;

		private MenuItem mniDelete;
		private MenuItem mniDeleteAll;
		private MenuItem menuItem2;
		private MenuItem mniSend;
		private MenuItem menuItem3;
        private MenuItem mniBookmarkDetails;

		private BookControl bookControl1;

        /// <summary>
        /// Context menu attached to the book control; its items mirror the main menu's and reuse
        /// the same Click handlers, so a change to a handler affects both menus.
        /// </summary>
        private ContextMenu contextMenu1;
        private MenuItem mnicDisplay;
        private MenuItem menuItem5;
        private MenuItem mnicDelete;
        private MenuItem mnicDeleteAll;
        private MenuItem menuItem9;
        private MenuItem mnicSend;
        private MenuItem menuItem8;
        private MenuItem mnicBookmarkDetails;

        #endregion

        #region Class Definition/Construction

        /// <summary>
        /// Initializes a new instance of the BookmarksManagerDialog class.
        /// </summary>
        public BookmarksManagerDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Displays the dialog box.
        /// </summary>
        /// <param name="ownerForm">The owning form for this dialog box.</param>
        public void ShowDialog(Form ownerForm)
        {
            // The form is disposed when the modal dialog ends, so an instance can be shown only
            // once and each showing needs a new BookmarksManagerDialog.
            using (this)
            {
                Owner = ownerForm;
                // A new BookmarksBook is assigned just before the dialog opens, so the list is
                // built at that moment rather than in the constructor.
                this.bookControl1.Book = new BookmarksBook();
                base.ShowDialog();
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Returns the bookmark currently selected.
        /// </summary>
        private Bookmark SelectedBookmark
        {
            get
            {
                // Yields null when nothing is selected or when the selected fragment is not a
                // BookmarkFragment, so every caller must check for null.
                BookmarkFragment selectedFrag = this.bookControl1.Book.SelectedFragment as BookmarkFragment;
                Bookmark selectedBookmark = (selectedFrag == null) ? null : selectedFrag.Bookmark;
                return selectedBookmark;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Enter opens the selected bookmark's news, the same as the Display item; the base handler
        /// is called for every key, after the viewer closes when one was shown.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Both the bookmark and its News must exist; without either, Enter does nothing.
                if (SelectedBookmark != null && SelectedBookmark.News != null)
                {
                    using (NewsViewerDialog viewerDlg = new NewsViewerDialog())
                    {
                        viewerDlg.ShowDialog(this, SelectedBookmark.News);
                    }
                }
            }
            base.OnKeyDown(e);
        }

        private void mnuDone_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult ends the modal dialog and returns control to ShowDialog, which
            // then disposes the form.
            this.DialogResult = DialogResult.OK;
        }

        private void mniDisplay_Click(object sender, System.EventArgs e)
        {
            if (SelectedBookmark != null && SelectedBookmark.News != null)
            {
                using (NewsViewerDialog viewerDlg = new NewsViewerDialog())
                {
                    viewerDlg.ShowDialog(this, SelectedBookmark.News);
                }
            }
        }

        private void mniDelete_Click(object sender, System.EventArgs e)
        {
            if (SelectedBookmark != null)
            {
                // Deletion happens only after the user answers Yes; No leaves the bookmark
                // untouched.
                if (MessageBox.Show(Resources.BookmarkDelete, Resources.BookmarksTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // An exception from Delete is discarded and Rebuild is still called.
                    try { this.SelectedBookmark.Delete(); }
                    catch { }
                    this.bookControl1.Book.Rebuild();
                }
            }
        }

        private void mniDeleteAll_Click(object sender, EventArgs e)
        {
            // With an empty list there is nothing to confirm, so the prompt is skipped.
            if (this.bookControl1.Book.Fragments.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(Resources.BookmarksDelete, Resources.BookmarksTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Every Bookmark record in the session database is deleted, not only the fragments
                // shown; an exception on one record does not stop the loop over the rest.
                foreach (Bookmark bookmark in NewsSession.Database.Records<Bookmark>())
                {
                    try { bookmark.Delete(); }
                    catch { }
                }

                this.bookControl1.Book.Rebuild();
            }
        }

        private void mniSend_Click(object sender, EventArgs e)
        {
            if (SelectedBookmark != null)
            {
                using (SendViaEmailDialog viaEmailDlg = new SendViaEmailDialog())
                {
                    viaEmailDlg.ShowDialog(this, this.SelectedBookmark.News);
                }
            }
        }

        private void mniBookmarkDetails_Click(object sender, EventArgs e)
        {
            if (this.SelectedBookmark == null)
            {
                return;
            }

            // The details dialog receives the bookmark object itself and is disposed as soon as it
            // closes.
            using (BookmarkDetailsDialog detailsDlg = new BookmarkDetailsDialog(this.SelectedBookmark))
            {
                detailsDlg.ShowDialog(this);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookmarksManagerDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuDone = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mniDisplay = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mniDelete = new System.Windows.Forms.MenuItem();
            this.mniDeleteAll = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mniSend = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.mniBookmarkDetails = new System.Windows.Forms.MenuItem();
            this.bookControl1 = new BookControl();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.mnicDisplay = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.mnicDelete = new System.Windows.Forms.MenuItem();
            this.mnicDeleteAll = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.mnicSend = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.mnicBookmarkDetails = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuDone);
            this.mainMenu1.MenuItems.Add(this.mnuMenu);
            // 
            // mnuDone
            // 
            resources.ApplyResources(this.mnuDone, "mnuDone");
            this.mnuDone.Click += new System.EventHandler(this.mnuDone_Click);
            // 
            // mnuMenu
            // 
            resources.ApplyResources(this.mnuMenu, "mnuMenu");
            this.mnuMenu.MenuItems.Add(this.mniDisplay);
            this.mnuMenu.MenuItems.Add(this.menuItem1);
            this.mnuMenu.MenuItems.Add(this.mniDelete);
            this.mnuMenu.MenuItems.Add(this.mniDeleteAll);
            this.mnuMenu.MenuItems.Add(this.menuItem2);
            this.mnuMenu.MenuItems.Add(this.mniSend);
            this.mnuMenu.MenuItems.Add(this.menuItem3);
            this.mnuMenu.MenuItems.Add(this.mniBookmarkDetails);
            this.mnuMenu.Popup += new System.EventHandler(this.mnuMenu_Popup);
            // 
            // mniDisplay
            // 
            resources.ApplyResources(this.mniDisplay, "mniDisplay");
            this.mniDisplay.Click += new System.EventHandler(this.mniDisplay_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // mniDelete
            // 
            resources.ApplyResources(this.mniDelete, "mniDelete");
            this.mniDelete.Click += new System.EventHandler(this.mniDelete_Click);
            // 
            // mniDeleteAll
            // 
            resources.ApplyResources(this.mniDeleteAll, "mniDeleteAll");
            this.mniDeleteAll.Click += new System.EventHandler(this.mniDeleteAll_Click);
            // 
            // menuItem2
            // 
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // mniSend
            // 
            resources.ApplyResources(this.mniSend, "mniSend");
            this.mniSend.Click += new System.EventHandler(this.mniSend_Click);
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // mniBookmarkDetails
            // 
            resources.ApplyResources(this.mniBookmarkDetails, "mniBookmarkDetails");
            this.mniBookmarkDetails.Click += new System.EventHandler(this.mniBookmarkDetails_Click);
            // 
            // bookControl1
            // 
            resources.ApplyResources(this.bookControl1, "bookControl1");
            this.bookControl1.ContextMenu = this.contextMenu1;
            this.bookControl1.Name = "bookControl1";
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.Add(this.mnicDisplay);
            this.contextMenu1.MenuItems.Add(this.menuItem5);
            this.contextMenu1.MenuItems.Add(this.mnicDelete);
            this.contextMenu1.MenuItems.Add(this.mnicDeleteAll);
            this.contextMenu1.MenuItems.Add(this.menuItem9);
            this.contextMenu1.MenuItems.Add(this.mnicSend);
            this.contextMenu1.MenuItems.Add(this.menuItem8);
            this.contextMenu1.MenuItems.Add(this.mnicBookmarkDetails);
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // mnicDisplay
            // 
            resources.ApplyResources(this.mnicDisplay, "mnicDisplay");
            this.mnicDisplay.Click += new System.EventHandler(this.mniDisplay_Click);
            // 
            // menuItem5
            // 
            resources.ApplyResources(this.menuItem5, "menuItem5");
            // 
            // mnicDelete
            // 
            resources.ApplyResources(this.mnicDelete, "mnicDelete");
            this.mnicDelete.Click += new System.EventHandler(this.mniDelete_Click);
            // 
            // mnicDeleteAll
            // 
            resources.ApplyResources(this.mnicDeleteAll, "mnicDeleteAll");
            this.mnicDeleteAll.Click += new System.EventHandler(this.mniDeleteAll_Click);
            // 
            // menuItem9
            // 
            resources.ApplyResources(this.menuItem9, "menuItem9");
            // 
            // mnicSend
            // 
            resources.ApplyResources(this.mnicSend, "mnicSend");
            this.mnicSend.Click += new System.EventHandler(this.mniSend_Click);
            // 
            // menuItem8
            // 
            resources.ApplyResources(this.menuItem8, "menuItem8");
            // 
            // mnicBookmarkDetails
            // 
            resources.ApplyResources(this.mnicBookmarkDetails, "mnicBookmarkDetails");
            this.mnicBookmarkDetails.Click += new System.EventHandler(this.mniBookmarkDetails_Click);
            // 
            // BookmarksManagerDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.bookControl1);
            this.Menu = this.mainMenu1;
            this.Name = "BookmarksManagerDialog";
            this.ResumeLayout(false);
		}
		#endregion

        #endregion

        private void contextMenu1_Popup(object sender, EventArgs e)
        {
            // The selection is read once so every item is enabled against the same value.
            Bookmark selectedBookmark = SelectedBookmark;

            this.mnicDisplay.Enabled = (selectedBookmark != null);
            this.mnicDelete.Enabled = (selectedBookmark != null);
            // Send also requires the reported operating system major version to be at least 5.
            this.mnicSend.Enabled = (selectedBookmark != null) && ( MobileSystem.OperatingSystem.Version.Major >= 5);
            // Delete All depends on the list having fragments, not on any selection.
            this.mnicDeleteAll.Enabled = (this.bookControl1.Book.Fragments.Count > 0);
            this.mnicBookmarkDetails.Enabled = (selectedBookmark != null);
        }


        /// <summary>
        /// Applies the same rules as contextMenu1_Popup to the main menu's items; the two must be
        /// kept in step when either changes.
        /// </summary>
        private void mnuMenu_Popup(object sender, EventArgs e)
        {
            Bookmark selectedBookmark = SelectedBookmark;

            this.mniDisplay.Enabled = (selectedBookmark != null);
            this.mniDelete.Enabled = (selectedBookmark != null);
            this.mniSend.Enabled = (selectedBookmark != null) && (MobileSystem.OperatingSystem.Version.Major >= 5);
            this.mniDeleteAll.Enabled = (this.bookControl1.Book.Fragments.Count > 0);
            this.mniBookmarkDetails.Enabled = (selectedBookmark != null);
        }

	}

    #endregion
}
