using System;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Shown by Program instead of the reader on a device that is not a Windows Mobile Pocket PC:
	/// it says the device is not supported, and Exit closes it.
	/// </summary>
	public class IncompatibleInstallerForm : Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.Label lblMessage;

		public IncompatibleInstallerForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncompatibleInstallerForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.lblMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuExit);
			// 
			// mnuExit
			// 
			resources.ApplyResources(this.mnuExit, "mnuExit");
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// lblMessage
			// 
			resources.ApplyResources(this.lblMessage, "lblMessage");
			this.lblMessage.Name = "lblMessage";
			// 
			// IncompatibleInstallerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lblMessage);
			this.Menu = this.mainMenu1;
			this.Name = "IncompatibleInstallerForm";
			this.ResumeLayout(false);
		}

		private void mnuExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
