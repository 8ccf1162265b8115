/*
 * Collects credentials for a Bloglines OPML import, pre-filled from saved options, and runs the
 * import while the dialog closes with any result other than Cancel.
 */
using System;
using System.Windows.Forms;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times
{
	public partial class OpmlBloglinesImportDialog : Form
	{
		public OpmlBloglinesImportDialog()
		{
			InitializeComponent();

			chkRememberMe.Checked = Options.BloglineRememberMe;
			edtUserId.Text = Options.BlogLineEMail;
			edtPassword.Text = Options.BlogLinePassword;

			edtUserId.Focus();
		}

		public string BloglineEMail
		{
			get { return edtUserId.Text; }
		}

		public string BloglinePassword
		{
			get { return edtPassword.Text; }
		}

		/// <summary>
		/// Any result but Cancel saves or clears the credentials as the check box says, then
		/// imports; if Import returns 12, "12" is formatted into the success message. Any exception
		/// shows the failure message instead, and the dialog closes either way.
		/// </summary>
		protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
		{
			base.OnClosing( e );

			if ( DialogResult == DialogResult.Cancel )
				return;

			Options.BloglineRememberMe = chkRememberMe.Checked;

			if ( chkRememberMe.Checked )
			{
				Options.BlogLineEMail = edtUserId.Text;
				Options.BlogLinePassword = edtPassword.Text;
			}
			else
			{
				Options.BlogLineEMail = string.Empty;
				Options.BlogLinePassword = string.Empty;
			}

			Cursor.Current = Cursors.WaitCursor;
			try
			{
				int cnt = OpmlFile.Import( Options.BloglineUrl, BloglineEMail, BloglinePassword );

				string message = string.Format( Resources.ImportSuccessMsg, cnt.ToString() );

				MessageBox.Show( message, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1 );
			}
			catch
			{
				Cursor.Current = Cursors.Default;

				MessageBox.Show( Resources.ImportFailMsg, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1 );
			}
			Cursor.Current = null;
		}

		private void mniOK_Click( object sender, EventArgs e )
		{
			DialogResult = DialogResult.OK;
		}

		private void mniCancel_Click( object sender, EventArgs e )
		{
			DialogResult = DialogResult.Cancel;
		}
	}
}
