namespace RALVOVIA.Times
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    
    
    public partial class OpmlBloglinesImportDialog : System.Windows.Forms.Form
    {

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MainMenu mainMenu1;

        private DialogSubtitle DialogSubtitle;

        private System.Windows.Forms.MenuItem mniOK;

        private System.Windows.Forms.MenuItem mniCancel;

        private Microsoft.WindowsCE.Forms.InputPanel InputPanel;

        private System.Windows.Forms.Label lblPassword;

        private RALVOVIA.Windows.Forms.A6TextBox edtPassword;

        private System.Windows.Forms.Label lblEmail;

        private RALVOVIA.Windows.Forms.A6TextBox edtUserId;

        private System.Windows.Forms.CheckBox chkRememberMe;

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if ((components != null)) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpmlBloglinesImportDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mniOK = new System.Windows.Forms.MenuItem();
            this.mniCancel = new System.Windows.Forms.MenuItem();
            this.DialogSubtitle = new RALVOVIA.Times.DialogSubtitle();
            this.InputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.chkRememberMe = new System.Windows.Forms.CheckBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.edtPassword = new RALVOVIA.Windows.Forms.A6TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.edtUserId = new RALVOVIA.Windows.Forms.A6TextBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mniOK);
            this.mainMenu1.MenuItems.Add(this.mniCancel);
            // 
            // mniOK
            // 
            resources.ApplyResources(this.mniOK, "mniOK");
            this.mniOK.Click += new System.EventHandler(this.mniOK_Click);
            // 
            // mniCancel
            // 
            resources.ApplyResources(this.mniCancel, "mniCancel");
            this.mniCancel.Click += new System.EventHandler(this.mniCancel_Click);
            // 
            // DialogSubtitle
            // 
            resources.ApplyResources(this.DialogSubtitle, "DialogSubtitle");
            this.DialogSubtitle.Name = "DialogSubtitle";
            // 
            // chkRememberMe
            // 
            resources.ApplyResources(this.chkRememberMe, "chkRememberMe");
            this.chkRememberMe.Name = "chkRememberMe";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // edtPassword
            // 
            resources.ApplyResources(this.edtPassword, "edtPassword");
            this.edtPassword.Name = "edtPassword";
            this.edtPassword.TabStop = false;
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Name = "lblEmail";
            // 
            // edtUserId
            // 
            resources.ApplyResources(this.edtUserId, "edtUserId");
            this.edtUserId.Name = "edtUserId";
            this.edtUserId.TabStop = false;
            // 
            // OpmlBloglinesImportDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.chkRememberMe);
            this.Controls.Add(this.DialogSubtitle);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.edtPassword);
            this.Controls.Add(this.edtUserId);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "OpmlBloglinesImportDialog";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
