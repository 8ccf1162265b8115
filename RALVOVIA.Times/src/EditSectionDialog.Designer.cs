namespace RALVOVIA.Times
{
    partial class EditSectionDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditSectionDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuNewSource = new System.Windows.Forms.MenuItem();
            this.mniNewSourceFromUrl = new System.Windows.Forms.MenuItem();
            this.mniNewSourceFromKeyword = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mniDeleteSection = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mniEditSource = new System.Windows.Forms.MenuItem();
            this.mniDeleteSource = new System.Windows.Forms.MenuItem();
            this.mniMoveSource = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mniShowEnglishSources = new System.Windows.Forms.MenuItem();
            this.mniShowFrenchSources = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.mniCancel = new System.Windows.Forms.MenuItem();
            this.edtTitle = new RALVOVIA.Windows.Forms.A6TextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.bookControl1 = new RALVOVIA.Books.BookControl();
            this.listContextMenu = new System.Windows.Forms.ContextMenu();
            this.cmiModifySource = new System.Windows.Forms.MenuItem();
            this.cmiDeleteSource = new System.Windows.Forms.MenuItem();
            this.cmiMoveSource = new System.Windows.Forms.MenuItem();
            this.dialogSubtitle1 = new RALVOVIA.Times.DialogSubtitle();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuNewSource);
            this.mainMenu1.MenuItems.Add(this.mnuMenu);
            // 
            // mnuNewSource
            // 
            this.mnuNewSource.MenuItems.Add(this.mniNewSourceFromUrl);
            this.mnuNewSource.MenuItems.Add(this.mniNewSourceFromKeyword);
            resources.ApplyResources(this.mnuNewSource, "mnuNewSource");
            // 
            // mniNewSourceFromUrl
            // 
            resources.ApplyResources(this.mniNewSourceFromUrl, "mniNewSourceFromUrl");
            this.mniNewSourceFromUrl.Click += new System.EventHandler(this.mniNewSourceFromUrl_Click);
            // 
            // mniNewSourceFromKeyword
            // 
            resources.ApplyResources(this.mniNewSourceFromKeyword, "mniNewSourceFromKeyword");
            this.mniNewSourceFromKeyword.Click += new System.EventHandler(this.mniNewSourceFromKeyword_Click);
            // 
            // mnuMenu
            // 
            this.mnuMenu.MenuItems.Add(this.mniDeleteSection);
            this.mnuMenu.MenuItems.Add(this.menuItem2);
            this.mnuMenu.MenuItems.Add(this.mniEditSource);
            this.mnuMenu.MenuItems.Add(this.mniDeleteSource);
            this.mnuMenu.MenuItems.Add(this.mniMoveSource);
            this.mnuMenu.MenuItems.Add(this.menuItem4);
            this.mnuMenu.MenuItems.Add(this.mniShowEnglishSources);
            this.mnuMenu.MenuItems.Add(this.mniShowFrenchSources);
            this.mnuMenu.MenuItems.Add(this.menuItem3);
            this.mnuMenu.MenuItems.Add(this.mniCancel);
            resources.ApplyResources(this.mnuMenu, "mnuMenu");
            this.mnuMenu.Popup += new System.EventHandler(this.mnuMenu_Popup);
            // 
            // mniDeleteSection
            // 
            resources.ApplyResources(this.mniDeleteSection, "mniDeleteSection");
            this.mniDeleteSection.Click += new System.EventHandler(this.mniDeleteSection_Click);
            // 
            // menuItem2
            // 
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // mniEditSource
            // 
            resources.ApplyResources(this.mniEditSource, "mniEditSource");
            this.mniEditSource.Click += new System.EventHandler(this.mniEditSource_Click);
            // 
            // mniDeleteSource
            // 
            resources.ApplyResources(this.mniDeleteSource, "mniDeleteSource");
            this.mniDeleteSource.Click += new System.EventHandler(this.mniDeleteSource_Click);
            // 
            // mniMoveSource
            // 
            resources.ApplyResources(this.mniMoveSource, "mniMoveSource");
            this.mniMoveSource.Click += new System.EventHandler(this.mniMoveSource_Click);
            // 
            // menuItem4
            // 
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // mniShowEnglishSources
            // 
            resources.ApplyResources(this.mniShowEnglishSources, "mniShowEnglishSources");
            this.mniShowEnglishSources.Click += new System.EventHandler(this.mniShowEnglishSources_Click);
            // 
            // mniShowFrenchSources
            // 
            resources.ApplyResources(this.mniShowFrenchSources, "mniShowFrenchSources");
            this.mniShowFrenchSources.Click += new System.EventHandler(this.mniShowFrenchSources_Click);
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // mniCancel
            // 
            resources.ApplyResources(this.mniCancel, "mniCancel");
            this.mniCancel.Click += new System.EventHandler(this.mniCancel_Click);
            // 
            // edtTitle
            // 
            resources.ApplyResources(this.edtTitle, "edtTitle");
            this.edtTitle.Name = "edtTitle";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // bookControl1
            // 
            resources.ApplyResources(this.bookControl1, "bookControl1");
            this.bookControl1.ContextMenu = this.listContextMenu;
            this.bookControl1.IconbarVisible = true;
            this.bookControl1.Name = "bookControl1";
            // 
            // listContextMenu
            // 
            this.listContextMenu.MenuItems.Add(this.cmiModifySource);
            this.listContextMenu.MenuItems.Add(this.cmiDeleteSource);
            this.listContextMenu.MenuItems.Add(this.cmiMoveSource);
            this.listContextMenu.Popup += new System.EventHandler(this.listContextMenu_Popup);
            // 
            // cmiModifySource
            // 
            resources.ApplyResources(this.cmiModifySource, "cmiModifySource");
            this.cmiModifySource.Click += new System.EventHandler(this.mniEditSource_Click);
            // 
            // cmiDeleteSource
            // 
            resources.ApplyResources(this.cmiDeleteSource, "cmiDeleteSource");
            this.cmiDeleteSource.Click += new System.EventHandler(this.mniDeleteSource_Click);
            // 
            // cmiMoveSource
            // 
            resources.ApplyResources(this.cmiMoveSource, "cmiMoveSource");
            this.cmiMoveSource.Click += new System.EventHandler(this.mniMoveSource_Click);
            // 
            // dialogSubtitle1
            // 
            resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
            this.dialogSubtitle1.Name = "dialogSubtitle1";
            this.dialogSubtitle1.TabStop = false;
            // 
            // EditSectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.bookControl1);
            this.Controls.Add(this.edtTitle);
            this.Controls.Add(this.dialogSubtitle1);
            this.Controls.Add(this.lblTitle);
            this.Menu = this.mainMenu1;
            this.Name = "EditSectionDialog";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
