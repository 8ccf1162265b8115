/*
 * Shows a Windows Mobile dialog that either builds a news channel from an address the user enters
 * or edits a stored channel. Each ShowDialog overload fills the controls and shows the form
 * modally. The real work happens when the form closes: the address is checked (a new source is
 * parsed into a channel), then the title and refresh interval are checked, the controls are copied
 * onto the channel, and the channel is created or updated. The mUrlNeedsValidation flag is raised
 * by any address edit and decides whether that check runs again. mChannel stays null until a parse
 * succeeds, and until then the title and refresh fields stay disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Net.Util;
using RALVOVIA.Times.Engine;
using RALVOVIA.Times.Books;

namespace RALVOVIA.Times
{
	public class EditChannelDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private RALVOVIA.Windows.Forms.A6TextBox edtUrl;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblTitle;
		private DialogSubtitle dialogSubtitle1;
		private System.Windows.Forms.MenuItem mnuValidateOK;
		private RALVOVIA.Windows.Forms.A6TextBox edtTitle;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.CheckBox chkUsesAuthentication;
		private System.Windows.Forms.Panel pnlAuthentication;
		private System.Windows.Forms.Label label3;
		private RALVOVIA.Windows.Forms.A6TextBox edtPassword;
		private System.Windows.Forms.Label label2;
		private RALVOVIA.Windows.Forms.A6TextBox edtUserId;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.Label lblMinutes;
		private RALVOVIA.Windows.Forms.A6TextBox edtRefresh;
		private System.Windows.Forms.Label lblRefresh;
		private System.Windows.Forms.TabControl tabs;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.TabPage tabRefresh;
		private System.Windows.Forms.TabPage tabAuthentication;
		private System.Windows.Forms.NumericUpDown numEnclosureSize;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkDownloadNewsImages;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox chkOverrideRefreshOptions;
		private System.Windows.Forms.Panel pnlRefreshOptions;

		/// <summary>
		/// Null for a new source until ValidateUrl parses one. OnClosing writes the control values
		/// into this object before saving it.
		/// </summary>
		private NewsChannel		mChannel		= null;
		/// <summary>
		/// The section a parsed channel belongs to. It stays -1 until a ShowDialog overload sets
		/// it.
		/// </summary>
		private int				mSectionId		= -1;
		/// <summary>
		/// When false, ValidateUrl returns true at once without contacting the address.
		/// </summary>
		private bool			mUrlNeedsValidation;

		public EditChannelDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				this.inputPanel1.Dispose();
			}

			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditChannelDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuValidateOK = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.edtUrl = new RALVOVIA.Windows.Forms.A6TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.edtTitle = new RALVOVIA.Windows.Forms.A6TextBox();
			this.dialogSubtitle1 = new DialogSubtitle();
			this.lblMinutes = new System.Windows.Forms.Label();
			this.edtRefresh = new RALVOVIA.Windows.Forms.A6TextBox();
			this.lblRefresh = new System.Windows.Forms.Label();
			this.pnlAuthentication = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.edtPassword = new RALVOVIA.Windows.Forms.A6TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.edtUserId = new RALVOVIA.Windows.Forms.A6TextBox();
			this.chkUsesAuthentication = new System.Windows.Forms.CheckBox();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.tabs = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.tabRefresh = new System.Windows.Forms.TabPage();
			this.pnlRefreshOptions = new System.Windows.Forms.Panel();
			this.chkDownloadNewsImages = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.numEnclosureSize = new System.Windows.Forms.NumericUpDown();
			this.chkOverrideRefreshOptions = new System.Windows.Forms.CheckBox();
			this.tabAuthentication = new System.Windows.Forms.TabPage();
			this.pnlAuthentication.SuspendLayout();
			this.tabs.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.tabRefresh.SuspendLayout();
			this.pnlRefreshOptions.SuspendLayout();
			this.tabAuthentication.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuValidateOK);
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			// 
			// mnuValidateOK
			// 
			resources.ApplyResources(this.mnuValidateOK, "mnuValidateOK");
			this.mnuValidateOK.Click += new System.EventHandler(this.mnuValidateOK_Click);
			// 
			// mnuCancel
			// 
			resources.ApplyResources(this.mnuCancel, "mnuCancel");
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			// 
			// edtUrl
			// 
			resources.ApplyResources(this.edtUrl, "edtUrl");
			this.edtUrl.Name = "edtUrl";
			this.edtUrl.TextChanged += new System.EventHandler(this.edtUrl_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			// 
			// edtTitle
			// 
			resources.ApplyResources(this.edtTitle, "edtTitle");
			this.edtTitle.Name = "edtTitle";
			// 
			// dialogSubtitle1
			// 
			resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
			this.dialogSubtitle1.Name = "dialogSubtitle1";
			this.dialogSubtitle1.TabStop = false;
			// 
			// lblMinutes
			// 
			resources.ApplyResources(this.lblMinutes, "lblMinutes");
			this.lblMinutes.Name = "lblMinutes";
			// 
			// edtRefresh
			// 
			resources.ApplyResources(this.edtRefresh, "edtRefresh");
			this.edtRefresh.Name = "edtRefresh";
			// 
			// lblRefresh
			// 
			resources.ApplyResources(this.lblRefresh, "lblRefresh");
			this.lblRefresh.Name = "lblRefresh";
			// 
			// pnlAuthentication
			// 
			resources.ApplyResources(this.pnlAuthentication, "pnlAuthentication");
			this.pnlAuthentication.Controls.Add(this.label3);
			this.pnlAuthentication.Controls.Add(this.edtPassword);
			this.pnlAuthentication.Controls.Add(this.label2);
			this.pnlAuthentication.Controls.Add(this.edtUserId);
			this.pnlAuthentication.Name = "pnlAuthentication";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// edtPassword
			// 
			resources.ApplyResources(this.edtPassword, "edtPassword");
			this.edtPassword.Name = "edtPassword";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// edtUserId
			// 
			resources.ApplyResources(this.edtUserId, "edtUserId");
			this.edtUserId.Name = "edtUserId";
			// 
			// chkUsesAuthentication
			// 
			resources.ApplyResources(this.chkUsesAuthentication, "chkUsesAuthentication");
			this.chkUsesAuthentication.Name = "chkUsesAuthentication";
			this.chkUsesAuthentication.CheckStateChanged += new System.EventHandler(this.chkUsesAuthentication_CheckStateChanged);
			// 
			// inputPanel1
			// 
			this.inputPanel1.EnabledChanged += new System.EventHandler(this.inputPanel1_EnabledChanged);
			// 
			// tabs
			// 
			resources.ApplyResources(this.tabs, "tabs");
			this.tabs.Controls.Add(this.tabGeneral);
			this.tabs.Controls.Add(this.tabRefresh);
			this.tabs.Controls.Add(this.tabAuthentication);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			// 
			// tabGeneral
			// 
			resources.ApplyResources(this.tabGeneral, "tabGeneral");
			this.tabGeneral.Controls.Add(this.label1);
			this.tabGeneral.Controls.Add(this.edtTitle);
			this.tabGeneral.Controls.Add(this.lblTitle);
			this.tabGeneral.Controls.Add(this.edtUrl);
			this.tabGeneral.Name = "tabGeneral";
			// 
			// tabRefresh
			// 
			resources.ApplyResources(this.tabRefresh, "tabRefresh");
			this.tabRefresh.Controls.Add(this.pnlRefreshOptions);
			this.tabRefresh.Controls.Add(this.chkOverrideRefreshOptions);
			this.tabRefresh.Controls.Add(this.lblRefresh);
			this.tabRefresh.Controls.Add(this.lblMinutes);
			this.tabRefresh.Controls.Add(this.edtRefresh);
			this.tabRefresh.Name = "tabRefresh";
			// 
			// pnlRefreshOptions
			// 
			resources.ApplyResources(this.pnlRefreshOptions, "pnlRefreshOptions");
			this.pnlRefreshOptions.Controls.Add(this.chkDownloadNewsImages);
			this.pnlRefreshOptions.Controls.Add(this.label4);
			this.pnlRefreshOptions.Controls.Add(this.label6);
			this.pnlRefreshOptions.Controls.Add(this.numEnclosureSize);
			this.pnlRefreshOptions.Name = "pnlRefreshOptions";
			// 
			// chkDownloadNewsImages
			// 
			resources.ApplyResources(this.chkDownloadNewsImages, "chkDownloadNewsImages");
			this.chkDownloadNewsImages.Name = "chkDownloadNewsImages";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// numEnclosureSize
			// 
			resources.ApplyResources(this.numEnclosureSize, "numEnclosureSize");
			this.numEnclosureSize.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numEnclosureSize.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numEnclosureSize.Name = "numEnclosureSize";
			// 
			// chkOverrideRefreshOptions
			// 
			resources.ApplyResources(this.chkOverrideRefreshOptions, "chkOverrideRefreshOptions");
			this.chkOverrideRefreshOptions.Name = "chkOverrideRefreshOptions";
			this.chkOverrideRefreshOptions.CheckStateChanged += new System.EventHandler(this.chkOverrideRefreshOptions_CheckStateChanged);
			// 
			// tabAuthentication
			// 
			resources.ApplyResources(this.tabAuthentication, "tabAuthentication");
			this.tabAuthentication.Controls.Add(this.chkUsesAuthentication);
			this.tabAuthentication.Controls.Add(this.pnlAuthentication);
			this.tabAuthentication.Name = "tabAuthentication";
			// 
			// EditChannelDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.Controls.Add(this.tabs);
			this.Controls.Add(this.dialogSubtitle1);
			this.Menu = this.mainMenu1;
			this.Name = "EditChannelDialog";
			this.pnlAuthentication.ResumeLayout(false);
			this.tabs.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.tabRefresh.ResumeLayout(false);
			this.pnlRefreshOptions.ResumeLayout(false);
			this.tabAuthentication.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns the created channel on OK, or null otherwise. A successful address check and
		/// valid fields save in the same close request, because OnClosing goes straight on to
		/// persist.
		/// </summary>
		public NewsChannel ShowDialog( Form ownerForm, NewsSection section )
		{
			IDataObject		clipData	= null;

			try
			{
				mSectionId = section.Id;
				mChannel = null;
				mUrlNeedsValidation = true;

				// An empty clipboard gives null under Mono, an empty data object on the device.
				clipData = Clipboard.GetDataObject() ?? new DataObject();

				if( clipData.GetDataPresent(DataFormats.StringFormat) && ((string)clipData.GetData(typeof(string))).StartsWith("http://") )
				{
					edtUrl.Text = (string)clipData.GetData(typeof(string));
					edtUrl.SelectionStart  = 0;
					edtUrl.SelectionLength = edtUrl.TextLength;
				}
				else
				{
					edtUrl.SelectionStart  = edtUrl.TextLength;
				}

				EnableDisableFields();

				mnuValidateOK.Text	= Resources.Validate;

				using( this )
				{
					this.Owner = ownerForm;
					// Returns mChannel only on OK, by which time OnClosing has already created it.
					return this.ShowDialog() == DialogResult.OK ? mChannel : null;
				}
			}
			finally
			{
				if( this != null )
				{
					this.Dispose();
				}
			}
		}

		/// <summary>
		/// The passed channel is changed in place and saved by OnClosing. Returns true only when
		/// that save succeeded and the dialog closed with OK.
		/// </summary>
		public bool ShowDialog( Form ownerForm, NewsChannel channel )
		{
			using( this )
			{
				mChannel			= channel;
				mSectionId			= channel.NewsSectionId;

				// Set after the address, whose change handler asks for a new check.
				edtUrl.Text			= mChannel.Url;
				mUrlNeedsValidation	= false;
				edtUrl.SelectionStart  = edtUrl.TextLength;
				edtTitle.Text		= mChannel.Title;
				// The interval is shown as text so ValidateRefresh and OnClosing can parse it
				// back.
				edtRefresh.Text		= mChannel.Ttl.ToString();
				chkUsesAuthentication.Checked	= mChannel.AuthenticationRequired;
				edtUserId.Text		= mChannel.UserId;
				edtPassword.Text	= mChannel.Password;

				chkOverrideRefreshOptions.Checked = mChannel.OverridesRefreshOptions;
				numEnclosureSize.Value = mChannel.MaxEnclosureSize;
				chkDownloadNewsImages.Checked = mChannel.DownloadsImages;

				EnableDisableFields();

				using( this )
				{
					this.Owner = ownerForm;
					return this.ShowDialog() == DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// Runs the checks in order (address, title, refresh), and the first failure cancels the
		/// close. Choosing Cancel skips all checks and saves nothing.
		/// </summary>
		protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
		{
			base.OnClosing (e);

			Cursor.Current = null;

			Utils.SipShowIM( (uint)0 );

			if( this.DialogResult == DialogResult.Cancel )
			{
				return;
			}

			if( ValidateUrl() == false )
			{
				e.Cancel = true;
				return;
			}

			if( ValidateTitle() == false )
			{
				e.Cancel = true;
				return;
			}

			if( ValidateRefresh() == false )
			{
				e.Cancel = true;
				return;
			}

			mChannel.Url	= edtUrl.Text.Trim();
			mChannel.Title	= edtTitle.Text.Trim();
			mChannel.UserId	= edtUserId.Text.Trim();
			mChannel.Password	= edtPassword.Text.Trim();
			// This parse relies on ValidateRefresh having accepted the text as a whole number of
			// at least 1.
			mChannel.Ttl	= int.Parse( edtRefresh.Text.Trim() );
			mChannel.AuthenticationRequired = chkUsesAuthentication.Checked;
			mChannel.OverridesRefreshOptions = chkOverrideRefreshOptions.Checked;
			mChannel.MaxEnclosureSize = (int)numEnclosureSize.Value;
			mChannel.DownloadsImages = chkDownloadNewsImages.Checked;

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// IsNew chooses between inserting into the session database and updating the
				// stored record.
				if (mChannel.IsNew)
				{
					mChannel.Create(NewsSession.Database);
				}
				else
				{
					mChannel.Update();
				}
			}
			catch
			{
				// Any failure while saving keeps the dialog open with focus on the address, so the
				// user can fix it and retry.
				ErrorMessage( Resources.SourceNoAccess );
				edtUrl.Focus();
				e.Cancel = true;
			}
			finally
			{
				Cursor.Current = null;
			}
		}

		/// <summary>
		/// Title and refresh become editable only once a channel exists. While they are disabled,
		/// ValidateRefresh passes without checking.
		/// </summary>
		private void EnableDisableFields()
		{
			bool		enableFields = mChannel != null;

			lblTitle.Enabled = edtTitle.Enabled = lblRefresh.Enabled = edtRefresh.Enabled = lblMinutes.Enabled = enableFields;
		}

		private void mnuValidateOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Shrinks the tabs to the area above the soft input panel while it is shown, and restores
		/// the full client height when it is hidden.
		/// </summary>
		private void inputPanel1_EnabledChanged(object sender, System.EventArgs e)
		{
			if( inputPanel1.Enabled )
			{
				tabs.Height = inputPanel1.VisibleDesktop.Height - tabs.Top;
			}
			else
			{
				tabs.Height = this.ClientRectangle.Height - tabs.Top;
			}
		}

		private void chkUsesAuthentication_CheckStateChanged(object sender, System.EventArgs e)
		{
			pnlAuthentication.Enabled = chkUsesAuthentication.Checked;
		}

		/// <summary>
		/// Clears any wait cursor first, so the box does not appear under a busy cursor.
		/// </summary>
		private void WarningMessage( string title, string message )
		{
			Cursor.Current = null;

			MessageBox.Show(
				message,
				title,
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation,
				MessageBoxDefaultButton.Button1 );
		}

		/// <summary>
		/// Same as WarningMessage, but with the fixed caption "Message".
		/// </summary>
		private void ErrorMessage( string message )
		{
			Cursor.Current = null;

			MessageBox.Show(
				message,
				"Message",
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation,
				MessageBoxDefaultButton.Button1 );
		}

		/// <summary>
		/// An empty address is rejected, and so is a device with no network. Any exception from
		/// parsing is reported as an inaccessible source. On success, empty fields are filled from
		/// the feed, the menu reads "OK", and the flag is cleared.
		/// </summary>
		private bool ValidateUrl()
		{
			if( mUrlNeedsValidation == false )
			{
				return true;
			}

			string url = edtUrl.Text.Trim();

			if( url == "")
			{
				ErrorMessage(Resources.UrlMustBeProvided);
				edtUrl.Focus();
				return false;
			}

			if( NetUtil.IsNetworked() == false )
			{
				WarningMessage(Resources.ActivateInternetTitle, Resources.ActivateInternet);
				return false;
			}

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// A new source is parsed at each check, so a changed address is read again; a stored
				// one is parsed again by its Update. Login details are sent only when authentication
				// is checked.
				if( mChannel == null || mChannel.IsNew )
				{
					// The user id and password go to the parser only when the authentication box
					// is checked, even if the fields contain text.
					if( this.chkUsesAuthentication.Checked )
					{
						mChannel = new WebContentPreParser().Parse( mSectionId, edtUrl.Text, edtUserId.Text, edtPassword.Text );
					}
					else
					{
						mChannel = new WebContentPreParser().Parse( mSectionId, edtUrl.Text );
					}
				}

				if( mChannel == null )
				{
					ErrorMessage( Resources.SourceNoAccess );
					edtUrl.Focus();
					return false;
				}

				// Only empty fields are filled, so values the user typed are kept.
				if( this.edtTitle.Text == "" )
				{
					this.edtTitle.Text = mChannel.Title;
				}

				if( this.edtRefresh.Text == "" )
				{
					this.edtRefresh.Text = mChannel.Ttl.ToString();
				}

				mnuValidateOK.Text = "OK";
				mUrlNeedsValidation = false;

				EnableDisableFields();

				return true;
			}
			catch
			{
				ErrorMessage( Resources.SourceNoAccess );
				edtUrl.Focus();
				return false;
			}
			finally
			{
				Cursor.Current = null;
			}
		}

		/// <summary>
		/// The value must be a whole number of at least 1. For example, " 15 " passes after
		/// trimming, while "0" and "abc" are rejected.
		/// </summary>
		private bool ValidateRefresh()
		{
			if( edtRefresh.Enabled == false )
			{
				return true;
			}

			string ttl = edtRefresh.Text.Trim();

			if( ttl == "")
			{
				ErrorMessage( Resources.RefreshIntervalInvalid );
				edtTitle.Focus();
				return false;
			}

			int refresh;

			if( !int.TryParse( ttl, out refresh ) || refresh < 1 )
			{
				ErrorMessage( Resources.RefreshIntervalInvalid );
				edtTitle.Focus();
				return false;
			}

			return true;
		}

		/// <summary>
		/// An empty title is rejected only for a stored channel. For a new one, ValidateUrl has
		/// already offered the feed's own title.
		/// </summary>
		private bool ValidateTitle()
		{
			string title = edtTitle.Text.Trim();

			if( title == "" && mChannel != null && mChannel.IsNew == false )
			{
				ErrorMessage( Resources.TitleMustBeSpecified );
				edtTitle.Focus();
				return false;
			}

			return true;
		}

		/// <summary>
		/// The edit overload's own assignment also fires this, which is why it clears the flag
		/// afterwards.
		/// </summary>
		private void edtUrl_TextChanged(object sender, System.EventArgs e)
		{
			mUrlNeedsValidation = true;
		}

		/// <summary>
		/// The per-channel refresh options are editable only while the override box is checked.
		/// </summary>
		private void chkOverrideRefreshOptions_CheckStateChanged(object sender, System.EventArgs e)
		{
			pnlRefreshOptions.Enabled = chkOverrideRefreshOptions.Checked;
		}
	}
}
