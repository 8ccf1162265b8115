/*
 * Shows a modal dialog whose version label is filled from the running assembly's version. Both
 * labels paint the watermark behind their text, and the OK menu item closes the dialog.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Shopping
{
	/// <summary>
	/// Shows the program's name and version.
	/// </summary>
	public class AboutDialog : Form
	{
		A6Label lblTitle;
		A6Label lblVersion;
		A6Watermark watermark;
		MainMenu mainMenu1;
		MenuItem mnuOk;

		public AboutDialog(Form ownerForm)
		{
			InitializeComponent();
			this.Owner = ownerForm;
			// The designer text is a format string that takes the assembly version.
			lblVersion.Text = string.Format(lblVersion.Text, Assembly.GetExecutingAssembly().GetName().Version);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
			this.lblTitle = new RALVOVIA.Windows.Forms.A6Label();
			this.lblVersion = new RALVOVIA.Windows.Forms.A6Label();
			this.watermark = new RALVOVIA.Windows.Forms.A6Watermark();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuOk = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.ForeColor = System.Drawing.SystemColors.Highlight;
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabStop = false;
			this.lblTitle.TextAlign = RALVOVIA.Windows.Forms.Alignment.BottomCenter;
			this.lblTitle.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.label_DrawBackground);
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.TabStop = false;
			this.lblVersion.TextAlign = RALVOVIA.Windows.Forms.Alignment.TopCenter;
			this.lblVersion.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.label_DrawBackground);
			// 
			// watermark
			// 
			resources.ApplyResources(this.watermark, "watermark");
			this.watermark.Name = "watermark";
			this.watermark.OriginalImage = ((System.Drawing.Image)(resources.GetObject("watermark.OriginalImage")));
			this.watermark.TabStop = false;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuOk);
			// 
			// mnuOk
			// 
			resources.ApplyResources(this.mnuOk, "mnuOk");
			this.mnuOk.Click += new System.EventHandler(this.mnuOk_Click);
			// 
			// AboutDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.watermark);
			this.Menu = this.mainMenu1;
			this.Name = "AboutDialog";
			this.ResumeLayout(false);
		}

		void mnuOk_Click(object sender, EventArgs e)
		{
			// Setting DialogResult on a modal form closes it, so ShowDialog returns OK.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Both labels hook this so the watermark image is drawn behind their text.
		/// </summary>
		void label_DrawBackground(Graphics g, Rectangle bounds)
		{
			watermark.DrawInForm(g, bounds);
		}
	}
}
