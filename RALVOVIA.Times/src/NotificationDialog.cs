/*
 * Shows queued messages one at a time in a single owned dialog. Callers on any thread add text to
 * a shared static list, then use Invoke to run the display step on the owner's UI thread. Only one
 * dialog exists at a time, held in a static field. Each OK press shows the next queued message.
 * When the list is empty, OK disposes the dialog and clears the field, so the next notification
 * builds a new one. The list doubles as the lock guarding both the queue and that field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RALVOVIA.Times.Engine;
using RALVOVIA.Times.LicenseEngine;

namespace RALVOVIA.Times {
  public class NotificationDialog : Form {
    private static NotificationDialog mDialog;
    private IContainer components;
    private static List<string> mMessages = new List<string>();

    public static void ShowNotification(Form ownerForm, string message) {
      lock (mMessages) {
        mMessages.Add(message);
      }
      // Invoke blocks the caller until the UI thread runs this. If a dialog is already open, the
      // message simply waits in the list for OK.
      ownerForm.Invoke(new ShowNotificationDialogDelegate(ShowNotificationDialog), new object[] { ownerForm });
    }

    private static void ShowNotificationDialog(Form ownerForm) {
      lock (mMessages) {
        if (mDialog == null && mMessages.Count > 0) {
          mDialog = new NotificationDialog(ownerForm);
          mDialog.Show();
          // The first queued message is taken off the list only after the dialog exists, so it is
          // shown exactly once.
          mDialog.lblMessage.Text = mMessages[0];
          mMessages.RemoveAt(0);
        }
      }
    }

    private NotificationDialog(Form ownerForm) {
      this.InitializeComponent();
      this.Owner = ownerForm;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null))
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationDialog));
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.mnuOK = new System.Windows.Forms.MenuItem();
      this.lblMessage = new System.Windows.Forms.Label();
      this.timesFormHeader1 = new RALVOVIA.Times.TimesFormHeader();
      this.panel1 = new System.Windows.Forms.Panel();
      this.panel2 = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.mnuOK);
      // 
      // mnuOK
      // 
      resources.ApplyResources(this.mnuOK, "mnuOK");
      this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
      // 
      // lblMessage
      // 
      resources.ApplyResources(this.lblMessage, "lblMessage");
      this.lblMessage.Name = "lblMessage";
      // 
      // timesFormHeader1
      // 
      resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
      this.timesFormHeader1.BackColor = System.Drawing.Color.White;
      this.timesFormHeader1.Name = "timesFormHeader1";
      this.timesFormHeader1.TabStop = false;
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // panel2
      // 
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      // 
      // NotificationDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.lblMessage);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.timesFormHeader1);
      this.Menu = this.mainMenu1;
      this.Name = "NotificationDialog";
      this.ResumeLayout(false);

    }

    private void mnuOK_Click(object sender, EventArgs e) {
      lock (mMessages) {
        // An empty list means nothing is left to show, so the dialog closes and the slot frees for
        // a fresh one.
        if (mMessages.Count == 0) {
          mDialog.Dispose();
          mDialog = null;
        }
        else {
          lblMessage.Text = mMessages[0];
          mMessages.RemoveAt(0);
        }
      }
    }

    private MainMenu mainMenu1;
    private MenuItem mnuOK;
    private Label lblMessage;
    private TimesFormHeader timesFormHeader1;
    private Panel panel1;
    private Panel panel2;
    private delegate void ShowNotificationDialogDelegate(Form ownerForm);
  }
}
