/*
 * Lets the user pick a file from the Personal special folder and imports it as OPML.
 * ShowOpmlImportDialog opens the dialog modally, listing every file in that folder by name. With
 * no files, the list is hidden, Import is disabled and a label names the folder. The import itself
 * runs in OnClosing for any result other than Cancel. Success reports the imported count and
 * failure a generic message, and the form closes either way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times {
  public class OpmlImportDialog : Form {
    private IContainer components;

    private OpmlImportDialog(Form owner, string dirPath) {
      this.InitializeComponent();
      this.Owner = owner;
      string[] files = Directory.GetFiles(dirPath);
      if (files.Length == 0) {
        mnuImport.Enabled = listView1.Visible = false;
        // The label's resource text serves as a format string, with the folder path as argument 0.
        lblNoFileMessage.Text = string.Format(lblNoFileMessage.Text, dirPath);
      }
      else {
        foreach (string path in files) {
          ListViewItem lv = new ListViewItem(Path.GetFileName(path));
          listView1.Items.Add(lv);
        }
        // Preselecting the first file gives SelectedFilePath an index even if Import is pressed at
        // once.
        listView1.Items[0].Selected = true;
        lblNoFileMessage.Visible = false;
        listView1.Focus();
      }
    }

    public static bool ShowOpmlImportDialog(Form owner) {
      // SelectedFilePath rebuilds this same Personal folder path, so the two must stay in step.
      string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      using (OpmlImportDialog dlg = new OpmlImportDialog(owner, desktopPath))
        return dlg.ShowDialog() == DialogResult.OK;
    }

    protected override void OnClosing(CancelEventArgs e) {
      base.OnClosing(e);
      // Only Cancel skips the import; OK from the Import item runs it before the form closes.
      if (this.DialogResult == DialogResult.Cancel)
        return;

      Cursor.Current = Cursors.WaitCursor;
      try {
        // The returned count fills the placeholder in the success message, e.g. 12 gives that text
        // with "12".
        int count = Times.Engine.OpmlFile.Import(this.SelectedFilePath, string.Empty, string.Empty);
        string msg = string.Format(Resources.ImportSuccessMsg, count.ToString());
        Cursor.Current = null;
        MessageBox.Show(msg, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
      }
      catch {
        Cursor.Current = null;
        MessageBox.Show(Resources.ImportFailMsg, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
      }
    }

    private string SelectedFilePath {
      get {
        // Joins the folder path and the first selected item's text, the bare file name added in
        // the constructor, with a backslash.
        return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + listView1.Items[listView1.SelectedIndices[0]].Text;
      }
    }

    private void mnuImport_Click(object sender, EventArgs e) {
      this.DialogResult = DialogResult.OK;
    }

    private void mnuCancel_Click(object sender, EventArgs e) {
      this.DialogResult = DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null))
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpmlImportDialog));
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.mnuImport = new System.Windows.Forms.MenuItem();
      this.mnuCancel = new System.Windows.Forms.MenuItem();
      this.listView1 = new System.Windows.Forms.ListView();
      this.lblNoFileMessage = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.mnuImport);
      this.mainMenu1.MenuItems.Add(this.mnuCancel);
      // 
      // mnuImport
      // 
      resources.ApplyResources(this.mnuImport, "mnuImport");
      this.mnuImport.Click += new System.EventHandler(this.mnuImport_Click);
      // 
      // mnuCancel
      // 
      resources.ApplyResources(this.mnuCancel, "mnuCancel");
      this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
      // 
      // listView1
      // 
      resources.ApplyResources(this.listView1, "listView1");
      this.listView1.FullRowSelect = true;
      this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listView1.Name = "listView1";
      this.listView1.View = System.Windows.Forms.View.List;
      // 
      // lblNoFileMessage
      // 
      resources.ApplyResources(this.lblNoFileMessage, "lblNoFileMessage");
      this.lblNoFileMessage.Name = "lblNoFileMessage";
      // 
      // OpmlImportDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.lblNoFileMessage);
      this.Controls.Add(this.listView1);
      this.Menu = this.mainMenu1;
      this.Name = "OpmlImportDialog";
      this.ResumeLayout(false);

    }

    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem mnuImport;
    private System.Windows.Forms.MenuItem mnuCancel;
    private System.Windows.Forms.ListView listView1;
    private System.Windows.Forms.Label lblNoFileMessage;
  }
}
