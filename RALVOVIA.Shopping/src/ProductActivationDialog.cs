/*
 * Shows a modal activation prompt only when the registration check reports anything other than a
 * valid registration, and turns the outcome into a bool for the caller. CheckActivation builds the
 * dialog, and the private ShowDialog asks Registrar for the state, fills the message from
 * resources, records in mInTrial whether the evaluation is still running and relabels the second
 * menu item. The activate item tries the typed code and closes with OK on success. The second item
 * closes with OK only during the trial, otherwise with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RALVOVIA.Windows.Forms;
using RALVOVIA.Registration;
using RALVOVIA.Shopping.Properties;

namespace RALVOVIA.Shopping
{
	public class ProductActivationDialog : Form
	{
		private const string REG_KEY = @"Ixtemex\Shopping";
		private const int EVAL_PERIOD = 14;
		private const int I1 = 581600003;
		private const int I2 = 128343389;

		private RALVOVIA.Windows.Forms.A6Label label1;
		private RALVOVIA.Windows.Forms.A6Label lblMessage;
		private RALVOVIA.Windows.Forms.A6Label label3;
		private RALVOVIA.Windows.Forms.A6TextBox edtCode;
		private MenuItem mnuNext;
		private MenuItem mnuExit;
		private MainMenu mainMenu1;
		private MenuItem mnuEvaluate;
		private MenuItem mnuActivate;
		private RALVOVIA.Windows.Forms.A6Label lblTitle;
		private PictureBox picHeader;
		private A6Watermark watermark;

		/// <summary>
		/// Set by ShowDialog before the form appears and read by mnuEval_Click, so the second menu
		/// item lets the user continue only while the trial runs.
		/// </summary>
		private bool mInTrial;

		private ProductActivationDialog(Form ownerForm) {
			InitializeComponent();
			this.Owner = ownerForm;
		}

		public static bool CheckActivation(Form ownerForm) {
			using (ProductActivationDialog dlg = new ProductActivationDialog(ownerForm)) {
				return dlg.ShowDialog();
			}
		}

		/// <summary>
		/// Hides Form.ShowDialog; a valid registration returns true at once without ever showing
		/// the form.
		/// </summary>
		private bool ShowDialog() {
			RegistrationInfo ri = Registrar.GetRegistrationInfo("{F3DFF0B8-9C3A-4fc2-AA6E-78A16E6B043D}", REG_KEY, EVAL_PERIOD, I1, I2);

			string message = "";
			bool trial = false;
			// A state not listed here leaves the message empty and the trial flag false, so the
			// second item reads Exit and closes with Cancel.
			switch (ri.State) {
				case RegistrationState.Ok:
					return true;
				case RegistrationState.NotFound:
					message = string.Format(Resources.ActivationDaysLeft, ri.DaysLeft);
					trial = true;
					break;
				case RegistrationState.InvalidOwner:
					message = Resources.ActivationInvalidOwner;
					break;
				case RegistrationState.InvalidRegistry:
					message = Resources.ActivationAnomalousRegistry;
					break;
				case RegistrationState.ExpiredTrial:
					message = Resources.ActivationEvalExpired;
					break;
			}

			lblMessage.Text = message;
			mInTrial = trial;
			mnuEvaluate.Text = trial ? Resources.Evaluate : Resources.Exit;

			// True only when a handler set DialogResult to OK, that is after a valid code or when
			// continuing the evaluation.
			return base.ShowDialog() == DialogResult.OK;
		}

		#region C¾digo generado por el Diseþador de Windows Forms 

		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductActivationDialog));
			this.mnuNext = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuActivate = new System.Windows.Forms.MenuItem();
			this.mnuEvaluate = new System.Windows.Forms.MenuItem();
			this.picHeader = new PictureBox();
			this.lblTitle = new RALVOVIA.Windows.Forms.A6Label();
			this.label1 = new RALVOVIA.Windows.Forms.A6Label();
			this.lblMessage = new RALVOVIA.Windows.Forms.A6Label();
			this.label3 = new RALVOVIA.Windows.Forms.A6Label();
			this.edtCode = new RALVOVIA.Windows.Forms.A6TextBox();
			this.watermark = new A6Watermark();
			this.SuspendLayout();
			// 
			// mnuNext
			// 
			resources.ApplyResources(this.mnuNext, "mnuNext");
			// 
			// mnuExit
			// 
			resources.ApplyResources(this.mnuExit, "mnuExit");
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuActivate);
			this.mainMenu1.MenuItems.Add(this.mnuEvaluate);
			// 
			// mnuActivate
			// 
			resources.ApplyResources(this.mnuActivate, "mnuActivate");
			this.mnuActivate.Click += new EventHandler(mnuActivate_Click);
			// 
			// mnuEvaluate
			// 
			resources.ApplyResources(this.mnuEvaluate, "mnuEvaluate");
			this.mnuEvaluate.Click += new EventHandler(mnuEval_Click);
			// 
			// picHeader
			// 
			resources.ApplyResources(this.picHeader, "picHeader");
			this.picHeader.Name = "picHeader";
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.TabStop = false;
			this.lblTitle.TextAlign = RALVOVIA.Windows.Forms.Alignment.BottomCenter;
			this.lblTitle.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(DrawHeaderBackground);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.label1.TabStop = false;
			this.label1.TextAlign = RALVOVIA.Windows.Forms.Alignment.TopLeft;
			this.label1.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(DrawWatermarkBackground);
			// 
			// lblMessage
			// 
			resources.ApplyResources(this.lblMessage, "lblMessage");
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.TabStop = false;
			this.lblMessage.TextAlign = RALVOVIA.Windows.Forms.Alignment.TopLeft;
			this.lblMessage.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(DrawWatermarkBackground);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			this.label3.TabStop = false;
			this.label3.TextAlign = RALVOVIA.Windows.Forms.Alignment.TopLeft;
			this.label3.DrawBackground += new RALVOVIA.Windows.Forms.A6Control.DrawBackgroundDelegate(DrawWatermarkBackground);
			// 
			// edtCode
			// 
			resources.ApplyResources(this.edtCode, "edtCode");
			this.edtCode.Name = "edtCode";
			this.edtCode.TabStop = false;
			// 
			// watermark
			// 
			resources.ApplyResources(this.watermark, "watermark");
			this.watermark.Name = "watermark";
			this.watermark.OriginalImage = ((System.Drawing.Image)(resources.GetObject("watermark.OriginalImage")));
			this.watermark.TabStop = false;
			// 
			// ProductActivationDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.picHeader);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.edtCode);
			this.Controls.Add(this.watermark);
			this.Menu = this.mainMenu1;
			this.Name = "ProductActivationDialog";
			this.ResumeLayout(false);
		}
		#endregion

		private void mnuActivate_Click(object sender, EventArgs e) {
			if (Registrar.Register(REG_KEY, edtCode.Text, I1, I2)) {
				Utils.SipShowIM(0);
				DialogResult = DialogResult.OK;
			} else {
				lblMessage.Text = Resources.ActivationInvalidCode;
				// The dialog stays open so another code can be typed; success on a later try still
				// closes it with OK.
				lblMessage.ForeColor = Color.Red;
			}
		}
		
		private void mnuEval_Click(object sender, EventArgs e) {
			Utils.SipShowIM(0);
			DialogResult = mInTrial ? DialogResult.OK : DialogResult.Cancel;
		}

		private void DrawHeaderBackground(Graphics g, Rectangle bounds) {
			Rectangle pic = picHeader.Bounds;
			// Moves the header picture's form coordinates into the label's own space so the image
			// lines up under it, e.g. picture at (0,0) and label at (0,10) draws the image at
			// (0,-10).
			pic.Offset(-bounds.Left, -bounds.Top);
			RALVOVIA.Windows.Forms.Utils.DrawStretchedImage(g,picHeader.Image, pic);
		}
		
		private void DrawWatermarkBackground(Graphics g, Rectangle bounds) {
			watermark.DrawInForm(g, bounds);
		}
	}
}
