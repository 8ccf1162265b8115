/*
 * Skips itself when a database already exists in the configured folder; otherwise it shows a modal
 * dialog prefilled with that folder. Create opens a database in the typed folder and disposes it,
 * saves the folder in Options only if that worked, and closes with OK. Exit closes with Cancel, so
 * CheckDatabase returns false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Databases;
using RALVOVIA.Windows.Forms;
using RALVOVIA.Shopping.Engine;

namespace RALVOVIA.Shopping
{
	/// <summary>
	/// Asks, on the first start, for the folder where the database is to be made, and makes it.
	/// </summary>
	public class DatabaseLocationDialog : Form
	{
		A6Label lblMessage;
		A6Label lblFolder;
		A6TextBox txtFolder;
		A6Watermark watermark;
		MainMenu mainMenu1;
		MenuItem mnuCreate;
		MenuItem mnuExit;

		private DatabaseLocationDialog(Form ownerForm)
		{
			InitializeComponent();
			this.Owner = ownerForm;
			txtFolder.Text = Options.DatabaseLocation;
		}

		/// <summary>
		/// True when the database at Options.DatabaseLocation exists or has just been made there;
		/// false when the user chose Exit.
		/// </summary>
		public static bool CheckDatabase(Form ownerForm)
		{
			if (Database.Exists(Options.DatabaseLocation)) return true;
			using (DatabaseLocationDialog dlg = new DatabaseLocationDialog(ownerForm))
			{
				return dlg.ShowDialog() == DialogResult.OK;
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseLocationDialog));
			this.lblMessage = new RALVOVIA.Windows.Forms.A6Label();
			this.lblFolder = new RALVOVIA.Windows.Forms.A6Label();
			this.txtFolder = new RALVOVIA.Windows.Forms.A6TextBox();
			this.watermark = new RALVOVIA.Windows.Forms.A6Watermark();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuCreate = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			resources.ApplyResources(this.lblMessage, "lblMessage");
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.TabStop = false;
			this.lblMessage.TextAlign = RALVOVIA.Windows.Forms.Alignment.TopLeft;
			this.lblMessage.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.label_DrawBackground);
			// 
			// lblFolder
			// 
			resources.ApplyResources(this.lblFolder, "lblFolder");
			this.lblFolder.ForeColor = System.Drawing.SystemColors.Highlight;
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.TabStop = false;
			this.lblFolder.TextAlign = RALVOVIA.Windows.Forms.Alignment.BottomLeft;
			this.lblFolder.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.label_DrawBackground);
			// 
			// txtFolder
			// 
			resources.ApplyResources(this.txtFolder, "txtFolder");
			this.txtFolder.Name = "txtFolder";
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
			this.mainMenu1.MenuItems.Add(this.mnuCreate);
			this.mainMenu1.MenuItems.Add(this.mnuExit);
			// 
			// mnuCreate
			// 
			resources.ApplyResources(this.mnuCreate, "mnuCreate");
			this.mnuCreate.Click += new System.EventHandler(this.mnuCreate_Click);
			// 
			// mnuExit
			// 
			resources.ApplyResources(this.mnuExit, "mnuExit");
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// DatabaseLocationDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lblFolder);
			this.Controls.Add(this.txtFolder);
			this.Controls.Add(this.watermark);
			this.Menu = this.mainMenu1;
			this.Name = "DatabaseLocationDialog";
			this.ResumeLayout(false);
		}

		void mnuCreate_Click(object sender, EventArgs e)
		{
			// Trimmed so leading or trailing spaces do not become part of the saved path.
			string folder = txtFolder.Text.Trim();
			try
			{
				// Opening a database in an empty folder makes its first file.
				new Database(folder, ShoppingSession.DATABASE_VERSION, ShoppingSession.FILE_THRESHOLD_KB).Dispose();
			}
			catch (Exception ex)
			{
				// On failure the message is shown and DialogResult stays unset, so the dialog
				// stays open to correct the folder or exit.
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			// Saved only after the database was made, so later Database.Exists checks look in this
			// folder.
			Options.DatabaseLocation = folder;
			DialogResult = DialogResult.OK;
		}

		void mnuExit_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		void label_DrawBackground(Graphics g, Rectangle bounds)
		{
			watermark.DrawInForm(g, bounds);
		}
	}
}
