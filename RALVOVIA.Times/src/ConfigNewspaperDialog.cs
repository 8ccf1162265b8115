/*
 * Shows the news sections stored in NewsSession.Database as a title-sorted list, and lets the user
 * create, edit and delete sections and import or export OPML. Every action that can change
 * sections ends by calling RefreshSectionListView, which rebuilds the whole list from the database
 * instead of patching items. Create, edit, delete and a successful file import also call
 * Globals.ResetSortedSections first. Edit and delete recover the section from the Tag of the first
 * selected list item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;
using System.Collections.Generic;

namespace RALVOVIA.Times
{
	public class ConfigNewspaperDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private MainMenu mainMenu1;
		private MenuItem mnuNewSection;
		private MenuItem mnuMenu;
		private DialogSubtitle dialogSubtitle1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private ListView lsvSections;
		private ColumnHeader columnHeader1;
		private MenuItem mniEditSection;
		private MenuItem mniDeleteSection;
		private ImageList imageList1;
		private MenuItem menuItem1;
		private MenuItem mniImportOPML;
		private MenuItem mniExportOPML;
		private SaveFileDialog OMPLExportDlg;
		private MenuItem mniImportOpmlFile;
		private MenuItem mniImportOpmlUrl;
		private MenuItem mniImportBlogline;

		public ConfigNewspaperDialog()
		{
			Cursor.Current = Cursors.WaitCursor;
			
			InitializeComponent ();
			
			Cursor.Current = null;
		}
		
		/// <summary>
		/// Sets the owner, fills the list and then runs the modal loop, so the list is populated
		/// when the form first appears. Returns true only for DialogResult.OK. The form is disposed
		/// on return, so each instance can be shown only once.
		/// </summary>
		public bool ShowDialog (Form ownerForm)
		{
			using (this)
			{
				this.Owner = ownerForm;
				this.inputPanel1.Enabled = false;
				this.RefreshSectionListView ();
				using (this)
				{
					return (ShowDialog () == DialogResult.OK);
				}				
			}			
		}

		/// <summary>
		/// Clears the list and rebuilds it from the database on every call, between BeginUpdate and
		/// EndUpdate so the list is not redrawn once per item. Any exception while loading is
		/// swallowed, and the list keeps whatever items were added before the failure.
		/// </summary>
		public void RefreshSectionListView ()
		{
			Cursor.Current = Cursors.WaitCursor;
			
			lsvSections.BeginUpdate ();
			lsvSections.Items.Clear ();
			
			try
			{
				List<NewsSection> sortedSections = new List<NewsSection>(NewsSession.Database.Records<NewsSection>());
				// Orders the sections by Title with string.CompareTo, so "Sports" is listed before
				// "World".
				sortedSections.Sort(delegate(NewsSection s1, NewsSection s2) { return s1.Title.CompareTo(s2.Title); });
				
				ListViewItem theItem;
				foreach (NewsSection s in sortedSections)
				{ 			
					theItem = new ListViewItem (s.Title);
					// Index 3 is the fourth image loaded into imageList1 in InitializeComponent.
					theItem.ImageIndex = 3;
					// Keeps the NewsSection on the item so the edit and delete handlers can get it
					// back from the selection.
					theItem.Tag = s;
					// Sections for which ContainsSelectedChannel is false are drawn in gray text.
					if (!s.ContainsSelectedChannel())
					{
						theItem.ForeColor = SystemColors.GrayText;
					}

					lsvSections.Items.Add (theItem);
				}
			}
			catch {}
			
			lsvSections.EndUpdate ();

			// Selects and focuses the first item so that Edit and Delete have a target right away.
			if (lsvSections.Items.Count != 0)
			{
				lsvSections.Items[0].Selected = true;	
				lsvSections.Items[0].Focused = true;
			}
			
			Cursor.Current = null;
		}

		private void inputPanel1_EnabledChanged(object sender, System.EventArgs e)
		{
			// Adjust section list size to new client area

			lsvSections.Height = this.ClientRectangle.Height - this.dialogSubtitle1.Height + 2;
			// When the input panel is showing, the list also gives up the panel's height so its
			// lower rows are not covered.
			if (this.inputPanel1.Enabled)
			{
				lsvSections.Height -= this.inputPanel1.Bounds.Height;
			}
		}

		/// <summary>
		/// The list uses one-click activation, so a single tap opens the editor. This handler is
		/// also called with null arguments by mniEditSection_Click, which checks first that an item
		/// is selected.
		/// </summary>
		private void lsvSections_ItemActivate(object sender, EventArgs e)
		{	
			NewsSection s = (NewsSection) this.lsvSections.Items[this.lsvSections.SelectedIndices[0]].Tag;
			EditSectionDialog d = new EditSectionDialog();
			d.Edit(this, s );
			Globals.ResetSortedSections();
			this.RefreshSectionListView();
		}

		/// <summary>
		/// The header is hidden and there is one column, so setting its width to the list's client
		/// width makes each row span the full width.
		/// </summary>
		private void ConfigNewspaperDialog_Resize(object sender, System.EventArgs e)
		{
			// Reize list header to the size of list so that it stretches the column

			this.lsvSections.Columns[0].Width = this.lsvSections.ClientRectangle.Width;			
		}

		private void mnuNewSection_Click(object sender, System.EventArgs e)
		{	
			EditSectionDialog d = new EditSectionDialog();
			// The editor receives a new section whose title is Resources.Untitled.
			d.Edit(this, new NewsSection(Resources.Untitled));
			Globals.ResetSortedSections();
			this.RefreshSectionListView();
		}

		private void mniEditSection_Click(object sender, System.EventArgs e)
		{
			if (this.lsvSections.SelectedIndices.Count == 0)
			{
				ErrorMessage(Resources.MustSelectSection);
				return;
			}

			this.lsvSections_ItemActivate(null, null);
		}

		private void mniDeleteSection_Click(object sender, System.EventArgs e)
		{
			if (this.lsvSections.SelectedIndices.Count == 0)
			{
				ErrorMessage(Resources.MustSelectSection);
				return;
			}
		  	
			NewsSection s = (NewsSection) this.lsvSections.Items[this.lsvSections.SelectedIndices[0]].Tag;
			// Sections that carry a PreConfiguredId are refused with an error before any
			// confirmation is asked.
			if (s.PreConfiguredId != "")
			{
				ErrorMessage(Resources.CantDeletePreconfSection);
				return;
			}
			// The confirmation defaults to No (Button2), so an accidental confirm does not delete.
			if (YesNoMessage(string.Format(Resources.WantToDelSection, s.Title)))
			{
				s.Delete();
				Globals.ResetSortedSections();
				this.RefreshSectionListView();
			}
		}

		private void ErrorMessage (string message)
		{
			MessageBox.Show (message, "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}
		
		private bool YesNoMessage (string message)
		{
			DialogResult r = MessageBox.Show (message, "Message", 
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

			return (r == DialogResult.Yes);		
		}
	
		/// <summary>
		/// Success and failure use the same title and differ only in the message text. The
		/// exception itself is discarded.
		/// </summary>
		private void mniExportOPML_Click(object sender, System.EventArgs e)
		{
			if (OMPLExportDlg.ShowDialog() == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				
				try
				{
					OpmlFile.Export(OMPLExportDlg.FileName);	
					MessageBox.Show(Resources.ExportMsgSuccess, 
						Resources.ExportCompletedTitle, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Asterisk, 
						MessageBoxDefaultButton.Button1);
				}
				catch
				{
					MessageBox.Show(Resources.ExportMsgFail, 
						Resources.ExportCompletedTitle, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Asterisk, 
						MessageBoxDefaultButton.Button1);				
				}
			}
			
			Cursor.Current = null;
		}

		private void mniImportOpmlFile_Click(object sender, System.EventArgs e)
		{
			// OpmlImportDialog lists the files of My Documents and imports the chosen one,
			// showing the outcome itself.
			if (OpmlImportDialog.ShowOpmlImportDialog(this))
				Globals.ResetSortedSections();

			this.RefreshSectionListView();
		}

		private void mniImportOpmlUrl_Click(object sender, System.EventArgs e)
		{
			using (OpmlUrlImportDialog d = new OpmlUrlImportDialog())
			{
				// The child dialog is owned by this dialog's own owner, not by this dialog.
				d.Owner = this.Owner;
				d.ShowDialog();
				this.RefreshSectionListView();
			}
		}

		private void mniImportBlogline_Click(object sender, System.EventArgs e)
		{
			using (OpmlBloglinesImportDialog d = new OpmlBloglinesImportDialog())
			{
				d.Owner = this.Owner;
				d.ShowDialog();
				this.RefreshSectionListView();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// inputPanel1 is created without being added to components, so it has to be
				// disposed here explicitly.
				this.inputPanel1.Dispose ();
			}
			if( disposing && (components != null) )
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigNewspaperDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuNewSection = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mniEditSection = new System.Windows.Forms.MenuItem();
			this.mniDeleteSection = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mniImportOPML = new System.Windows.Forms.MenuItem();
			this.mniImportOpmlFile = new System.Windows.Forms.MenuItem();
			this.mniImportOpmlUrl = new System.Windows.Forms.MenuItem();
			this.mniExportOPML = new System.Windows.Forms.MenuItem();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.lsvSections = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.dialogSubtitle1 = new RALVOVIA.Times.DialogSubtitle();
			this.OMPLExportDlg = new System.Windows.Forms.SaveFileDialog();
			this.mniImportBlogline = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			//
			// mainMenu1
			//
			this.mainMenu1.MenuItems.Add(this.mnuNewSection);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			//
			// mnuNewSection
			//
			resources.ApplyResources(this.mnuNewSection, "mnuNewSection");
			this.mnuNewSection.Click += new System.EventHandler(this.mnuNewSection_Click);
			//
			// mnuMenu
			//
			this.mnuMenu.MenuItems.Add(this.mniEditSection);
			this.mnuMenu.MenuItems.Add(this.mniDeleteSection);
			this.mnuMenu.MenuItems.Add(this.menuItem1);
			this.mnuMenu.MenuItems.Add(this.mniImportOPML);
			this.mnuMenu.MenuItems.Add(this.mniExportOPML);
			resources.ApplyResources(this.mnuMenu, "mnuMenu");
			//
			// mniEditSection
			//
			resources.ApplyResources(this.mniEditSection, "mniEditSection");
			this.mniEditSection.Click += new System.EventHandler(this.mniEditSection_Click);
			//
			// mniDeleteSection
			//
			resources.ApplyResources(this.mniDeleteSection, "mniDeleteSection");
			this.mniDeleteSection.Click += new System.EventHandler(this.mniDeleteSection_Click);
			//
			// menuItem1
			//
			resources.ApplyResources(this.menuItem1, "menuItem1");
			//
			// mniImportOPML
			//
			this.mniImportOPML.MenuItems.Add(this.mniImportOpmlFile);
			this.mniImportOPML.MenuItems.Add(this.mniImportOpmlUrl);
			this.mniImportOPML.MenuItems.Add(this.mniImportBlogline);
			resources.ApplyResources(this.mniImportOPML, "mniImportOPML");
			//
			// mniImportOpmlFile
			//
			resources.ApplyResources(this.mniImportOpmlFile, "mniImportOpmlFile");
			this.mniImportOpmlFile.Click += new System.EventHandler(this.mniImportOpmlFile_Click);
			//
			// mniImportOpmlUrl
			//
			resources.ApplyResources(this.mniImportOpmlUrl, "mniImportOpmlUrl");
			this.mniImportOpmlUrl.Click += new System.EventHandler(this.mniImportOpmlUrl_Click);
			//
			// mniExportOPML
			//
			resources.ApplyResources(this.mniExportOPML, "mniExportOPML");
			this.mniExportOPML.Click += new System.EventHandler(this.mniExportOPML_Click);
			//
			// inputPanel1
			//
			this.inputPanel1.EnabledChanged += new System.EventHandler(this.inputPanel1_EnabledChanged);
			//
			// lsvSections
			//
			this.lsvSections.Activation = System.Windows.Forms.ItemActivation.OneClick;
			resources.ApplyResources(this.lsvSections, "lsvSections");
			this.lsvSections.Columns.Add(this.columnHeader1);
			this.lsvSections.FullRowSelect = true;
			this.lsvSections.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lsvSections.Name = "lsvSections";
			this.lsvSections.SmallImageList = this.imageList1;
			this.lsvSections.View = System.Windows.Forms.View.Details;
			this.lsvSections.ItemActivate += new System.EventHandler(this.lsvSections_ItemActivate);
			//
			// columnHeader1
			//
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			//
			// imageList1
			//
			resources.ApplyResources(this.imageList1, "imageList1");
			this.imageList1.Images.Clear();
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			//
			// dialogSubtitle1
			//
			resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
			this.dialogSubtitle1.Name = "dialogSubtitle1";
			//
			// OMPLExportDlg
			//
			resources.ApplyResources(this.OMPLExportDlg, "OMPLExportDlg");
			//
			// mniImportBlogline
			//
			resources.ApplyResources(this.mniImportBlogline, "mniImportBlogline");
			this.mniImportBlogline.Click += new System.EventHandler(this.mniImportBlogline_Click);
			//
			// ConfigNewspaperDialog
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.dialogSubtitle1);
			this.Controls.Add(this.lsvSections); 
			this.Menu = this.mainMenu1;
			this.Name = "ConfigNewspaperDialog";
			this.Resize += new System.EventHandler(this.ConfigNewspaperDialog_Resize);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
