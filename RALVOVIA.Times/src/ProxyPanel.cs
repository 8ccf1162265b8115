/*
 * Edits the proxy settings in ApplicationOptions. The constructor fills the check box and text
 * boxes from them, and the check box's CheckStateChanged handler enables or disables the settings
 * panel. Save checks the port first and then writes every field back, so it writes either all six
 * values or none.
 */
using System;
using System.Windows.Forms;
using RALVOVIA.CoreLib;

namespace RALVOVIA.Times
{
	/// <summary>
	/// The proxy settings (CoreLib.ApplicationOptions) as a panel, the proxy page of OptionsDialog
	/// for ProxyOptionsDialog: it loads them when created and writes them on Save.
	/// </summary>
	public class ProxyPanel : UserControl
	{
		private CheckBox chkUseProxy;
		private Panel pnlProxySettings;
		private Label lblServerAddress;
		private Label lblPort;
		private Label lblUserName;
		private Label lblPassword;
		private Label lblDomain;
		private RALVOVIA.Windows.Forms.A6TextBox txtProxyServer;
		private RALVOVIA.Windows.Forms.A6TextBox txtPort;
		private RALVOVIA.Windows.Forms.A6TextBox txtUserId;
		private RALVOVIA.Windows.Forms.A6TextBox txtPwd;
		private RALVOVIA.Windows.Forms.A6TextBox txtDom;

		public ProxyPanel()
		{
			InitializeComponent();

			chkUseProxy.Checked = ApplicationOptions.UseProxy;
			// Set directly: assigning an unchanged Checked raises no CheckStateChanged.
			pnlProxySettings.Enabled = ApplicationOptions.UseProxy;
			txtProxyServer.Text = ApplicationOptions.ProxyUrl;
			txtPort.Text = ApplicationOptions.ProxyPort.ToString();
			txtUserId.Text = ApplicationOptions.ProxyUserId;
			txtPwd.Text = ApplicationOptions.ProxyPassword;
			txtDom.Text = ApplicationOptions.ProxyDomain;
		}

		/// <summary>
		/// Writes the settings; a port that is no number is refused with OptionsDialog's message,
		/// nothing is written and false is returned. An empty port means 80.
		/// </summary>
		public bool Save()
		{
			// An empty port skips the check. Any other text must parse as an int, so "8080"
			// passes, while "80a" or a number beyond int's range shows the message and returns
			// before any option changes.
			if (txtPort.Text.Length > 0)
			{
				try
				{
					int.Parse(txtPort.Text);
				}
				catch
				{
					MessageBox.Show(Resources.InvalidPortMsgText, Resources.InvalidPortMsgTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					txtPort.Focus();
					txtPort.SelectAll();
					return false;
				}
			}

			ApplicationOptions.UseProxy = chkUseProxy.Checked;
			ApplicationOptions.ProxyUrl = txtProxyServer.Text;
			// Convert.ToInt32 cannot throw here, because the same text has already passed
			// int.Parse.
			ApplicationOptions.ProxyPort = (txtPort.Text.Length > 0 ? Convert.ToInt32(txtPort.Text) : 80);
			ApplicationOptions.ProxyUserId = txtUserId.Text;
			ApplicationOptions.ProxyPassword = txtPwd.Text;
			ApplicationOptions.ProxyDomain = txtDom.Text;
			return true;
		}

		private void chkUseProxy_CheckStateChanged(object sender, EventArgs e)
		{
			// Disabling the panel disables all the text boxes inside it, but Save still writes
			// their text whether the proxy is on or off.
			pnlProxySettings.Enabled = chkUseProxy.Checked;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxyPanel));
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
			this.pnlProxySettings.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.chkUseProxy, "chkUseProxy");
			this.chkUseProxy.Name = "chkUseProxy";
			this.chkUseProxy.CheckStateChanged += new System.EventHandler(this.chkUseProxy_CheckStateChanged);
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
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.chkUseProxy);
			this.Controls.Add(this.pnlProxySettings);
			this.Name = "ProxyPanel";
			resources.ApplyResources(this, "$this");
			this.pnlProxySettings.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
