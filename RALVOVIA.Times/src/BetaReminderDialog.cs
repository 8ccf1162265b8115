/*
 * Shows a dialog whose text depends on the current time. Before BETA_END_DATE it fills that date
 * into lblBetaDate. From then on it shows lblBetaOver and disables mnuEvaluate. Each menu item
 * sets DialogResult, which closes a modal showing with OK or Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Der BetaReminderDialog ist ein Formular, welches den Benutzer auf das Ende der Beta-Phase hinweist.
	/// </summary>
	public class BetaReminderDialog : Form
	{
		readonly DateTime BETA_END_DATE = new DateTime(2007, 3, 1);

		#region Form Designer Generated Stuff

		private System.Windows.Forms.Label lblBetaDate;
		private System.Windows.Forms.Label lblBetaOver;
		private System.Windows.Forms.MainMenu mainMenu1;
		private TimesFormHeader	 timesFormHeader1;
		private MenuItem mnuExit;
		private MenuItem mnuEvaluate;

		#endregion

		public BetaReminderDialog(Form ownerForm)
		{
			InitializeComponent();

			this.Owner = ownerForm;

			if (System.DateTime.Now < BETA_END_DATE)
			{
				// The label's resource text serves as the format string, so it needs a {0}
				// placeholder for the long date.
				lblBetaDate.Text = string.Format(lblBetaDate.Text, BETA_END_DATE.ToLongDateString());
				lblBetaOver.Visible = false;
			}
			else
			{
				lblBetaDate.Visible = false;
				lblBetaOver.Visible = true;
				mnuEvaluate.Enabled = false;
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BetaReminderDialog));
			this.lblBetaDate = new System.Windows.Forms.Label();
			this.lblBetaOver = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuEvaluate = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.timesFormHeader1 = new RALVOVIA.Times.TimesFormHeader();
			this.SuspendLayout();
			// 
			// lblBetaDate
			// 
			resources.ApplyResources(this.lblBetaDate, "lblBetaDate");
			this.lblBetaDate.Name = "lblBetaDate";
			// 
			// lblBetaOver
			// 
			resources.ApplyResources(this.lblBetaOver, "lblBetaOver");
			this.lblBetaOver.Name = "lblBetaOver";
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
			// timesFormHeader1
			// 
			resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
			this.timesFormHeader1.BackColor = System.Drawing.Color.White;
			this.timesFormHeader1.Name = "timesFormHeader1";
			this.timesFormHeader1.TabStop = false;
			// 
			// BetaReminderDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.timesFormHeader1);
			this.Controls.Add(this.lblBetaOver);
			this.Controls.Add(this.lblBetaDate);
			this.Menu = this.mainMenu1;
			this.Name = "BetaReminderDialog";
			this.ResumeLayout(false);

		}


		private void mnuEvaluate_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void mnuExit_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
	}
}
