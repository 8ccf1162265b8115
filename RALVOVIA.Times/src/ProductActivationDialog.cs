/*
 * Shows a licensing dialog that reports the product's activation state and lets the user activate
 * with an email address. The constructor reads Engine.Options.ActivationStatus and sets the status
 * label, its colour, and whether Activate is enabled. Each Activate click sends the email to
 * Engine.NewsSession.ActivateLicense and updates those same controls from the returned status. The
 * Evaluate/Exit menu caption is the dialog's state: Exit closes with Cancel, otherwise OK. The
 * trial lasts 15 days from Engine.Options.TrialStartDate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
	public class ProductActivationDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuActivate;
		private System.Windows.Forms.MenuItem mnuEvaluateExit;
		private System.Windows.Forms.PictureBox HeaderPicture;
		private RALVOVIA.Windows.Forms.A6Label lblProductActivation;
		private RALVOVIA.Windows.Forms.A6Label lblActivationStatus;
		private System.Windows.Forms.Panel pnlActivation;
		private RALVOVIA.Windows.Forms.A6TextBox txtEmail;
		private RALVOVIA.Windows.Forms.A6Label lblEmail;
		private RALVOVIA.Windows.Forms.A6Label lblInstruction;

		/// <summary>
		/// Disposes the designer's component container only on an explicit dispose, then lets the
		/// base form release its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductActivationDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuActivate = new System.Windows.Forms.MenuItem();
			this.mnuEvaluateExit = new System.Windows.Forms.MenuItem();
			this.HeaderPicture = new System.Windows.Forms.PictureBox();
			this.lblProductActivation = new RALVOVIA.Windows.Forms.A6Label();
			this.lblActivationStatus = new RALVOVIA.Windows.Forms.A6Label();
			this.pnlActivation = new System.Windows.Forms.Panel();
			this.txtEmail = new RALVOVIA.Windows.Forms.A6TextBox();
			this.lblEmail = new RALVOVIA.Windows.Forms.A6Label();
			this.lblInstruction = new RALVOVIA.Windows.Forms.A6Label();
			this.pnlActivation.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuActivate);
			this.mainMenu1.MenuItems.Add(this.mnuEvaluateExit);
			// 
			// mnuActivate
			// 
			resources.ApplyResources(this.mnuActivate, "mnuActivate");
			this.mnuActivate.Click += new System.EventHandler(this.mnuActivate_Click);
			// 
			// mnuEvaluateExit
			// 
			resources.ApplyResources(this.mnuEvaluateExit, "mnuEvaluateExit");
			this.mnuEvaluateExit.Click += new System.EventHandler(this.mnuEvaluateExit_Click);
			// 
			// HeaderPicture
			// 
			resources.ApplyResources(this.HeaderPicture, "HeaderPicture");
			this.HeaderPicture.Name = "HeaderPicture";
			// 
			// lblProductActivation
			// 
			resources.ApplyResources(this.lblProductActivation, "lblProductActivation");
			this.lblProductActivation.Name = "lblProductActivation";
			this.lblProductActivation.TabStop = false;
			this.lblProductActivation.TextAlign = RALVOVIA.Windows.Forms.Alignment.MiddleLeft;
			// 
			// lblActivationStatus
			// 
			resources.ApplyResources(this.lblActivationStatus, "lblActivationStatus");
			this.lblActivationStatus.Name = "lblActivationStatus";
			this.lblActivationStatus.TabStop = false;
			this.lblActivationStatus.TextAlign = RALVOVIA.Windows.Forms.Alignment.MiddleLeft;
			// 
			// pnlActivation
			// 
			this.pnlActivation.Controls.Add(this.txtEmail);
			this.pnlActivation.Controls.Add(this.lblEmail);
			resources.ApplyResources(this.pnlActivation, "pnlActivation");
			this.pnlActivation.Name = "pnlActivation";
			// 
			// txtEmail
			// 
			resources.ApplyResources(this.txtEmail, "txtEmail");
			this.txtEmail.ForeColor = System.Drawing.Color.DarkBlue;
			this.txtEmail.Name = "txtEmail";
			// 
			// lblEmail
			// 
			resources.ApplyResources(this.lblEmail, "lblEmail");
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.TabStop = false;
			this.lblEmail.TextAlign = RALVOVIA.Windows.Forms.Alignment.MiddleLeft;
			// 
			// lblInstruction
			// 
			resources.ApplyResources(this.lblInstruction, "lblInstruction");
			this.lblInstruction.Name = "lblInstruction";
			this.lblInstruction.TabStop = false;
			this.lblInstruction.TextAlign = RALVOVIA.Windows.Forms.Alignment.MiddleLeft;
			// 
			// ProductActivationDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblInstruction);
			this.Controls.Add(this.pnlActivation);
			this.Controls.Add(this.lblActivationStatus);
			this.Controls.Add(this.lblProductActivation);
			this.Controls.Add(this.HeaderPicture);
			this.Menu = this.mainMenu1;
			this.Name = "ProductActivationDialog";
			this.pnlActivation.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public ProductActivationDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Counts Activate clicks, including those with an empty email; from the sixth click on, an
		/// abused or retired result disables Activate.
		/// </summary>
		private int mRetry = 0;
		/// <summary>
		/// Chains to the parameterless constructor first so every control exists before it is
		/// configured here.
		/// </summary>
		public ProductActivationDialog(Form ownerForm):this()
		{
			Owner = ownerForm;
			//compose header image
			HeaderPicture.Image = Books.Medias.GetImageGeneric();
			switch (Engine.Options.ActivationStatus)
			{
				case CoreLib.ActivationStatus.LicenseAbused:
					// mRetry is still 0 when the constructor runs, so this yields true.
					mnuActivate.Enabled = (mRetry > 5)?false:true;
					mnuEvaluateExit.Text = Resources.Exit;
					lblActivationStatus.Text = Resources.ActivationAbusedLicense;
					lblActivationStatus.ForeColor = Color.Red;
					break;
				case CoreLib.ActivationStatus.LicenseRetired:
					mnuActivate.Enabled = (mRetry > 5)?false:true;
					mnuEvaluateExit.Text = Resources.Exit;
					lblActivationStatus.Text = Resources.ActivationRetiredLicense;
					lblActivationStatus.ForeColor = Color.Red;
					break;
				case CoreLib.ActivationStatus.TrialExpired:
					mnuActivate.Enabled = true;
					mnuEvaluateExit.Text = Resources.Exit;
					lblActivationStatus.Text = Resources.ActivationEvalExpired;
					lblActivationStatus.ForeColor = Color.Red;
					break;
				case CoreLib.ActivationStatus.NoNetworkNoLocalCopy:
                    // Shows the warning while the dialog is still being built, then presets the
                    // result to OK.
                    MessageBox.Show(Resources.CannotVerifyLicense, Resources.ActivationMsgTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					DialogResult = DialogResult.OK;
					break;
				case CoreLib.ActivationStatus.CannotDecideActivationStatus:
				case CoreLib.ActivationStatus.Unknown:
				default:
					int elapse = 0, daysLeft;
                    // Whole days since the trial began, comparing dates only: a trial started 10
                    // days ago gives 10.
                    elapse = (int)System.DateTime.Today.Subtract(Engine.Options.TrialStartDate.Date).TotalDays;
					// With elapse 10, daysLeft is 5; with elapse 15 or more it is 0, which takes
					// the expired branch. A start date in the future gives more than 15.
					daysLeft = (elapse > 15)?0:15 - elapse;
					mnuActivate.Enabled = true;
					if (daysLeft > 0)
					{
						lblActivationStatus.Text = string.Format(Resources.ActivationDaysLeft,daysLeft);
					}
					else
					{
						mnuEvaluateExit.Text = Resources.Exit;
						lblActivationStatus.Text = Resources.ActivationEvalExpired;
						lblActivationStatus.ForeColor = Color.Red;
					}
					break;
			}
		}

		private void mnuActivate_Click(object sender, System.EventArgs e)
		{
			mRetry++;
			// An empty email still consumes a retry but makes no activation call.
			if (txtEmail.Text.Length == 0)
				return;

			// If ActivateLicense throws, the empty catch leaves st as Unknown, so the failure
			// branch below handles it.
			CoreLib.ActivationStatus st = CoreLib.ActivationStatus.Unknown;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				st = Engine.NewsSession.ActivateLicense(txtEmail.Text);
			}
			catch
			{
			}
			finally
			{
				// Restores the cursor whether the call returned or threw.
				Cursor.Current = Cursors.Default;
			}

			int elapse = 0, daysLeft;
			switch (st)
			{
				case CoreLib.ActivationStatus.LicenseAbused:
					mnuActivate.Enabled = (mRetry > 5)?false:true;
					mnuEvaluateExit.Text = Resources.Exit;
					lblActivationStatus.Text = Resources.ActivationAbusedLicense;
					lblActivationStatus.ForeColor = Color.Red;
					break;
				case CoreLib.ActivationStatus.TrialExpired:
					mnuActivate.Enabled = true;
					mnuEvaluateExit.Text = Resources.Exit;
					lblActivationStatus.Text = Resources.ActivationEvalExpired;
					lblActivationStatus.ForeColor = Color.Red;
					break;
				case CoreLib.ActivationStatus.LicenseRetired:
					mnuActivate.Enabled = (mRetry > 5)?false:true;
					mnuEvaluateExit.Text = Resources.Exit;
					lblActivationStatus.Text = Resources.ActivationRetiredLicense;
					lblActivationStatus.ForeColor = Color.Red;
					break;
				case CoreLib.ActivationStatus.Registered:
                    MessageBox.Show(Resources.ActivationSuccess, 
						Resources.ActivationMsgTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					DialogResult = DialogResult.OK;
					break;
				// Handles Unknown, exceptions and any other status not listed. It recomputes the
				// trial days and resets the colour and caption, because an earlier click may have
				// left them red and set to Exit.
				default:
                    MessageBox.Show(Resources.ActivationFailure, Resources.ActivationMsgTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    elapse = (int)System.DateTime.Today.Subtract(Engine.Options.TrialStartDate.Date).TotalDays;
					daysLeft = (elapse > 15)?0:15 - elapse;
					mnuActivate.Enabled = true;
					if (daysLeft > 0)
					{
						lblActivationStatus.Text = string.Format(Resources.ActivationDaysLeft,daysLeft);
						lblActivationStatus.ForeColor = Color.Black;
						mnuEvaluateExit.Text = Resources.Evaluate;
					}
					else
					{
						mnuEvaluateExit.Text = Resources.Exit;
						lblActivationStatus.Text = Resources.ActivationEvalExpired;
						lblActivationStatus.ForeColor = Color.Red;
					}
					// Selects the email text so the user can retype it straight away.
					txtEmail.SelectAll();
					txtEmail.Focus();
					break;
			}
		}

		private void mnuEvaluateExit_Click(object sender, System.EventArgs e)
		{
			// Compares the caption set by the branches above: Exit means Cancel, and Evaluate or
			// any other caption means OK.
			if (mnuEvaluateExit.Text == Resources.Exit)
				DialogResult = DialogResult.Cancel;
			else
				DialogResult = DialogResult.OK;
		}
	}
}
