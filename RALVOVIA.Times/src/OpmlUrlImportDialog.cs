/*
 * Asks for an OPML URL and imports it when the dialog closes with OK. The menu items only set
 * DialogResult, which closes the modal form. OnClosing then calls OpmlFile.Import and shows either
 * the count it returns or a failure message.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Summary description for OpmlUrlImportDialog.
	/// </summary>
	public class OpmlUrlImportDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private DialogSubtitle DialogSubtitle;
		private RALVOVIA.Windows.Forms.A6TextBox txtOpmlUrl;
		private System.Windows.Forms.MenuItem mniOK;
		private System.Windows.Forms.MenuItem mniCancel;
		private System.Windows.Forms.Label lblDescription;
		private Microsoft.WindowsCE.Forms.InputPanel InputPanel;

		public OpmlUrlImportDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Puts the caret after any preset text and gives the box focus.
			txtOpmlUrl.SelectionStart = txtOpmlUrl.Text.Length;
			txtOpmlUrl.Focus ();
		}

		protected override void OnClosing (CancelEventArgs e)
		{
			base.OnClosing (e);
			// Cancel skips the import, and an empty URL closes the dialog with no import and no
			// message.
			if (DialogResult == DialogResult.Cancel) return;

			string url = txtOpmlUrl.Text;
			if (url.Length == 0) return;

			// Import
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				// Import receives the URL and two empty strings. Its return value, for example 3,
				// fills the success message as "3".
				int listCount = OpmlFile.Import (url, "", "");
				string message = string.Format (Resources.ImportSuccessMsg, listCount.ToString ());
				MessageBox.Show (message, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			catch
			{
				// Any exception is reported with one fixed message. The close is not cancelled, so
				// the dialog closes after both success and failure.
				MessageBox.Show (Resources.ImportFailMsg, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			finally
			{
				// Restores the default cursor whether the import succeeded or threw.
				Cursor.Current = Cursors.Default;
			}
		}

		private void mniOK_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void mniCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpmlUrlImportDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mniOK = new System.Windows.Forms.MenuItem();
			this.mniCancel = new System.Windows.Forms.MenuItem();
			this.DialogSubtitle = new RALVOVIA.Times.DialogSubtitle();
			this.txtOpmlUrl = new RALVOVIA.Windows.Forms.A6TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.InputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mniOK);
			this.mainMenu1.MenuItems.Add(this.mniCancel);
			// 
			// mniOK
			// 
			resources.ApplyResources(this.mniOK, "mniOK");
			this.mniOK.Click += new System.EventHandler(this.mniOK_Click);
			// 
			// mniCancel
			// 
			resources.ApplyResources(this.mniCancel, "mniCancel");
			this.mniCancel.Click += new System.EventHandler(this.mniCancel_Click);
			// 
			// DialogSubtitle
			// 
			resources.ApplyResources(this.DialogSubtitle, "DialogSubtitle");
			this.DialogSubtitle.Name = "DialogSubtitle";
			this.DialogSubtitle.TabStop = false;
			// 
			// txtOpmlUrl
			// 
			resources.ApplyResources(this.txtOpmlUrl, "txtOpmlUrl");
			this.txtOpmlUrl.Name = "txtOpmlUrl";
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// OpmlUrlImportDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.txtOpmlUrl);
			this.Controls.Add(this.DialogSubtitle);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "OpmlUrlImportDialog";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
