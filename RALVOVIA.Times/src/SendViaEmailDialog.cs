/*
 * Composes an email about a news item and sends it through a Pocket Outlook account. The
 * constructor lists the device's email accounts under the account submenu and checks the first
 * one. ShowDialog fills the subject and body from the news item, then shows the form modally.
 * Choosing a contact fills the To field. Send finds the checked account by name in a new session
 * and sends through it. The Edit menu handlers work only on the body text box, and the popup
 * handlers enable items from the current text and selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Forms;

namespace RALVOVIA.Times
{
	public class SendViaEmailDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// News item given to ShowDialog; only its Title and Link are read when filling the fields.
		/// </summary>
		private RALVOVIA.Times.Engine.News mNews;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();

			base.Dispose( disposing );
		}
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mniCut;
		private System.Windows.Forms.MenuItem mniCopy;
		private System.Windows.Forms.MenuItem mniPaste;
		private System.Windows.Forms.MenuItem mniClear;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem mniSelectAll;
		private System.Windows.Forms.MenuItem mnuMessage;
		private System.Windows.Forms.MenuItem mniChooseContact;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mniAccount;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem mniCancel;
		private System.Windows.Forms.MenuItem mniSend;
		private RALVOVIA.Windows.Forms.A6TextBox txtContent;
		private RALVOVIA.Windows.Forms.A6Label lblTo;
		private RALVOVIA.Windows.Forms.A6TextBox txtTo;
		private RALVOVIA.Windows.Forms.A6Label lblSubject;
		private RALVOVIA.Windows.Forms.A6TextBox txtSubject;
		private string selectedAccount = string.Empty;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendViaEmailDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mniCut = new System.Windows.Forms.MenuItem();
			this.mniCopy = new System.Windows.Forms.MenuItem();
			this.mniPaste = new System.Windows.Forms.MenuItem();
			this.mniClear = new System.Windows.Forms.MenuItem();
			this.mniSelectAll = new System.Windows.Forms.MenuItem();
			this.mnuMessage = new System.Windows.Forms.MenuItem();
			this.mniChooseContact = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mniAccount = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mniCancel = new System.Windows.Forms.MenuItem();
			this.mniSend = new System.Windows.Forms.MenuItem();
			this.txtContent = new RALVOVIA.Windows.Forms.A6TextBox();
			this.lblTo = new RALVOVIA.Windows.Forms.A6Label();
			this.txtTo = new RALVOVIA.Windows.Forms.A6TextBox();
			this.lblSubject = new RALVOVIA.Windows.Forms.A6Label();
			this.txtSubject = new RALVOVIA.Windows.Forms.A6TextBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuEdit);
			this.mainMenu1.MenuItems.Add(this.mnuMessage);
			// 
			// mnuEdit
			// 
			resources.ApplyResources(this.mnuEdit, "mnuEdit");
			this.mnuEdit.MenuItems.Add(this.mniCut);
			this.mnuEdit.MenuItems.Add(this.mniCopy);
			this.mnuEdit.MenuItems.Add(this.mniPaste);
			this.mnuEdit.MenuItems.Add(this.mniClear);
			this.mnuEdit.MenuItems.Add(this.mniSelectAll);
			this.mnuEdit.Popup += new System.EventHandler(this.mnuEdit_Popup);
			// 
			// mniCut
			// 
			resources.ApplyResources(this.mniCut, "mniCut");
			this.mniCut.Click += new System.EventHandler(this.mniCut_Click);
			// 
			// mniCopy
			// 
			resources.ApplyResources(this.mniCopy, "mniCopy");
			this.mniCopy.Click += new System.EventHandler(this.mniCopy_Click);
			// 
			// mniPaste
			// 
			resources.ApplyResources(this.mniPaste, "mniPaste");
			this.mniPaste.Click += new System.EventHandler(this.mniPaste_Click);
			// 
			// mniClear
			// 
			resources.ApplyResources(this.mniClear, "mniClear");
			this.mniClear.Click += new System.EventHandler(this.mniClear_Click);
			// 
			// mniSelectAll
			// 
			resources.ApplyResources(this.mniSelectAll, "mniSelectAll");
			this.mniSelectAll.Click += new System.EventHandler(this.mniSelectAll_Click);
			// 
			// mnuMessage
			// 
			resources.ApplyResources(this.mnuMessage, "mnuMessage");
			this.mnuMessage.MenuItems.Add(this.mniChooseContact);
			this.mnuMessage.MenuItems.Add(this.menuItem4);
			this.mnuMessage.MenuItems.Add(this.mniAccount);
			this.mnuMessage.MenuItems.Add(this.menuItem6);
			this.mnuMessage.MenuItems.Add(this.mniCancel);
			this.mnuMessage.MenuItems.Add(this.mniSend);
			this.mnuMessage.Popup += new System.EventHandler(this.mnuMessage_Popup);
			// 
			// mniChooseContact
			// 
			resources.ApplyResources(this.mniChooseContact, "mniChooseContact");
			this.mniChooseContact.Click += new System.EventHandler(this.mniChooseContact_Click);
			// 
			// menuItem4
			// 
			resources.ApplyResources(this.menuItem4, "menuItem4");
			// 
			// mniAccount
			// 
			resources.ApplyResources(this.mniAccount, "mniAccount");
			// 
			// menuItem6
			// 
			resources.ApplyResources(this.menuItem6, "menuItem6");
			// 
			// mniCancel
			// 
			resources.ApplyResources(this.mniCancel, "mniCancel");
			this.mniCancel.Click += new System.EventHandler(this.mniCancel_Click);
			// 
			// mniSend
			// 
			resources.ApplyResources(this.mniSend, "mniSend");
			this.mniSend.Click += new System.EventHandler(this.mniSend_Click);
			// 
			// txtContent
			// 
			this.txtContent.AcceptsReturn = true;
			resources.ApplyResources(this.txtContent, "txtContent");
			this.txtContent.Name = "txtContent";
			// 
			// lblTo
			// 
			resources.ApplyResources(this.lblTo, "lblTo");
			this.lblTo.ForeColor = System.Drawing.SystemColors.Highlight;
			this.lblTo.Name = "lblTo";
			this.lblTo.TabStop = false;
			this.lblTo.TextAlign = RALVOVIA.Windows.Forms.Alignment.MiddleRight;
			// 
			// txtTo
			// 
			resources.ApplyResources(this.txtTo, "txtTo");
			this.txtTo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtTo.Name = "txtTo";
			// 
			// lblSubject
			// 
			resources.ApplyResources(this.lblSubject, "lblSubject");
			this.lblSubject.ForeColor = System.Drawing.SystemColors.Highlight;
			this.lblSubject.Name = "lblSubject";
			this.lblSubject.TabStop = false;
			this.lblSubject.TextAlign = RALVOVIA.Windows.Forms.Alignment.MiddleRight;
			// 
			// txtSubject
			// 
			resources.ApplyResources(this.txtSubject, "txtSubject");
			this.txtSubject.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtSubject.Name = "txtSubject";
			// 
			// SendViaEmailDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.txtContent);
			this.Controls.Add(this.txtSubject);
			this.Controls.Add(this.lblSubject);
			this.Controls.Add(this.txtTo);
			this.Controls.Add(this.lblTo);
			this.Menu = this.mainMenu1;
			this.Name = "SendViaEmailDialog";
			this.ResumeLayout(false);

		}
		#endregion
		
		public SendViaEmailDialog()
		{
			InitializeComponent();

			// The session is opened only to list accounts and is disposed straight after, so menu
			// items keep just the account name and Send has to match it by name later.
			using (OutlookSession session = new OutlookSession())
			{
				bool first = true;

				foreach (EmailAccount account in session.EmailAccounts)
				{
					MenuItem mnuAccount = new MenuItem();
					mnuAccount.Text = account.Name;
					mnuAccount.Click += new EventHandler(mnu_Account_Click);
					// The first account starts checked so Send has a default; with no accounts the
					// submenu stays empty and mnuMessage_Popup disables the account, contact and
					// send items.
					if(first)
					{
						mnuAccount.Checked = true;
						first = false;
					}
					this.mniAccount.MenuItems.Add(mnuAccount);
				}
			}
			this.txtTo.Focus();
		}

		public void ShowDialog(Form ownerForm, RALVOVIA.Times.Engine.News news)
		{
			// The using block disposes the form as soon as the modal dialog returns, so an
			// instance can be shown this way only once.
			using(this)
			{
				this.Owner = ownerForm;
				this.mNews = news;
				this.txtSubject.Text = news.Title;
				// MailDefaultContent is a format string whose {0} placeholder receives the news
				// link.
				this.txtContent.Text = string.Format(Resources.MailDefaultContent, news.Link);
				this.ShowDialog();
			}
		}

		private void mniCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void mniChooseContact_Click(object sender, System.EventArgs e)
		{
			using(ChooseContactDialog dlg = new ChooseContactDialog())
			{
				dlg.HideNew = true;
				dlg.Owner = this;
				dlg.ChooseContactOnly = true;
				dlg.SelectedContact = null;

				// SelectedContact was reset to null beforehand and is read only when the user
				// confirms with OK.
				if(dlg.ShowDialog() == DialogResult.OK)
				{
					this.txtTo.Text = dlg.SelectedContact.Email1Address;
				}
			}
			// Every focusable child control is disabled and re-enabled before focus returns to
			// txtTo and the form repaints.
			foreach(Control c in this.Controls)
			{
				if(c.TabStop)
				{
					c.Enabled = false;
					c.Enabled = true;
				}
			}
			this.txtTo.Focus();
			this.Refresh();
		}

		private void mniSend_Click(object sender, System.EventArgs e)
		{
			string selAccount = string.Empty;
			
			// The account is identified by the checked item's text; if two accounts share a name,
			// the first match in the session is used.
			foreach(MenuItem mnuItem in this.mniAccount.MenuItems)
				if(mnuItem.Checked)
				{
					selAccount = mnuItem.Text;
					break;
				}
			
			using (OutlookSession session = new OutlookSession())
			{
				EmailAccount account = null;

				foreach (EmailAccount a in session.EmailAccounts)
				{
					if(a.Name == selAccount)
					{
						account = a;
						break;
					}
				}
				// When no account matches, nothing is sent, yet the dialog still closes with OK
				// below.
				if(account != null)
				{
					EmailMessage email = new EmailMessage();
					// The whole To text becomes one recipient; Send is enabled only when it holds
					// an '@' after the first character.
					email.To.Add(new Recipient(this.txtTo.Text));
					email.Subject = this.txtSubject.Text;
					email.BodyText = this.txtContent.Text;

					account.Send(email);
				}
			}
			this.DialogResult = DialogResult.OK;
		}
		
		private void mniCut_Click(object sender, System.EventArgs e)
		{
			if(this.txtContent.Text.Length > 0)
			{
				Clipboard.SetDataObject(this.txtContent.SelectedText);
				this.txtContent.SelectedText = string.Empty;
			}
		}

		private void mniCopy_Click(object sender, System.EventArgs e)
		{
			if(this.txtContent.Text.Length > 0)
			{
				Clipboard.SetDataObject(this.txtContent.SelectedText);
			}
		}

		private void mniPaste_Click(object sender, System.EventArgs e)
		{
			string text = string.Empty;
			try
			{
				// Any clipboard exception is swallowed, leaving text empty, so the insert below
				// adds nothing.
				IDataObject dataObject = Clipboard.GetDataObject();
				if (dataObject.GetDataPresent(DataFormats.StringFormat))
					text = (string)dataObject.GetData(DataFormats.StringFormat);
			}
			catch
			{
			}
			// Pasting rebuilds Text with the clipboard string inserted at the caret; a current
			// selection is kept, not replaced.
			this.txtContent.Text = this.txtContent.Text.Insert(this.txtContent.SelectionStart, text);
		}

		private void mniClear_Click(object sender, System.EventArgs e)
		{
			this.txtContent.Text = string.Empty;
		}

		private void mniSelectAll_Click(object sender, System.EventArgs e)
		{
			this.txtContent.SelectAll();
		}

		private void mnuEdit_Popup(object sender, System.EventArgs e)
		{
			this.mniCut.Enabled = this.txtContent.SelectionLength > 0;
			this.mniCopy.Enabled = this.txtContent.SelectionLength > 0;
			this.mniPaste.Enabled = true;
			this.mniClear.Enabled = this.txtContent.Text.Length > 0;
			this.mniSelectAll.Enabled = this.txtContent.Text.Length > 0;
		}

		private void mnuMessage_Popup(object sender, System.EventArgs e)
		{
			this.mniAccount.Enabled = this.mniAccount.MenuItems.Count > 0;
			this.mniChooseContact.Enabled = mniAccount.Enabled;
			// IndexOf("@") > 0 needs an '@' past position 0: "a@b" gives 1 and enables Send, "@b"
			// gives 0 and "ab" gives -1, both disabling it.
			this.mniSend.Enabled = mniAccount.Enabled && this.txtTo.Text.Length > 0 && this.txtTo.Text.IndexOf("@") > 0;
		}

		/// <summary>
		/// Works like a radio group: all items are cleared and then the clicked one is checked, so
		/// exactly one account is checked afterwards.
		/// </summary>
		private void mnu_Account_Click(object sender, System.EventArgs e)
		{
			foreach(MenuItem mnuItem in this.mniAccount.MenuItems)
			{
				mnuItem.Checked = false;
			}

			((MenuItem)sender).Checked = true;
		}
	}
}
