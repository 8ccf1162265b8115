/*
 * Presents the news reader's preferences on four tabs and copies them between the controls and two
 * stores: Engine.Options for display, refresh and browsing, and CoreLib.ApplicationOptions for the
 * proxy. The constructor reads both stores into the controls. The OK and second menu items only
 * set DialogResult, which closes the dialog and leads into OnClosing. OnClosing writes the
 * controls back unless the result is Cancel, and it can hold the dialog open when the proxy port
 * isn't a number.
 */
using System;
using System.Windows.Forms;

namespace RALVOVIA.Times {
	internal class OptionsDialog : Form {
	    private System.ComponentModel.IContainer components;
	    private MainMenu mainMenu1;
	    private MenuItem mnuOK;
	    private MenuItem mnuMenu;
	    private RALVOVIA.Windows.Forms.A6TabControl tabs;
	    private TabPage tabPresentation;
	    private TabPage tabProxy;
	    private TabPage tabRefresh;
	    private DialogSubtitle dialogSubtitle1;
	    private CheckBox chkUseProxy;
	    private Panel pnlProxySettings;
	    private RALVOVIA.Windows.Forms.A6TextBox txtDom;
	    private RALVOVIA.Windows.Forms.A6TextBox txtPwd;
	    private RALVOVIA.Windows.Forms.A6TextBox txtUserId;
	    private RALVOVIA.Windows.Forms.A6TextBox txtPort;
	    private RALVOVIA.Windows.Forms.A6TextBox txtProxyServer;
	    private Label lblDomain;
	    private Label lblPassword;
	    private Label lblUserName;
	    private Label lblPort;
	    private Label lblServerAddress;
	    private Label label2;
	    private CheckBox chkAllowBgRefresh;
	    private Label label3;
	    private CheckBox chkDownloadNewsImages;
	    private Label label4;
	    private Label label6;
	    private Label label5;
	    private CheckBox chkMergeHeadlines;
	    private CheckBox chkShowNewsAuthors;
	    private Label label1;
	    private CheckBox chkFullScreen;
	    private ComboBox cboFontSizes;
	    private CheckBox chkShowIconBar;
	    private CheckBox chkShowBrowsedNews;
	    private NumericUpDown numEnclosureSize;
	    private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
	    private RALVOVIA.Windows.Forms.A6Label lblNewsSortOrder;
	    private ComboBox cboNewsSortOrder;
	    private TabPage tabOther;
	    private Label label7;
	    private CheckBox chkSingleClickOpenBrowser;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the control tree, with each control's text, position and size loaded from the
        /// form's resources by ApplyResources. Layout is suspended while children are added and
        /// resumed at the end, so the form lays out once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuOK = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.tabs = new RALVOVIA.Windows.Forms.A6TabControl();
            this.tabPresentation = new System.Windows.Forms.TabPage();
            this.lblNewsSortOrder = new RALVOVIA.Windows.Forms.A6Label();
            this.cboNewsSortOrder = new System.Windows.Forms.ComboBox();
            this.chkMergeHeadlines = new System.Windows.Forms.CheckBox();
            this.chkShowNewsAuthors = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkFullScreen = new System.Windows.Forms.CheckBox();
            this.cboFontSizes = new System.Windows.Forms.ComboBox();
            this.chkShowIconBar = new System.Windows.Forms.CheckBox();
            this.chkShowBrowsedNews = new System.Windows.Forms.CheckBox();
            this.tabRefresh = new System.Windows.Forms.TabPage();
            this.numEnclosureSize = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.chkDownloadNewsImages = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chkAllowBgRefresh = new System.Windows.Forms.CheckBox();
            this.tabProxy = new System.Windows.Forms.TabPage();
            this.chkUseProxy = new System.Windows.Forms.CheckBox();
            this.pnlProxySettings = new System.Windows.Forms.Panel();
            this.txtDom = new RALVOVIA.Windows.Forms.A6TextBox();
            this.txtPwd = new RALVOVIA.Windows.Forms.A6TextBox();
            this.txtUserId = new RALVOVIA.Windows.Forms.A6TextBox();
            this.txtPort = new RALVOVIA.Windows.Forms.A6TextBox();
            this.txtProxyServer = new RALVOVIA.Windows.Forms.A6TextBox();
            this.lblDomain = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblServerAddress = new System.Windows.Forms.Label();
            this.tabOther = new System.Windows.Forms.TabPage();
            this.label7 = new System.Windows.Forms.Label();
            this.chkSingleClickOpenBrowser = new System.Windows.Forms.CheckBox();
            this.dialogSubtitle1 = new RALVOVIA.Times.DialogSubtitle();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.tabs.SuspendLayout();
            this.tabPresentation.SuspendLayout();
            this.tabRefresh.SuspendLayout();
            this.tabProxy.SuspendLayout();
            this.pnlProxySettings.SuspendLayout();
            this.tabOther.SuspendLayout();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.mnuOK);
            this.mainMenu1.MenuItems.Add(this.mnuMenu);
            resources.ApplyResources(this.mnuOK, "mnuOK");
            this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
            resources.ApplyResources(this.mnuMenu, "mnuMenu");
            this.mnuMenu.Click += new System.EventHandler(this.mnuMenu_Click);
            resources.ApplyResources(this.tabs, "tabs");
            this.tabs.Controls.Add(this.tabPresentation);
            this.tabs.Controls.Add(this.tabRefresh);
            this.tabs.Controls.Add(this.tabProxy);
            this.tabs.Controls.Add(this.tabOther);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            resources.ApplyResources(this.tabPresentation, "tabPresentation");
            this.tabPresentation.Controls.Add(this.lblNewsSortOrder);
            this.tabPresentation.Controls.Add(this.cboNewsSortOrder);
            this.tabPresentation.Controls.Add(this.chkMergeHeadlines);
            this.tabPresentation.Controls.Add(this.chkShowNewsAuthors);
            this.tabPresentation.Controls.Add(this.label1);
            this.tabPresentation.Controls.Add(this.chkFullScreen);
            this.tabPresentation.Controls.Add(this.cboFontSizes);
            this.tabPresentation.Controls.Add(this.chkShowIconBar);
            this.tabPresentation.Controls.Add(this.chkShowBrowsedNews);
            this.tabPresentation.Name = "tabPresentation";
            resources.ApplyResources(this.lblNewsSortOrder, "lblNewsSortOrder");
            this.lblNewsSortOrder.Name = "lblNewsSortOrder";
            this.lblNewsSortOrder.TabStop = false;
            this.lblNewsSortOrder.TextAlign = RALVOVIA.Windows.Forms.Alignment.Left;
            resources.ApplyResources(this.cboNewsSortOrder, "cboNewsSortOrder");
            this.cboNewsSortOrder.Items.Add(resources.GetString("cboNewsSortOrder.Items"));
            this.cboNewsSortOrder.Items.Add(resources.GetString("cboNewsSortOrder.Items1"));
            this.cboNewsSortOrder.Name = "cboNewsSortOrder";
            resources.ApplyResources(this.chkMergeHeadlines, "chkMergeHeadlines");
            this.chkMergeHeadlines.Name = "chkMergeHeadlines";
            resources.ApplyResources(this.chkShowNewsAuthors, "chkShowNewsAuthors");
            this.chkShowNewsAuthors.Name = "chkShowNewsAuthors";
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.chkFullScreen, "chkFullScreen");
            this.chkFullScreen.Name = "chkFullScreen";
            resources.ApplyResources(this.cboFontSizes, "cboFontSizes");
            this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items"));
            this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items1"));
            this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items2"));
            this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items3"));
            this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items4"));
            this.cboFontSizes.Name = "cboFontSizes";
            resources.ApplyResources(this.chkShowIconBar, "chkShowIconBar");
            this.chkShowIconBar.Name = "chkShowIconBar";
            resources.ApplyResources(this.chkShowBrowsedNews, "chkShowBrowsedNews");
            this.chkShowBrowsedNews.Name = "chkShowBrowsedNews";
            resources.ApplyResources(this.tabRefresh, "tabRefresh");
            this.tabRefresh.Controls.Add(this.numEnclosureSize);
            this.tabRefresh.Controls.Add(this.label6);
            this.tabRefresh.Controls.Add(this.label5);
            this.tabRefresh.Controls.Add(this.label4);
            this.tabRefresh.Controls.Add(this.label3);
            this.tabRefresh.Controls.Add(this.chkDownloadNewsImages);
            this.tabRefresh.Controls.Add(this.label2);
            this.tabRefresh.Controls.Add(this.chkAllowBgRefresh);
            this.tabRefresh.Name = "tabRefresh";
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
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            resources.ApplyResources(this.chkDownloadNewsImages, "chkDownloadNewsImages");
            this.chkDownloadNewsImages.Name = "chkDownloadNewsImages";
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this.chkAllowBgRefresh, "chkAllowBgRefresh");
            this.chkAllowBgRefresh.Name = "chkAllowBgRefresh";
            resources.ApplyResources(this.tabProxy, "tabProxy");
            this.tabProxy.Controls.Add(this.chkUseProxy);
            this.tabProxy.Controls.Add(this.pnlProxySettings);
            this.tabProxy.Name = "tabProxy";
            resources.ApplyResources(this.chkUseProxy, "chkUseProxy");
            this.chkUseProxy.Name = "chkUseProxy";
            this.chkUseProxy.CheckStateChanged += new System.EventHandler(this.chkUseProxy_CheckStateChanged);
            resources.ApplyResources(this.pnlProxySettings, "pnlProxySettings");
            this.pnlProxySettings.Controls.Add(this.txtDom);
            this.pnlProxySettings.Controls.Add(this.txtPwd);
            this.pnlProxySettings.Controls.Add(this.txtUserId);
            this.pnlProxySettings.Controls.Add(this.txtPort);
            this.pnlProxySettings.Controls.Add(this.txtProxyServer);
            this.pnlProxySettings.Controls.Add(this.lblDomain);
            this.pnlProxySettings.Controls.Add(this.lblPassword);
            this.pnlProxySettings.Controls.Add(this.lblUserName);
            this.pnlProxySettings.Controls.Add(this.lblPort);
            this.pnlProxySettings.Controls.Add(this.lblServerAddress);
            this.pnlProxySettings.Name = "pnlProxySettings";
            resources.ApplyResources(this.txtDom, "txtDom");
            this.txtDom.Name = "txtDom";
            resources.ApplyResources(this.txtPwd, "txtPwd");
            this.txtPwd.Name = "txtPwd";
            resources.ApplyResources(this.txtUserId, "txtUserId");
            this.txtUserId.Name = "txtUserId";
            resources.ApplyResources(this.txtPort, "txtPort");
            this.txtPort.Name = "txtPort";
            resources.ApplyResources(this.txtProxyServer, "txtProxyServer");
            this.txtProxyServer.Name = "txtProxyServer";
            resources.ApplyResources(this.lblDomain, "lblDomain");
            this.lblDomain.Name = "lblDomain";
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            resources.ApplyResources(this.lblServerAddress, "lblServerAddress");
            this.lblServerAddress.Name = "lblServerAddress";
            resources.ApplyResources(this.tabOther, "tabOther");
            this.tabOther.Controls.Add(this.label7);
            this.tabOther.Controls.Add(this.chkSingleClickOpenBrowser);
            this.tabOther.Name = "tabOther";
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            resources.ApplyResources(this.chkSingleClickOpenBrowser, "chkSingleClickOpenBrowser");
            this.chkSingleClickOpenBrowser.Name = "chkSingleClickOpenBrowser";
            resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
            this.dialogSubtitle1.Name = "dialogSubtitle1";
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.Controls.Add(this.dialogSubtitle1);
            this.Controls.Add(this.tabs);
            this.Menu = this.mainMenu1;
            this.Name = "OptionsDialog";
            this.tabs.ResumeLayout(false);
            this.tabPresentation.ResumeLayout(false);
            this.tabRefresh.ResumeLayout(false);
            this.tabProxy.ResumeLayout(false);
            this.pnlProxySettings.ResumeLayout(false);
            this.tabOther.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Order matters here: InitializeComponent must run first, because every control used below
		/// is created there.
		/// </summary>
		public OptionsDialog(Form ownerForm) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Owner = ownerForm;

			// prefs

			chkFullScreen.Checked = Engine.Options.FullScreen;
			chkShowIconBar.Checked = Engine.Options.ShowIconBar;
			chkShowBrowsedNews.Checked = Engine.Options.ShowBrowsedNews;
			chkShowNewsAuthors.Checked = Engine.Options.ShowNewsAuthors;
			chkMergeHeadlines.Checked = Engine.Options.MergeSectionHeadlines;

			// The enum value is used directly as the list index, so enum order must match the item
			// order in the resources.
			cboNewsSortOrder.SelectedIndex = (int)Times.Engine.Options.NewsSortOrder;

			// Maps the four named sizes to indexes 0 to 3, and anything else to index 4. For
			// example, Bigger selects 3 and Biggest falls to default and selects 4.
			switch (Times.Engine.Options.FontSize) {
				case Engine.FontSize.Smallest:
				cboFontSizes.SelectedIndex = 0;
				break;
				case Engine.FontSize.Smaller:
				cboFontSizes.SelectedIndex = 1;
				break;
				case Engine.FontSize.Normal:
				cboFontSizes.SelectedIndex = 2;
				break;
				case Engine.FontSize.Bigger:
				cboFontSizes.SelectedIndex = 3;
				break;
				default:
				cboFontSizes.SelectedIndex = 4;
				break;		
			}

			chkAllowBgRefresh.Checked = Engine.Options.AllowAutomaticCommunication;
			chkDownloadNewsImages.Checked = Engine.Options.DownloadNewsImages;

			// Must fit the control's range: the Maximum is 10000 and the arrows step by 5.
			numEnclosureSize.Value = Engine.Options.MaxEnclosureSize;

			chkAllowBgRefresh.Checked = Engine.Options.AllowAutomaticCommunication;

			// proxy

			chkUseProxy.Checked = RALVOVIA.CoreLib.ApplicationOptions.UseProxy;
			// Keeps the proxy fields greyed out when no proxy is used;
			// chkUseProxy_CheckStateChanged keeps them in step afterwards.
			pnlProxySettings.Enabled = RALVOVIA.CoreLib.ApplicationOptions.UseProxy;
			txtProxyServer.Text = RALVOVIA.CoreLib.ApplicationOptions.ProxyUrl;
			txtPort.Text = RALVOVIA.CoreLib.ApplicationOptions.ProxyPort.ToString();
			txtUserId.Text = RALVOVIA.CoreLib.ApplicationOptions.ProxyUserId;
			txtPwd.Text = RALVOVIA.CoreLib.ApplicationOptions.ProxyPassword;
			txtDom.Text = RALVOVIA.CoreLib.ApplicationOptions.ProxyDomain;

			// other

			chkSingleClickOpenBrowser.Checked = Engine.Options.SingleClickOpenBrowser;
		
			// Always opens on the first tab, whatever tab was chosen last time.
			tabs.SelectedIndex = 0;
		}

		/// <summary>
		/// Runs for every close. A Cancel result returns before anything is written, so the stores
		/// keep their old values.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
 			base.OnClosing(e);
			if (DialogResult == DialogResult.Cancel) {
				return;
			}

			Times.Engine.Options.FullScreen = chkFullScreen.Checked;
			Times.Engine.Options.ShowIconBar = chkShowIconBar.Checked;
			Times.Engine.Options.ShowBrowsedNews = chkShowBrowsedNews.Checked;
			Times.Engine.Options.ShowNewsAuthors = chkShowNewsAuthors.Checked;
			Times.Engine.Options.MergeSectionHeadlines = chkMergeHeadlines.Checked;

            Times.Engine.Options.NewsSortOrder = (Engine.NewsSortOrder)cboNewsSortOrder.SelectedIndex;

			// This is the reverse of the constructor's mapping. Any index outside 0 to 3,
			// including -1 when nothing is selected, saves Biggest.
			switch(cboFontSizes.SelectedIndex) {
				case 0:
				Engine.Options.FontSize = Times.Engine.FontSize.Smallest;
 				break;
				case 1:
				Engine.Options.FontSize = Times.Engine.FontSize.Smaller;
 				break;
				case 2:
				Engine.Options.FontSize = Times.Engine.FontSize.Normal;
 				break;
				case 3:
				Engine.Options.FontSize = Times.Engine.FontSize.Bigger;
 				break;
				default:
				Engine.Options.FontSize = Times.Engine.FontSize.Biggest;
 				break;				
			}

			Times.Engine.Options.AllowAutomaticCommunication = chkAllowBgRefresh.Checked;
			Times.Engine.Options.DownloadNewsImages = chkDownloadNewsImages.Checked;

			// The control holds a decimal; the cast drops any fraction.
			Times.Engine.Options.MaxEnclosureSize = (int)numEnclosureSize.Value;

			// proxy options
			if (txtPort.Text.Length > 0) {
				// A non-numeric port shows a warning and sets e.Cancel to keep the dialog open. It
				// then focuses and selects the text so it can be retyped. The proxy settings below
				// are not written in that case.
				try {
					int.Parse(txtPort.Text);
				}
				catch {
					MessageBox.Show(Resources.InvalidPortMsgText, Resources.InvalidPortMsgTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					e.Cancel = true;
					txtPort.Focus();
					txtPort.SelectAll();
					return;
				}
			}
			Times.Engine.Options.AllowAutomaticCommunication = chkAllowBgRefresh.Checked;
			RALVOVIA.CoreLib.ApplicationOptions.UseProxy = chkUseProxy.Checked;
			RALVOVIA.CoreLib.ApplicationOptions.ProxyUrl = txtProxyServer.Text;
            // An empty port box saves 80, so "" gives 80 and "8080" gives 8080. A non-empty value
            // has already passed the parse check above.
            RALVOVIA.CoreLib.ApplicationOptions.ProxyPort = (txtPort.Text.Length>0 ? System.Convert.ToInt32(txtPort.Text) : 80);
            RALVOVIA.CoreLib.ApplicationOptions.ProxyUserId = txtUserId.Text;
            RALVOVIA.CoreLib.ApplicationOptions.ProxyPassword = txtPwd.Text;
            RALVOVIA.CoreLib.ApplicationOptions.ProxyDomain = txtDom.Text;

			Times.Engine.Options.SingleClickOpenBrowser = chkSingleClickOpenBrowser.Checked;
		}

		private void mnuOK_Click(object sender, System.EventArgs e) {
			// On a modal dialog, setting DialogResult closes it, which raises OnClosing and saves
			// the settings.
			this.DialogResult = DialogResult.OK;
		}

		private void mnuMenu_Click(object sender, System.EventArgs e) {
			// A Cancel result makes OnClosing skip every write, so this item discards all edits.
			this.DialogResult = DialogResult.Cancel;
		}

		private void chkUseProxy_CheckStateChanged(object sender, System.EventArgs e)
		{
			pnlProxySettings.Enabled = chkUseProxy.Checked;
		}
	}
}
