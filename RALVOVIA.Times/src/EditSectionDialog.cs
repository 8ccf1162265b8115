/*
 * Edits a news section's title and its channels in a modal form. Edit loads the section into the
 * title box and a ChannelSelectorBook, shows the dialog and disposes it on return, and OnClosing
 * then checks the title and saves the section. The menu handlers edit, delete or add channels
 * through other dialogs. After a change they replace the book with a new ChannelSelectorBook built
 * from mSection, so the list shows the current channels. Edit must set mSection before any handler
 * runs or the form closes, since each of them reads it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Books;
using RALVOVIA.Databases;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Summary description for EditSectionDialog.
	/// </summary>
	public class EditSectionDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// The section being edited. Edit sets it, the menu handlers read it, and OnClosing writes
		/// it back.
		/// </summary>
		NewsSection mSection;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private RALVOVIA.Windows.Forms.A6TextBox edtTitle;
		private System.Windows.Forms.Label lblTitle;
		private DialogSubtitle dialogSubtitle1;
		private System.Windows.Forms.MenuItem mnuNewSource;
		private System.Windows.Forms.MenuItem mnuMenu;
		private RALVOVIA.Books.BookControl bookControl1;
		private System.Windows.Forms.MenuItem mniEditSource;
		private System.Windows.Forms.MenuItem mniDeleteSource;
		private System.Windows.Forms.MenuItem mniNewSourceFromUrl;
		private System.Windows.Forms.MenuItem mniNewSourceFromKeyword;

		public EditSectionDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public bool Edit (Form ownerForm, NewsSection section)
		{
			mSection = section;

			edtTitle.Text = section.Title;
			bookControl1.Book = new ChannelSelectorBook (section);

			// The using block disposes the form once ShowDialog returns, so each instance serves a
			// single Edit call.
			using (this)
			{
				Owner = ownerForm;
				return ShowDialog () == DialogResult.OK;
			}
		}

		/// <summary>
		/// This runs on every close and does not check DialogResult, so the section is saved
		/// however the dialog is closed.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			Cursor.Current = null;

			string title = edtTitle.Text.Trim ();

			// A blank or whitespace-only title shows an error and keeps the dialog open.
			if (title == "")
			{
				ErrorMessage (Resources.TitleMustBeSpecified);
				e.Cancel = true;
				return;
			}

			mSection.Title = title;
			
			// A new section is inserted into Globals.Database, and an existing one is updated.
			if (mSection.IsNew) mSection.Create (Globals.Database);
			else mSection.Update ();

			if (((ChannelSelectorBook) bookControl1.Book).AtLeastOneChannelChecked ()) mSection.EnsureHeaderImagesDownloaded ();
		
			// Resets the shared sorted-section list after the save.
			Globals.ResetSortedSections ();
		}

		private void mniEditSource_Click(object sender, System.EventArgs e)
		{
			ChannelSelectorBook book = (ChannelSelectorBook) bookControl1.Book;
			NewsChannel channel = book.SelectedNewsChannel;
			
			if (channel == null)
			{
				ErrorMessage (Resources.MustSelectNewsSrc);
				return;
			}

			EditChannelDialog dialog = new EditChannelDialog();
			if (dialog.ShowDialog (this, book.SelectedNewsChannel))
			{
				bookControl1.Book = new ChannelSelectorBook (mSection);
			}
		}

		private void mniDeleteSource_Click(object sender, System.EventArgs e)
		{
			ChannelSelectorBook book = (ChannelSelectorBook) bookControl1.Book;
			NewsChannel channel = book.SelectedNewsChannel;

			if (channel == null)
			{
				ErrorMessage (Resources.MustSelectNewsSrc);
				return;
			}

			// A nonzero InternalCode blocks deletion with the CantDeletePreconfSrc message.
			if (channel.InternalCode != 0)
			{
				ErrorMessage (Resources.CantDeletePreconfSrc);
				return;
			}

			// Button2 makes No the default answer to the delete prompt.
			if (YesNoMessage (string.Format (Resources.WantToDelSrc, channel.Title)))
			{
				channel.Delete ();
				bookControl1.Book = new ChannelSelectorBook (mSection);
			}
		}

		private void mniNewSourceFromUrl_Click(object sender, System.EventArgs e)
		{
			// An unsaved section is created first, so it exists in Globals.Database before
			// channels are added to it.
			if (mSection.IsNew) mSection.Create (Globals.Database);
			
			NewsChannel channel = new EditChannelDialog().ShowDialog (this, mSection);
			if (channel != null)
			{
				Globals.ResetSortedSections ();
				bookControl1.Book = new ChannelSelectorBook (mSection);
			}
		}

		private void mniNewSourceFromKeyword_Click(object sender, System.EventArgs e)
		{
			if (mSection.IsNew) mSection.Create (Globals.Database);

			// The dialog's result is not checked, so the sections are reset and the book is
			// rebuilt whether or not channels were added.
			new AddChannelsOnlineDialog().ShowDialog (this, mSection);
			
			Globals.ResetSortedSections ();
			bookControl1.Book = new ChannelSelectorBook (mSection);
		}

		private void ErrorMessage (string message)
		{
			MessageBox.Show (message, "Message", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		private bool YesNoMessage (string message)
		{
			DialogResult result = MessageBox.Show (message, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			return (result == DialogResult.Yes);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditSectionDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuNewSource = new System.Windows.Forms.MenuItem();
			this.mniNewSourceFromUrl = new System.Windows.Forms.MenuItem();
			this.mniNewSourceFromKeyword = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mniEditSource = new System.Windows.Forms.MenuItem();
			this.mniDeleteSource = new System.Windows.Forms.MenuItem();
			this.edtTitle = new RALVOVIA.Windows.Forms.A6TextBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.bookControl1 = new RALVOVIA.Books.BookControl();
			this.dialogSubtitle1 = new RALVOVIA.Times.DialogSubtitle();
			this.SuspendLayout();
			//
			// mainMenu1
			//
			this.mainMenu1.MenuItems.Add(this.mnuNewSource);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			//
			// mnuNewSource
			//
			resources.ApplyResources(this.mnuNewSource, "mnuNewSource");
			this.mnuNewSource.MenuItems.Add(this.mniNewSourceFromUrl);
			this.mnuNewSource.MenuItems.Add(this.mniNewSourceFromKeyword);
			//
			// mniNewSourceFromUrl
			//
			resources.ApplyResources(this.mniNewSourceFromUrl, "mniNewSourceFromUrl");
			this.mniNewSourceFromUrl.Click += new System.EventHandler(this.mniNewSourceFromUrl_Click);
			//
			// mniNewSourceFromKeyword
			//
			resources.ApplyResources(this.mniNewSourceFromKeyword, "mniNewSourceFromKeyword");
			this.mniNewSourceFromKeyword.Click += new System.EventHandler(this.mniNewSourceFromKeyword_Click);
			//
			// mnuMenu
			//
			resources.ApplyResources(this.mnuMenu, "mnuMenu");
			this.mnuMenu.MenuItems.Add(this.mniEditSource);
			this.mnuMenu.MenuItems.Add(this.mniDeleteSource);
			//
			// mniEditSource
			//
			resources.ApplyResources(this.mniEditSource, "mniEditSource");
			this.mniEditSource.Click += new System.EventHandler(this.mniEditSource_Click);
			//
			// mniDeleteSource
			//
			resources.ApplyResources(this.mniDeleteSource, "mniDeleteSource");
			this.mniDeleteSource.Click += new System.EventHandler(this.mniDeleteSource_Click);
			//
			// edtTitle
			//
			resources.ApplyResources(this.edtTitle, "edtTitle");
			this.edtTitle.Name = "edtTitle";
			//
			// lblTitle
			//
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			//
			// bookControl1
			//
			resources.ApplyResources(this.bookControl1, "bookControl1");
			this.bookControl1.Name = "bookControl1";
			//
			// dialogSubtitle1
			//
			resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
			this.dialogSubtitle1.Name = "dialogSubtitle1";
			this.dialogSubtitle1.TabStop = false;
			//
			// EditSectionDialog
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.bookControl1);
			this.Controls.Add(this.edtTitle);
			this.Controls.Add(this.dialogSubtitle1);
			this.Controls.Add(this.lblTitle);
			this.Menu = this.mainMenu1;
			this.Name = "EditSectionDialog";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
