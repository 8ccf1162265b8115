/*
 * Loads the proxy settings from ApplicationOptions into a checkbox and five text fields, lets the
 * user edit them, and writes them back only when Save is called. The checkbox enables or disables
 * the panel holding every proxy field. The port field is checked as the user types. StepIndex
 * reports a fixed position of 3 through IStep.
 */
using System;
using RALVOVIA.CoreLib;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	public class ProxySetupStep : UserControl, IStep
	{
		#region UI Components

		private CheckBox chkUseProxy;
		private Panel pnlProxySettings;
		private Label lblUserName;
		private Label lblServerAddress;
		private Label lblPort;
		private RALVOVIA.Windows.Forms.A6TextBox txtUserId;
		private RALVOVIA.Windows.Forms.A6TextBox txtPort;
		private RALVOVIA.Windows.Forms.A6TextBox txtProxyServer;
		private Label lblPassword;
		private RALVOVIA.Windows.Forms.A6TextBox txtDom;
		private RALVOVIA.Windows.Forms.A6TextBox txtPwd;
		private Label lblDomain;
		private TimesFormHeader timesFormHeader1;
		#endregion

		public int StepIndex
		{
			get { return 3; }
		}

		public ProxySetupStep()
		{
			this.InitializeComponent();
			this.chkUseProxy.Checked = ApplicationOptions.UseProxy;
			this.txtProxyServer.Text = ApplicationOptions.ProxyUrl;
			// The stored port is shown through ToString, so a saved value of 0 appears as "0"
			// rather than an empty field.
			this.txtPort.Text = ApplicationOptions.ProxyPort.ToString();
			this.txtUserId.Text = ApplicationOptions.ProxyUserId;
			this.txtPwd.Text = ApplicationOptions.ProxyPassword;
			this.txtDom.Text = ApplicationOptions.ProxyDomain;
			// The handler does not fire if the loaded value matches the checkbox's initial state,
			// so the panel state is set directly here.
			this.pnlProxySettings.Enabled = this.chkUseProxy.Checked;
			this.chkUseProxy.Focus();
		}

		/// <summary>
		/// Values take effect only when Save runs; the constructor reads them and nothing else
		/// writes back.
		/// </summary>
		public void Save()
		{
			ApplicationOptions.UseProxy = this.chkUseProxy.Checked;
			ApplicationOptions.ProxyUrl = this.txtProxyServer.Text;
			// An empty port field saves as 80; any other text goes to Int32.Parse, which throws
			// for text that is not an integer or is out of range.
			ApplicationOptions.ProxyPort = (this.txtPort.Text.Length > 0 ? Int32.Parse(this.txtPort.Text) : 80);
			ApplicationOptions.ProxyUserId = this.txtUserId.Text;
			ApplicationOptions.ProxyPassword = this.txtPwd.Text;
			ApplicationOptions.ProxyDomain = this.txtDom.Text;
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxySetupStep));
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
			this.timesFormHeader1 = new TimesFormHeader();
			this.pnlProxySettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkUseProxy
			// 
			resources.ApplyResources(this.chkUseProxy, "chkUseProxy");
			this.chkUseProxy.Name = "chkUseProxy";
			this.chkUseProxy.CheckStateChanged += new System.EventHandler(this.chkUseProxy_CheckStateChanged);
			// 
			// pnlProxySettings
			// 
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
			resources.ApplyResources(this.pnlProxySettings, "pnlProxySettings");
			this.pnlProxySettings.Name = "pnlProxySettings";
			// 
			// txtDom
			// 
			resources.ApplyResources(this.txtDom, "txtDom");
			this.txtDom.Name = "txtDom";
			// 
			// txtPwd
			// 
			resources.ApplyResources(this.txtPwd, "txtPwd");
			this.txtPwd.Name = "txtPwd";
			// 
			// txtUserId
			// 
			resources.ApplyResources(this.txtUserId, "txtUserId");
			this.txtUserId.Name = "txtUserId";
			// 
			// txtPort
			// 
			resources.ApplyResources(this.txtPort, "txtPort");
			this.txtPort.Name = "txtPort";
			this.txtPort.TextChanged += new System.EventHandler(this.txtPort_TextChanged);
			// 
			// txtProxyServer
			// 
			resources.ApplyResources(this.txtProxyServer, "txtProxyServer");
			this.txtProxyServer.Name = "txtProxyServer";
			// 
			// lblDomain
			// 
			resources.ApplyResources(this.lblDomain, "lblDomain");
			this.lblDomain.Name = "lblDomain";
			// 
			// lblPassword
			// 
			resources.ApplyResources(this.lblPassword, "lblPassword");
			this.lblPassword.Name = "lblPassword";
			// 
			// lblUserName
			// 
			resources.ApplyResources(this.lblUserName, "lblUserName");
			this.lblUserName.Name = "lblUserName";
			// 
			// lblPort
			// 
			resources.ApplyResources(this.lblPort, "lblPort");
			this.lblPort.Name = "lblPort";
			// 
			// lblServerAddress
			// 
			resources.ApplyResources(this.lblServerAddress, "lblServerAddress");
			this.lblServerAddress.Name = "lblServerAddress";
			// 
			// timesFormHeader1
			// 
			this.timesFormHeader1.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
			this.timesFormHeader1.Name = "timesFormHeader1";
			// 
			// ProxySetupStep
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.timesFormHeader1);
			this.Controls.Add(this.chkUseProxy);
			this.Controls.Add(this.pnlProxySettings);
			this.Name = "ProxySetupStep";
			resources.ApplyResources(this, "$this");
			this.pnlProxySettings.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void chkUseProxy_CheckStateChanged(object sender, EventArgs e)
		{
			// Every proxy field sits inside this panel, so they all follow the checkbox together.
			this.pnlProxySettings.Enabled = this.chkUseProxy.Checked;
			if (this.chkUseProxy.Checked)
			{
				this.txtProxyServer.Focus();
				// Moving the caret to the end means typing appends to the loaded address instead
				// of landing before it.
				this.txtProxyServer.SelectionStart = this.txtProxyServer.Text.Length;
			}

		}

		private void txtPort_TextChanged(object sender, EventArgs e)
		{
			// An empty field passes without a warning, so the user can clear it and retype.
			if (this.txtPort.Text.Length == 0)
				return;
			if (!ConvertUtil.IsNumeric(this.txtPort.Text))
			{
				// Setting Text below raises TextChanged again, so the shortened value is checked
				// again, repeating until it passes or becomes empty.
				MessageBox.Show(
					Resources.NumericValueWanted,
					Resources.Validate,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button1);

				// Only the last character is dropped, which assumes the non-digit was just typed
				// at the end; a one-character value becomes empty.
				if (this.txtPort.Text.Length == 1)
					this.txtPort.Text = string.Empty;
				else
					this.txtPort.Text = this.txtPort.Text.Substring(0, this.txtPort.Text.Length - 1);

			}
		}
	}
}
