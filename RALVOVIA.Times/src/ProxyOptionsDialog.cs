/*
 * Hosts a ProxyPanel in an options form with OK and Cancel menu items. On any close other than
 * Cancel, OnClosing asks the panel to save. If Save returns false, the form stays open, so the
 * user must fix the entries or cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Times {
  public class ProxyOptionsDialog : Form {
    private ProxyPanel proxyPanel1;

    public ProxyOptionsDialog(Form ownerForm) {
      this.InitializeComponent();
      this.Owner = ownerForm;
    }

    protected override void OnClosing(CancelEventArgs e) {
      base.OnClosing(e);
      if (this.DialogResult == DialogResult.Cancel)
        return;

      e.Cancel = !proxyPanel1.Save();
    }

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxyOptionsDialog));
      this.panel1 = new System.Windows.Forms.Panel();
      this.proxyPanel1 = new RALVOVIA.Times.ProxyPanel();
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.mnuOK = new System.Windows.Forms.MenuItem();
      this.mnuCancel = new System.Windows.Forms.MenuItem();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Controls.Add(this.proxyPanel1);
      this.panel1.Name = "panel1";
      // 
      // proxyPanel1
      // 
      resources.ApplyResources(this.proxyPanel1, "proxyPanel1");
      this.proxyPanel1.Name = "proxyPanel1";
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
      // ProxyOptionsDialog
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.panel1);
      this.Menu = this.mainMenu1;
      this.Name = "ProxyOptionsDialog";
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem mnuOK;
    private System.Windows.Forms.MenuItem mnuCancel;
    private System.Windows.Forms.Panel panel1;

    private void mnuOK_Click(object sender, EventArgs e) {
      this.DialogResult = DialogResult.OK;
    }

    private void mnuCancel_Click(object sender, EventArgs e) {
      this.DialogResult = DialogResult.Cancel;
    }
  }
}
