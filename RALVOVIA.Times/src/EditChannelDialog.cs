using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.NewsAgent.NewsEngine;
using RALVOVIA.Net.Util;
using Microsoft.WindowsCE.Forms;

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
		private System.Windows.Forms.MenuItem mnuOK;
		private RALVOVIA.Windows.Forms.A6TextBox edtTitle;
		private System.Windows.Forms.Panel mainPanel;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.CheckBox	chkUsesAuthentication;
		private System.Windows.Forms.Panel		pnlAuthentication;
		private System.Windows.Forms.Label		label3;
		private RALVOVIA.Windows.Forms.A6TextBox		edtPassword;
		private System.Windows.Forms.Label		label2;
		private RALVOVIA.Windows.Forms.A6TextBox		edtUserId;
		private System.Windows.Forms.Label		lblLeaveBlank;
		private System.Windows.Forms.MenuItem	mnuCancel;
		/// <summary>
		/// Null until a channel is passed in or a URL is parsed; the section overload returns it.
		/// </summary>
		private NewsChannel						mChannel;		
		/// <summary>
		/// Set by every TextChanged on the URL box, including the assignments made in the
		/// ShowDialog overloads. The channel overload clears it afterwards, so only a user edit
		/// triggers a new fetch.
		/// </summary>
		private bool							mUrlWasEdited;
		
		
		/// <summary>
		/// inputPanel1 is created outside components, so it is disposed here explicitly.
		/// </summary>
		protected override void Dispose( bool disposing )
			{
			if( disposing )
				{
				inputPanel1.Dispose();
				}
			if( disposing && (components != null) )
				{
				components.Dispose();
				}
			base.Dispose( disposing );
			}
		

		private void InitializeComponent()
			{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditChannelDialog));
			this.mainMenu1				= new System.Windows.Forms.MainMenu();
			this.mnuOK					= new System.Windows.Forms.MenuItem();
			this.mnuCancel				= new System.Windows.Forms.MenuItem();
			this.edtUrl					= new RALVOVIA.Windows.Forms.A6TextBox();
			this.label1					= new System.Windows.Forms.Label();
			this.lblTitle				= new System.Windows.Forms.Label();
			this.edtTitle				= new RALVOVIA.Windows.Forms.A6TextBox();
			this.dialogSubtitle1		= new DialogSubtitle();
			this.mainPanel				= new System.Windows.Forms.Panel();
			this.lblLeaveBlank			= new System.Windows.Forms.Label();
			this.pnlAuthentication		= new System.Windows.Forms.Panel();
			this.label3					= new System.Windows.Forms.Label();
			this.edtPassword			= new RALVOVIA.Windows.Forms.A6TextBox();
			this.label2					= new System.Windows.Forms.Label();
			this.edtUserId				= new RALVOVIA.Windows.Forms.A6TextBox();
			this.chkUsesAuthentication	= new System.Windows.Forms.CheckBox();
			this.inputPanel1			= new Microsoft.WindowsCE.Forms.InputPanel();
			this.mainPanel.SuspendLayout();
			this.pnlAuthentication.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuOK);
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			// 
			// mnuOK
			// 
			resources.ApplyResources(this.mnuOK, "mnuOK");
			this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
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
			this.edtTitle.TabStop = false;
			// 
			// dialogSubtitle1
			// 
			resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
			this.dialogSubtitle1.Name = "dialogSubtitle1";
			this.dialogSubtitle1.TabStop = false;
			// 
			// mainPanel
			// 
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Controls.Add(this.lblLeaveBlank);
			this.mainPanel.Controls.Add(this.pnlAuthentication);
			this.mainPanel.Controls.Add(this.chkUsesAuthentication);
			this.mainPanel.Controls.Add(this.label1);
			this.mainPanel.Controls.Add(this.edtUrl);
			this.mainPanel.Controls.Add(this.lblTitle);
			this.mainPanel.Controls.Add(this.edtTitle);
			this.mainPanel.Name = "mainPanel";
			// 
			// lblLeaveBlank
			// 
			resources.ApplyResources(this.lblLeaveBlank, "lblLeaveBlank");
			this.lblLeaveBlank.Name = "lblLeaveBlank";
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
			this.edtPassword.TabStop = false;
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
			this.edtUserId.TabStop = false;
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
			// EditChannelDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.dialogSubtitle1);
			this.Menu = this.mainMenu1;
			this.Name = "EditChannelDialog";
			this.mainPanel.ResumeLayout(false);
			this.pnlAuthentication.ResumeLayout(false);
			this.ResumeLayout(false);

			}
		#region Public

		/// <summary>
		/// -1 until a ShowDialog overload sets it from the section or the channel; it is handed to
		/// the parser as the new channel's section.
		/// </summary>
		private int mSectionId = -1;
		
		public EditChannelDialog()
			{
			InitializeComponent();
			}

		// NON MODIFIES 'RECORD'
		public NewsChannel ShowDialog( System.Windows.Forms.Form ownerForm, NewsSection section )
			{
			// using(this) disposes the form when the call returns, so each instance can serve only
			// one ShowDialog call.
			using ( this )
				{
				mSectionId = section.Id;
				mChannel = null;
				IDataObject iData = Clipboard.GetDataObject();
				if ( iData != null && iData.GetDataPresent(DataFormats.StringFormat) && ((string)iData.GetData(typeof(string))).StartsWith("http://")) 
					{
					edtUrl.Text = (string)iData.GetData(typeof(string));
					edtUrl.SelectionStart = 0;
					edtUrl.SelectionLength = edtUrl.TextLength;
					}
				else
					{
					edtUrl.SelectionStart = edtUrl.TextLength;
					}
				Owner = ownerForm;
				// By this point OnClosing has already passed mChannel to Create (if IsNew) or
				// Update.
				if ( ShowDialog() == DialogResult.OK )
					return mChannel;
				else
					return null;
				}
			}

		// MODIFIES 'RECORD' 
		public bool ShowDialog( System.Windows.Forms.Form ownerForm, NewsChannel channel )
			{
			using ( this )
				{
				mChannel = channel;
				mSectionId = mChannel.NewsSectionId;
				edtUrl.Text = mChannel.Url;
				edtUrl.SelectionStart = edtUrl.TextLength;
				edtTitle.Text = mChannel.Title;
				chkUsesAuthentication.Checked = mChannel.AuthenticationRequired;
				edtUserId.Text  = mChannel.UserId;
				edtPassword.Text = mChannel.Password;
				mUrlWasEdited = false;
				lblLeaveBlank.Visible = false;
				Owner = ownerForm;
				// A true result means OnClosing has already saved the edited fields to the record.
				return ShowDialog() == DialogResult.OK;
				}
			}

		protected override void OnClosing( CancelEventArgs e )
			{
			base.OnClosing( e );
			// The soft input panel is hidden on every close, cancel included.
			Utils.SipShowIM( (uint)Utils.SipFlags.SIPF_OFF );
			if ( DialogResult == DialogResult.Cancel )
				return; // no checks are made when cancelling

			// ValidateUrl must run first: it can replace mChannel and fill a blank title, which
			// ValidateTitle and the copy below depend on. Setting e.Cancel keeps the dialog open.
			if ( !ValidateUrl() )
				{
				e.Cancel = true;
				return;
				}

			if ( !ValidateTitle() )
				{
				e.Cancel = true;
				return;
				}

			// Values are trimmed before they are stored. IsNew chooses between Create against
			// Globals.Database and Update.
			if ( mChannel != null ) // other myst be has been moified
				{
				mChannel.Url = edtUrl.Text.Trim();
				mChannel.Title = edtTitle.Text.Trim();
				mChannel.UserId = edtUserId.Text.Trim();
				mChannel.Password = edtPassword.Text.Trim();
				mChannel.AuthenticationRequired = this.chkUsesAuthentication.Checked;
				if ( mChannel.IsNew )
					mChannel.Create( Globals.Database );
				else
					mChannel.Update();
				}
			}

		#endregion

		#region Delegates
		
		private void mnuOK_Click( object sender, EventArgs e )
			{
			DialogResult = DialogResult.OK;
			}

		private void mnuCancel_Click( object sender, EventArgs e )
			{
			DialogResult = DialogResult.Cancel;
			}

		private void edtUrl_TextChanged( object sender, EventArgs e )
			{
			mUrlWasEdited = true;
			}

		/// <summary>
		/// While the soft input panel is enabled, mainPanel is docked to the top and cut off at the
		/// bottom of the visible desktop so the fields stay above it. Disabling the panel restores
		/// Fill.
		/// </summary>
		private void inputPanel1_EnabledChanged( object sender, EventArgs e)
			{
			if ( inputPanel1.Enabled == true )
				{
				mainPanel.Dock = DockStyle.Top;
				mainPanel.Height = inputPanel1.VisibleDesktop.Height - mainPanel.Top;
				}
			else
				{
				mainPanel.Dock = DockStyle.Fill;
				}
			}

		private void chkUsesAuthentication_CheckStateChanged( object sender, EventArgs e )
			{
			// The credential boxes can be edited only while the box is checked, but OnClosing
			// saves their text either way.
			pnlAuthentication.Enabled = chkUsesAuthentication.Checked;
			}
		#endregion

		#region Private

		private void WarningMessage( string title, string message  )
			{
			Cursor.Current = null;
			MessageBox.Show( message
				, title
				, MessageBoxButtons.OK
				, MessageBoxIcon.Exclamation
				, MessageBoxDefaultButton.Button1
				);
			}

		private void ErrorMessage( string message  )
			{
			Cursor.Current = null;
			MessageBox.Show( message
				, "Message"
				, MessageBoxButtons.OK
				, MessageBoxIcon.Exclamation
				, MessageBoxDefaultButton.Button1
				);
			}
			
		// fills mChannles with url
		private bool ValidateUrl()
			{
			string url = edtUrl.Text.Trim();
			if ( url == "" )
				{
				ErrorMessage( Resources.UrlMustBeProvided );
				edtUrl.Focus();
				return false;
				}

			// An unchanged URL skips the network check and the parse, so editing only the title or
			// credentials works offline.
			if ( !mUrlWasEdited )
				return true;

			if ( !NetUtil.IsNetworked() )
				{
				WarningMessage( Resources.ActivateInternetTitle, Resources.ActivateInternet );
				edtUrl.Focus();
				return false;
				}		

			try
				{
				Cursor.Current = Cursors.WaitCursor;
				// A new channel becomes the freshly parsed channel; an existing one is kept. The
				// feed's title is copied only into a blank title box.
				NewsChannel parsed = new WebContentPreParser().Parse( mSectionId, url );
				if ( mChannel == null || mChannel.IsNew )
					mChannel = parsed;
				if ( edtTitle.Text.Trim() == "" )
					edtTitle.Text = parsed.Title;
				}
			catch
				{
				// Any exception from parsing, network errors included, is reported as no access
				// and keeps focus on the URL.
				ErrorMessage( Resources.SourceNoAccess );
				edtUrl.Focus();
				return false;
				}
			finally
				{
				Cursor.Current = null;
				}
			return true;
			}
	
		private bool ValidateTitle()
			{
			string title = edtTitle.Text.Trim();
			// For a new channel a blank title is not an error, since ValidateUrl has just filled
			// it from parsed.Title.
			if ( title == "" && mChannel != null && !mChannel.IsNew ) // if mChannel is "new" then it doesn't matter , wich will be 
				{												// assigned with Title variable 					
				ErrorMessage( Resources.TitleMustBeSpecified );
				edtTitle.Focus();
				return false;
				}
			return true;
			}

		#endregion

		}
	}
