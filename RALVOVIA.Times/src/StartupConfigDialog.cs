/*
 * Runs a setup wizard whose pages are the form's child controls, shown one at a time.
 * mCurPageIndex is the position in Controls of the visible page. Next finds the page whose
 * IStep.StepIndex equals that index, saves its settings or stops on a failed internet check, then
 * moves forward. Reaching the last page creates the database and closes the dialog with OK.
 * PrepareMenus recomputes the Prev and Next states after every move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
	public class StartupConfigDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();

			base.Dispose( disposing );
		}
		private System.Windows.Forms.MenuItem mnuPrev;
		private System.Windows.Forms.MenuItem mnuNext;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupConfigDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuPrev = new System.Windows.Forms.MenuItem();
			this.mnuNext = new System.Windows.Forms.MenuItem();
			this.startupConfigWelcomeStep1 = new RALVOVIA.Times.StartupConfigWelcomeStep();
			this.chooseLanguagesStep1 = new RALVOVIA.Times.ChooseLanguagesStep();
			this.automaticConnectionstep1 = new RALVOVIA.Times.AutomaticRefreshStep();
			this.proxySetupStep1 = new RALVOVIA.Times.ProxySetupStep();
			this.internetOpenStep1 = new RALVOVIA.Times.InternetCheckStep();
			this.databaseLocationStep1 = new RALVOVIA.Times.DatabaseLocationStep();
			this.databaseCreationStep1 = new RALVOVIA.Times.DatabaseCreationStep();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuPrev);
			this.mainMenu1.MenuItems.Add(this.mnuNext);
			// 
			// mnuPrev
			// 
			resources.ApplyResources(this.mnuPrev, "mnuPrev");
			this.mnuPrev.Click += new System.EventHandler(this.mnuPrev_Click);
			// 
			// mnuNext
			// 
			resources.ApplyResources(this.mnuNext, "mnuNext");
			this.mnuNext.Click += new System.EventHandler(this.mnuNext_Click);
			// 
			// startupConfigWelcomeStep1
			// 
			resources.ApplyResources(this.startupConfigWelcomeStep1, "startupConfigWelcomeStep1");
			this.startupConfigWelcomeStep1.BackColor = System.Drawing.Color.White;
			this.startupConfigWelcomeStep1.Name = "startupConfigWelcomeStep1";
			// 
			// chooseLanguagesStep1
			// 
			resources.ApplyResources(this.chooseLanguagesStep1, "chooseLanguagesStep1");
			this.chooseLanguagesStep1.Name = "chooseLanguagesStep1";
			// 
			// automaticConnectionstep1
			// 
			resources.ApplyResources(this.automaticConnectionstep1, "automaticConnectionstep1");
			this.automaticConnectionstep1.BackColor = System.Drawing.Color.White;
			this.automaticConnectionstep1.Name = "automaticConnectionstep1";
			// 
			// proxySetupStep1
			// 
			resources.ApplyResources(this.proxySetupStep1, "proxySetupStep1");
			this.proxySetupStep1.BackColor = System.Drawing.Color.White;
			this.proxySetupStep1.Name = "proxySetupStep1";
			// 
			// internetOpenStep1
			// 
			resources.ApplyResources(this.internetOpenStep1, "internetOpenStep1");
			this.internetOpenStep1.BackColor = System.Drawing.Color.White;
			this.internetOpenStep1.Name = "internetOpenStep1";
			// 
			// databaseLocationStep1
			// 
			resources.ApplyResources(this.databaseLocationStep1, "databaseLocationStep1");
			this.databaseLocationStep1.BackColor = System.Drawing.Color.White;
			this.databaseLocationStep1.Name = "databaseLocationStep1";
			// 
			// databaseCreationStep1
			// 
			resources.ApplyResources(this.databaseCreationStep1, "databaseCreationStep1");
			this.databaseCreationStep1.BackColor = System.Drawing.Color.White;
			this.databaseCreationStep1.Name = "databaseCreationStep1";
			// 
			// StartupConfigDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.startupConfigWelcomeStep1);
			this.Controls.Add(this.chooseLanguagesStep1);
			this.Controls.Add(this.automaticConnectionstep1);
			this.Controls.Add(this.proxySetupStep1);
			this.Controls.Add(this.internetOpenStep1);
			this.Controls.Add(this.databaseLocationStep1);
			this.Controls.Add(this.databaseCreationStep1);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "SartupConfigDialog";
			this.ResumeLayout(false);

		}
		#endregion

		private DatabaseCreationStep databaseCreationStep1;
		private DatabaseLocationStep databaseLocationStep1;
		private ProxySetupStep proxySetupStep1;
		private StartupConfigWelcomeStep startupConfigWelcomeStep1;
		private AutomaticRefreshStep automaticConnectionstep1;
		private InternetCheckStep internetOpenStep1;
		private ChooseLanguagesStep chooseLanguagesStep1;

		public StartupConfigDialog(Form ownerForm)
		{
			InitializeComponent();
			this.Owner = ownerForm;
			PrepareMenus();
		}

		/// <summary>
		/// Position in Controls of the visible page, starting at the first added control.
		/// </summary>
		private int mCurPageIndex = 0;
		private void PrepareMenus()
		{
			// With seven pages, index 6 is the last: both Prev and Next are disabled there, and
			// Prev is also disabled at index 0.
			this.mnuPrev.Enabled = mCurPageIndex != 0 && mCurPageIndex != this.Controls.Count - 1;
			this.mnuNext.Enabled = mCurPageIndex != this.Controls.Count - 1;
		}

		private void mnuPrev_Click(object sender, System.EventArgs e)
		{
			this.Controls[mCurPageIndex].Visible = false;
			
			if(mCurPageIndex > 0)
				mCurPageIndex--;

			this.Controls[mCurPageIndex].Visible = true;
			PrepareMenus();
		}
		
		private void mnuNext_Click(object sender, System.EventArgs e)
		{
			Control control = null;
			// Every child control must implement IStep, or the cast throws InvalidCastException.
			foreach(Control c in this.Controls)
				if(((IStep)c).StepIndex == mCurPageIndex)
				{
					control = c;
					break;
				}
			
			// Step 0 and the final step have no case, so moving past them saves nothing.
			switch(((IStep)control).StepIndex)
			{
				case 1:
					(control as ChooseLanguagesStep).Save();
					break;
				case 2:
					(control as AutomaticRefreshStep).Save();
					break;
				case 3:
					(control as ProxySetupStep).Save();
					break;
				case 4:
					// A failed check returns before hiding the page, so the wizard stays on step
					// 4.
					if(!(control as InternetCheckStep).CheckInternet())
						return;

					break;
				case 5:
					(control as DatabaseLocationStep).Save();
					break;
			}
			this.Controls[mCurPageIndex].Visible = false;

			if(mCurPageIndex < this.Controls.Count - 1)
				mCurPageIndex++;

			this.Controls[mCurPageIndex].Visible = true;
			
			PrepareMenus();
			
			// Database creation runs immediately after the last page becomes visible, then the
			// dialog closes with OK.
			if(mCurPageIndex == this.Controls.Count - 1)
			{
				this.databaseCreationStep1.CreateDatabase();
				this.DialogResult = DialogResult.OK;
			}
		}
	}
}
