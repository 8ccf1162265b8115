/*
 * Edits three engine options through combo boxes: automatic communication, news image downloads
 * and maximum enclosure size. The constructor turns the static Options values into selected
 * indexes, and OnClosing writes them back unless the result is Cancel. The two boolean lists use
 * index 0 for false and 1 for true, so their resource items must keep that order. The enclosure
 * list has eleven items, and index 10 stands for int.MaxValue.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace RALVOVIA.Times {
  public class RefreshOptionsDialog : Form {
    private IContainer components;

    public RefreshOptionsDialog(Form ownerForm) {
      this.InitializeComponent();
      this.Owner = ownerForm;
      cboBgRefresh.SelectedIndex = Times.Engine.Options.AllowAutomaticCommunication ? 1 : 0;
      cboDownloadImages.SelectedIndex = Times.Engine.Options.DownloadNewsImages ? 1 : 0;
      // int.MaxValue maps to the last of the eleven items rather than being matched by text.
      if (Times.Engine.Options.MaxEnclosureSize == int.MaxValue)
        cboEnclosureSize.SelectedIndex = 10;
      else {
        string size = Times.Engine.Options.MaxEnclosureSize.ToString();
        int index = 0;
        // The size is matched by exact item text; e.g. a value of 500 selects the item "500". With
        // no match, index 0 is kept.
        for (int i = 0; i < cboEnclosureSize.Items.Count; i++) {
          if ((string)cboEnclosureSize.Items[i] == size) {
            index = i;
            break;
          }
        }
        cboEnclosureSize.SelectedIndex = index;
      }
    }

    protected override void OnClosing(CancelEventArgs e) {
      base.OnClosing(e);
      if (this.DialogResult == DialogResult.Cancel)
        return;

      Times.Engine.Options.AllowAutomaticCommunication = cboBgRefresh.SelectedIndex == 1;
      Times.Engine.Options.DownloadNewsImages = cboDownloadImages.SelectedIndex == 1;
      if (cboEnclosureSize.SelectedIndex == 10)
        Times.Engine.Options.MaxEnclosureSize = int.MaxValue;
      else
        Times.Engine.Options.MaxEnclosureSize = Convert.ToInt32(cboEnclosureSize.SelectedItem);
    }

    private void lnkMoreInfoRefresh_Click(object sender, EventArgs e) {
      MessageBox.Show(Resources.MoreInfoBckRefresh, Resources.MoreInfo, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
    }

    private void mnuOK_Click(object sender, EventArgs e) {
      this.DialogResult = DialogResult.OK;
    }

    private void mniCancel_Click(object sender, EventArgs e) {
      this.DialogResult = DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null))
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RefreshOptionsDialog));
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.mnuOK = new System.Windows.Forms.MenuItem();
      this.mniCancel = new System.Windows.Forms.MenuItem();
      this.pnlRefresh = new System.Windows.Forms.Panel();
      this.cboEnclosureSize = new System.Windows.Forms.ComboBox();
      this.label4 = new System.Windows.Forms.Label();
      this.cboDownloadImages = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.cboBgRefresh = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.pnlRefresh.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.mnuOK);
      this.mainMenu1.MenuItems.Add(this.mniCancel);
      // 
      // mnuOK
      // 
      resources.ApplyResources(this.mnuOK, "mnuOK");
      this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
      // 
      // mniCancel
      // 
      resources.ApplyResources(this.mniCancel, "mniCancel");
      this.mniCancel.Click += new System.EventHandler(this.mniCancel_Click);
      // 
      // pnlRefresh
      // 
      resources.ApplyResources(this.pnlRefresh, "pnlRefresh");
      this.pnlRefresh.Controls.Add(this.cboEnclosureSize);
      this.pnlRefresh.Controls.Add(this.label4);
      this.pnlRefresh.Controls.Add(this.cboDownloadImages);
      this.pnlRefresh.Controls.Add(this.label3);
      this.pnlRefresh.Controls.Add(this.cboBgRefresh);
      this.pnlRefresh.Controls.Add(this.label2);
      this.pnlRefresh.Name = "pnlRefresh";
      // 
      // cboEnclosureSize
      // 
      resources.ApplyResources(this.cboEnclosureSize, "cboEnclosureSize");
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items1"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items2"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items3"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items4"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items5"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items6"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items7"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items8"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items9"));
      this.cboEnclosureSize.Items.Add(resources.GetString("cboEnclosureSize.Items10"));
      this.cboEnclosureSize.Name = "cboEnclosureSize";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // cboDownloadImages
      // 
      resources.ApplyResources(this.cboDownloadImages, "cboDownloadImages");
      this.cboDownloadImages.Items.Add(resources.GetString("cboDownloadImages.Items"));
      this.cboDownloadImages.Items.Add(resources.GetString("cboDownloadImages.Items1"));
      this.cboDownloadImages.Name = "cboDownloadImages";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // cboBgRefresh
      // 
      resources.ApplyResources(this.cboBgRefresh, "cboBgRefresh");
      this.cboBgRefresh.Items.Add(resources.GetString("cboBgRefresh.Items"));
      this.cboBgRefresh.Items.Add(resources.GetString("cboBgRefresh.Items1"));
      this.cboBgRefresh.Name = "cboBgRefresh";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // RefreshOptionsDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.pnlRefresh);
      this.Menu = this.mainMenu1;
      this.Name = "RefreshOptionsDialog";
      this.pnlRefresh.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem mnuOK;
    private System.Windows.Forms.Panel pnlRefresh;
    private System.Windows.Forms.ComboBox cboEnclosureSize;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox cboDownloadImages;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.ComboBox cboBgRefresh;
    private System.Windows.Forms.MenuItem mniCancel;
  }
}
