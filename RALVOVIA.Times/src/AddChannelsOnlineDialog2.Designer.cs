namespace RALVOVIA.Times
{
    partial class AddChannelsOnlineDialog2
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddChannelsOnlineDialog2));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuOK = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.dialogSubtitle1 = new RALVOVIA.Times.DialogSubtitle();
            this.bookControl1 = new RALVOVIA.Books.BookControl();
            this.SuspendLayout();
            //
            // mainMenu1
            //
            this.mainMenu1.MenuItems.Add(this.mnuOK);
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            //
            // mnuOK
            //
            resources.ApplyResources(this.mnuOK, "mnuOK");
            this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
            //
            // mnuCancel
            //
            resources.ApplyResources(this.mnuCancel, "mnuCancel");
            this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
            //
            // dialogSubtitle1
            //
            resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
            this.dialogSubtitle1.Name = "dialogSubtitle1";
            this.dialogSubtitle1.TabStop = false;
            //
            // bookControl1
            //
            resources.ApplyResources(this.bookControl1, "bookControl1");
            this.bookControl1.IconbarVisible = true;
            this.bookControl1.Name = "bookControl1";
            //
            // AddChannelsOnlineDialog2
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.bookControl1);
            this.Controls.Add(this.dialogSubtitle1);
            this.Menu = this.mainMenu1;
            this.Name = "AddChannelsOnlineDialog2";
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuOK;
        private System.Windows.Forms.MenuItem mnuCancel;
        private RALVOVIA.Times.DialogSubtitle dialogSubtitle1;
        private RALVOVIA.Books.BookControl bookControl1;
    }
}
