/*
 * Shows a beta notice whose content depends on the current time compared with a fixed end date.
 * Before that date, the welcome label's text is filled in with the date and the expired label is
 * hidden. From that date on, the expired label shows and the evaluate item is disabled, so exit is
 * the only action left. The two menu items close the dialog with OK or Cancel, and the labels
 * paint the picture box's image behind their text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Shopping
{
	public class BetaDialog : System.Windows.Forms.Form
	{
		#region Private members

		private System.ComponentModel.IContainer components;
		private A6Label lblWelcome;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuEvaluate;
		private A6Label lblTitle;
		private System.Windows.Forms.MenuItem mnuExit;
		private A6Label lblOver;

		private readonly DateTime BETA_END_DATE = new DateTime(2006, 10, 12);

		#endregion

		#region Constructor

		private BetaDialog(System.Windows.Forms.Form ownerForm)
		{
			InitializeComponent();

			this.Owner = ownerForm;

			if (DateTime.Now < this.BETA_END_DATE)
			{
				// The welcome text from resources serves as a format string, and its placeholder
				// receives the end date in long form.
				this.lblWelcome.Text = string.Format(
					this.lblWelcome.Text, this.BETA_END_DATE.ToLongDateString());

				this.lblOver.Visible = false;
			}
			else
			{
				this.lblWelcome.Visible = false;
				this.lblOver.Visible = true;

				this.mnuEvaluate.Enabled = false;
			}
		}

		#endregion Constructor

		#region Event Handling
		private void mnuEvaluate_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void mnuExit_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void DrawBackground(Graphics g, Rectangle bounds)
		{
			// Offsets the image by the bounds' origin, so each label draws the part of the picture
			// that lies behind it.
			g.DrawImage(this.pictureBox1.Image,
				this.pictureBox1.Left - bounds.Left,
				this.pictureBox1.Top - bounds.Top);
		}
		#endregion Event Handling

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion Dispose

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(RALVOVIA.Shopping.BetaDialog));
			this.lblWelcome = new RALVOVIA.Windows.Forms.A6Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuEvaluate = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.lblTitle = new RALVOVIA.Windows.Forms.A6Label();
			this.lblOver = new RALVOVIA.Windows.Forms.A6Label();
			this.SuspendLayout();
			// 
			// lblWelcome
			// 
			resources.ApplyResources(this.lblWelcome, "lblWelcome");
			this.lblWelcome.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.lblWelcome.Name = "lblWelcome";
			this.lblWelcome.TabStop = false;
			this.lblWelcome.TextAlign = RALVOVIA.Windows.Forms.Alignment.TopLeft;
			this.lblWelcome.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.DrawBackground);
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuEvaluate);
			this.mainMenu1.MenuItems.Add(this.mnuExit);
			// 
			// mnuEvaluate
			// 
			resources.ApplyResources(this.mnuEvaluate, "mnuEvaluate");
			this.mnuEvaluate.Click += new System.EventHandler(this.mnuEvaluate_Click);
			// 
			// mnuExit
			// 
			resources.ApplyResources(this.mnuExit, "mnuExit");
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabStop = false;
			this.lblTitle.TextAlign = RALVOVIA.Windows.Forms.Alignment.BottomCenter;
			this.lblTitle.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(this.DrawBackground);
			// 
			// lblOver
			// 
			resources.ApplyResources(this.lblOver, "lblOver");
			this.lblOver.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.lblOver.Name = "lblOver";
			this.lblOver.TabStop = false;
			this.lblOver.TextAlign = RALVOVIA.Windows.Forms.Alignment.TopLeft;
			// 
			// BetaDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblWelcome);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblOver);
			this.Menu = this.mainMenu1;
			this.Name = "BetaDialog";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
