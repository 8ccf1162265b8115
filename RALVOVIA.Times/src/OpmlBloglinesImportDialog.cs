/*
 * Asks for Bloglines credentials, prefilled from Options, and imports the OPML subscriptions when
 * the dialog closes with any result other than Cancel. The menu items only set DialogResult, which
 * closes a modally shown form. OnClosing then saves or clears the stored credentials, runs the
 * import synchronously, and reports either the imported count or a failure in a message box.
 */
using System;
using System.Windows.Forms;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	public partial class OpmlBloglinesImportDialog : Form
	{
		public OpmlBloglinesImportDialog()
		{
			InitializeComponent();

			this.chkRememberMe.Checked = Options.BloglineRememberMe;
			this.edtUserId.Text = Options.BlogLineEMail;
			this.edtPassword.Text = Options.BlogLinePassword;
			this.edtUserId.Focus();
		}

		public string BloglineEMail
		{
			get { return this.edtUserId.Text; }
		}

		public string BloglinePassword
		{
			get { return this.edtPassword.Text; }
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);

			if (DialogResult == DialogResult.Cancel)
				return;

			Options.BloglineRememberMe = this.chkRememberMe.Checked;

			// When "remember me" is unchecked, the stored e-mail and password are cleared, but the
			// import below still uses the values typed in.
			if (chkRememberMe.Checked)
			{
				Options.BlogLineEMail = this.edtUserId.Text;
				Options.BlogLinePassword = this.edtPassword.Text;
			}
			else
			{
				Options.BlogLineEMail = string.Empty;
				Options.BlogLinePassword = string.Empty;
			}

			Cursor.Current = Cursors.WaitCursor;

			try
			{
				int num = OpmlFile.Import(Options.BloglineUrl, this.BloglineEMail, this.BloglinePassword);

				string msg = string.Format(Resources.ImportSuccessMsg, num.ToString());
				MessageBox.Show(msg, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			catch
			{
				// The wait cursor is dropped before the failure message so that it does not stay
				// over the message box.
				Cursor.Current = Cursors.Default;

				MessageBox.Show(
					Resources.ImportFailMsg
					, Resources.ImportCompletedTitle
					, MessageBoxButtons.OK
					, MessageBoxIcon.Asterisk
					, MessageBoxDefaultButton.Button1);
			}



			Cursor.Current = null;
		}

		private void mniOK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void mniCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
	}
}
