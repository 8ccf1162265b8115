/*
 * Shows one bookmark's details in a modal dialog where only the note can be edited. The Bookmark
 * given to the constructor is copied into text boxes by ShowDialog(Form). Choosing Done writes the
 * note back, calls the bookmark's Update, and closes the dialog with OK. ShowDialog(Form) reads
 * mBookmark, so it needs an instance built with the Bookmark constructor.
 */
using System;
using System.Windows.Forms;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Summary description for BookmarkDetailsDialog.
	/// </summary>
	public class BookmarkDetailsDialog : Form
	{
		#region Constructors and Destructors
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuDone;
		private RALVOVIA.Windows.Forms.A6Label lblTitle;
		private System.Windows.Forms.TextBox txtTitle;
		private RALVOVIA.Windows.Forms.A6Label lblSectionName;
		private System.Windows.Forms.TextBox txtSectionName;
		private RALVOVIA.Windows.Forms.A6Label lblChannelName;
		private System.Windows.Forms.TextBox txtChannelName;
		private RALVOVIA.Windows.Forms.A6Label lblChannelUrl;
		private System.Windows.Forms.TextBox txtChannelUrl;
		private RALVOVIA.Windows.Forms.A6Label lblDateCreated;
		private System.Windows.Forms.TextBox txtDateCreated;
		private RALVOVIA.Windows.Forms.A6Label lblNote;
		private System.Windows.Forms.TextBox txtNote;

		/// <summary>
		/// The bookmark being shown and edited. Only the Bookmark constructor sets it, so it stays
		/// null after the parameterless constructor.
		/// </summary>
		private RALVOVIA.Times.Engine.Bookmark mBookmark;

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

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookmarkDetailsDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuDone = new System.Windows.Forms.MenuItem();
			this.lblTitle = new RALVOVIA.Windows.Forms.A6Label();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.lblSectionName = new RALVOVIA.Windows.Forms.A6Label();
			this.txtSectionName = new System.Windows.Forms.TextBox();
			this.lblChannelName = new RALVOVIA.Windows.Forms.A6Label();
			this.txtChannelName = new System.Windows.Forms.TextBox();
			this.lblChannelUrl = new RALVOVIA.Windows.Forms.A6Label();
			this.txtChannelUrl = new System.Windows.Forms.TextBox();
			this.lblDateCreated = new RALVOVIA.Windows.Forms.A6Label();
			this.txtDateCreated = new System.Windows.Forms.TextBox();
			this.lblNote = new RALVOVIA.Windows.Forms.A6Label();
			this.txtNote = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuDone);
			// 
			// mnuDone
			// 
			resources.ApplyResources(this.mnuDone, "mnuDone");
			this.mnuDone.Click += new System.EventHandler(this.mnuDone_Click);
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabStop = false;
			this.lblTitle.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
			// 
			// txtTitle
			// 
			this.txtTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.txtTitle, "txtTitle");
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.ReadOnly = true;
			// 
			// lblSectionName
			// 
			resources.ApplyResources(this.lblSectionName, "lblSectionName");
			this.lblSectionName.Name = "lblSectionName";
			this.lblSectionName.TabStop = false;
			this.lblSectionName.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
			// 
			// txtSectionName
			// 
			this.txtSectionName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.txtSectionName, "txtSectionName");
			this.txtSectionName.Name = "txtSectionName";
			this.txtSectionName.ReadOnly = true;
			// 
			// lblChannelName
			// 
			resources.ApplyResources(this.lblChannelName, "lblChannelName");
			this.lblChannelName.Name = "lblChannelName";
			this.lblChannelName.TabStop = false;
			this.lblChannelName.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
			// 
			// txtChannelName
			// 
			this.txtChannelName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.txtChannelName, "txtChannelName");
			this.txtChannelName.Name = "txtChannelName";
			this.txtChannelName.ReadOnly = true;
			// 
			// lblChannelUrl
			// 
			resources.ApplyResources(this.lblChannelUrl, "lblChannelUrl");
			this.lblChannelUrl.Name = "lblChannelUrl";
			this.lblChannelUrl.TabStop = false;
			this.lblChannelUrl.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
			// 
			// txtChannelUrl
			// 
			this.txtChannelUrl.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.txtChannelUrl, "txtChannelUrl");
			this.txtChannelUrl.Name = "txtChannelUrl";
			this.txtChannelUrl.ReadOnly = true;
			// 
			// lblDateCreated
			// 
			resources.ApplyResources(this.lblDateCreated, "lblDateCreated");
			this.lblDateCreated.Name = "lblDateCreated";
			this.lblDateCreated.TabStop = false;
			this.lblDateCreated.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
			// 
			// txtDateCreated
			// 
			this.txtDateCreated.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.txtDateCreated, "txtDateCreated");
			this.txtDateCreated.Name = "txtDateCreated";
			this.txtDateCreated.ReadOnly = true;
			// 
			// lblNote
			// 
			resources.ApplyResources(this.lblNote, "lblNote");
			this.lblNote.Name = "lblNote";
			this.lblNote.TabStop = false;
			this.lblNote.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
			// 
			// txtNote
			// 
			this.txtNote.AcceptsReturn = true;
			resources.ApplyResources(this.txtNote, "txtNote");
			this.txtNote.Name = "txtNote";
			// 
			// BookmarkDetailsDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.txtNote);
			this.Controls.Add(this.lblNote);
			this.Controls.Add(this.txtDateCreated);
			this.Controls.Add(this.lblDateCreated);
			this.Controls.Add(this.txtChannelUrl);
			this.Controls.Add(this.lblChannelUrl);
			this.Controls.Add(this.txtChannelName);
			this.Controls.Add(this.lblChannelName);
			this.Controls.Add(this.txtSectionName);
			this.Controls.Add(this.lblSectionName);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.lblTitle);
			this.Menu = this.mainMenu1;
			this.Name = "BookmarkDetailsDialog";
			this.ResumeLayout(false);

		}
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of BookmarkDetailsDialog class.
		/// </summary>
		public BookmarkDetailsDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new instance of BookmarkDetailsDialog class.
		/// </summary>
		public BookmarkDetailsDialog(RALVOVIA.Times.Engine.Bookmark bookmark)
		{
			InitializeComponent();
			this.mBookmark = bookmark;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Shows a modal dialog which displays a Bookmark.
		/// </summary>
		/// <param name="ownerForm"></param>
		public void ShowDialog(Form ownerForm)
		{
			// Disposing on exit means each dialog instance can be shown this way only once.
			using (this)
			{
				this.Owner = ownerForm;
				this.txtTitle.Text = this.mBookmark.Title;
				this.txtSectionName.Text = this.mBookmark.OriginalSectionName;
				this.txtChannelName.Text = this.mBookmark.OriginalChannelName;
				this.txtChannelUrl.Text = this.mBookmark.OriginalChannelUrl;
				// Only the date part is shown, in the current culture's long date format.
				this.txtDateCreated.Text = this.mBookmark.CreationDate.ToLongDateString();
				this.txtNote.Text = this.mBookmark.Note;
				this.ShowDialog();
			}
		}

		#endregion

		#region Event Handlers
		private void mnuDone_Click(object sender, EventArgs e)
		{
			// Only the note is copied back, since the other text boxes are read-only. DialogResult
			// is set after Update, so if Update throws, the dialog stays open.
			this.mBookmark.Note = this.txtNote.Text;
			this.mBookmark.Update();
			this.DialogResult = DialogResult.OK;
		}

		#endregion
	}
}
