/*
 * Runs a modal keyword search for channels to add to a news section. The caller passes the owner
 * form and section to ShowDialog, which stores the section before showing the form. Search sends
 * the typed keywords to a ChannelSearch, then hands the results and the stored section to a second
 * dialog; OK there closes this dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	public class AddChannelsOnlineDialog : Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private RALVOVIA.Windows.Forms.A6TextBox edtKeywords;
		private System.Windows.Forms.MenuItem mnuSearch;
		private System.Windows.Forms.MenuItem mnuCancel;
		private DialogSubtitle dialogSubtitle1;
		/// <summary>
		/// Only ShowDialog(Form, NewsSection) sets this, so the search handler relies on that
		/// overload having been used.
		/// </summary>
		private NewsSection mSection;

		//[[ initialization & finalization ]]----------------------------------
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so this null check is what keeps the
			// call from throwing.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddChannelsOnlineDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuSearch = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.edtKeywords = new RALVOVIA.Windows.Forms.A6TextBox();
			this.dialogSubtitle1 = new DialogSubtitle();
			this.SuspendLayout();

			this.mainMenu1.MenuItems.Add(this.mnuSearch);
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			resources.ApplyResources(this.mnuSearch, "mnuSearch");
			this.mnuSearch.Click += new System.EventHandler(this.mnuSearch_Click);
			resources.ApplyResources(this.mnuCancel, "mnuCancel");
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources(this.edtKeywords, "edtKeywords");
			this.edtKeywords.Name = "edtKeywords";
			resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
			this.dialogSubtitle1.Name = "dialogSubtitle1";
			this.dialogSubtitle1.TabStop = false;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.dialogSubtitle1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.edtKeywords);
			this.Menu = this.mainMenu1;
			this.Name = "AddChannelsOnlineDialog";
			this.ResumeLayout(false);
		}

		public AddChannelsOnlineDialog()
		{
			InitializeComponent();
		}

		public void ShowDialog(Form ownerForm, NewsSection section)
		{
			// The dialog disposes itself once ShowDialog returns, so each instance can be shown
			// only once.
			using (this)
			{
				mSection = section;
				Owner = ownerForm;

				ShowDialog();
			}
		}

		private void mnuSearch_Click(object sender, EventArgs e)
		{
			// The results open in AddChannelsOnlineDialog2, which adds the ticked feeds on OK;
			// after Cancel there this dialog stays open for another search.
			ChannelSearchResult[] results;
			Cursor.Current = Cursors.WaitCursor;
			using (ChannelSearch channelSearch = new ChannelSearch())
				results = channelSearch.Search(edtKeywords.Text);
			Cursor.Current = null;

			AddChannelsOnlineDialog2 dialog = new AddChannelsOnlineDialog2();
			dialog.ShowDialog(this, mSection, results);
			// Assigning DialogResult to a modal form closes it, so this line ends the dialog.
			if (dialog.DialogResult == DialogResult.OK)
				DialogResult = DialogResult.OK;
		}

		private void mnuCancel_Click(object sender, EventArgs e)
		{
			// Closes the modal form, which returns control to ShowDialog(Form, NewsSection); its
			// using block then disposes the form.
			DialogResult = DialogResult.Cancel;
		}
	}
}
