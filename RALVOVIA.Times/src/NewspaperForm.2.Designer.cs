namespace RALVOVIA.Times
{
    partial class NewspaperForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows FormulÃ¡r Designer által létrehozott kód

        /// <summary>
        /// Tervezõ használatához szükséges metódus - ne módosítsa 
        /// a tartalmát a kód szerkesztõjével.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.MenuItem menuItem13;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewspaperForm));
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.cmiNews = new System.Windows.Forms.MenuItem();
            this.cmiSendByEmail = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.cmiAddRemoveBookmark = new System.Windows.Forms.MenuItem();
            this.cmiMarkAsRead = new System.Windows.Forms.MenuItem();
            this.cmiReadOnline = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.cmiRefresh = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.cmiFrontPage = new System.Windows.Forms.MenuItem();
            this.cmiSectionGuide = new System.Windows.Forms.MenuItem();
            this.cmiHeadlines = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.cmiManagers = new System.Windows.Forms.MenuItem();
            this.cmiBookmarksManager = new System.Windows.Forms.MenuItem();
            this.cmiMediasManager = new System.Windows.Forms.MenuItem();
            this.cmiOptions = new System.Windows.Forms.MenuItem();
            this.cmiFullScreen = new System.Windows.Forms.MenuItem();
            this.cmiShowBrowsedNews = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.cmiSections = new System.Windows.Forms.MenuItem();
            this.cmiOthers = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.cmiExit = new System.Windows.Forms.MenuItem();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuGoto = new System.Windows.Forms.MenuItem();
            this.mniFrontPage = new System.Windows.Forms.MenuItem();
            this.mniSectionGuide = new System.Windows.Forms.MenuItem();
            this.mniHeadlines = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.mniManagers = new System.Windows.Forms.MenuItem();
            this.mniBookmarksManager = new System.Windows.Forms.MenuItem();
            this.mniMediasManager = new System.Windows.Forms.MenuItem();
            this.mniAbout = new System.Windows.Forms.MenuItem();
            this.mnuOptions = new System.Windows.Forms.MenuItem();
            this.mniSendByEmail = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.mniAddRemoveBookmark = new System.Windows.Forms.MenuItem();
            this.mniMarkAsRead = new System.Windows.Forms.MenuItem();
            this.mniReadOnline = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.mniRefresh = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mniSettings = new System.Windows.Forms.MenuItem();
            this.mniFullScreen = new System.Windows.Forms.MenuItem();
            this.mniShowBrowsedNews = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mniSections = new System.Windows.Forms.MenuItem();
            this.mniAllSettings = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.mniExit = new System.Windows.Forms.MenuItem();
            this.newspaperControl = new RALVOVIA.Times.Books.NewspaperControl();
            menuItem13 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // menuItem13
            // 
            resources.ApplyResources(menuItem13, "menuItem13");
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.Add(this.cmiNews);
            this.contextMenu1.MenuItems.Add(this.menuItem10);
            this.contextMenu1.MenuItems.Add(this.cmiRefresh);
            this.contextMenu1.MenuItems.Add(this.menuItem7);
            this.contextMenu1.MenuItems.Add(this.cmiFrontPage);
            this.contextMenu1.MenuItems.Add(this.cmiSectionGuide);
            this.contextMenu1.MenuItems.Add(this.cmiHeadlines);
            this.contextMenu1.MenuItems.Add(this.menuItem3);
            this.contextMenu1.MenuItems.Add(this.cmiManagers);
            this.contextMenu1.MenuItems.Add(this.cmiOptions);
            this.contextMenu1.MenuItems.Add(this.menuItem1);
            this.contextMenu1.MenuItems.Add(this.cmiExit);
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // cmiNews
            // 
            this.cmiNews.MenuItems.Add(this.cmiSendByEmail);
            this.cmiNews.MenuItems.Add(this.menuItem15);
            this.cmiNews.MenuItems.Add(this.cmiAddRemoveBookmark);
            this.cmiNews.MenuItems.Add(this.cmiMarkAsRead);
            this.cmiNews.MenuItems.Add(this.cmiReadOnline);
            resources.ApplyResources(this.cmiNews, "cmiNews");
            // 
            // cmiSendByEmail
            // 
            resources.ApplyResources(this.cmiSendByEmail, "cmiSendByEmail");
            this.cmiSendByEmail.Click += new System.EventHandler(this.mniSendByEmail_Click);
            // 
            // menuItem15
            // 
            resources.ApplyResources(this.menuItem15, "menuItem15");
            // 
            // cmiAddRemoveBookmark
            // 
            resources.ApplyResources(this.cmiAddRemoveBookmark, "cmiAddRemoveBookmark");
            this.cmiAddRemoveBookmark.Click += new System.EventHandler(this.mniAddRemoveBookmark_Click);
            // 
            // cmiMarkAsRead
            // 
            resources.ApplyResources(this.cmiMarkAsRead, "cmiMarkAsRead");
            this.cmiMarkAsRead.Click += new System.EventHandler(this.mniMarkAsRead_Click);
            // 
            // cmiReadOnline
            // 
            resources.ApplyResources(this.cmiReadOnline, "cmiReadOnline");
            this.cmiReadOnline.Click += new System.EventHandler(this.mniReadOnline_Click);
            // 
            // menuItem10
            // 
            resources.ApplyResources(this.menuItem10, "menuItem10");
            // 
            // cmiRefresh
            // 
            resources.ApplyResources(this.cmiRefresh, "cmiRefresh");
            this.cmiRefresh.Click += new System.EventHandler(this.mniRefresh_Click);
            // 
            // menuItem7
            // 
            resources.ApplyResources(this.menuItem7, "menuItem7");
            // 
            // cmiFrontPage
            // 
            resources.ApplyResources(this.cmiFrontPage, "cmiFrontPage");
            this.cmiFrontPage.Click += new System.EventHandler(this.mniFrontPage_Click);
            // 
            // cmiSectionGuide
            // 
            resources.ApplyResources(this.cmiSectionGuide, "cmiSectionGuide");
            this.cmiSectionGuide.Click += new System.EventHandler(this.mniSectionGuide_Click);
            // 
            // cmiHeadlines
            // 
            resources.ApplyResources(this.cmiHeadlines, "cmiHeadlines");
            this.cmiHeadlines.Click += new System.EventHandler(this.mniHeadlines_Click);
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // cmiManagers
            // 
            this.cmiManagers.MenuItems.Add(this.cmiBookmarksManager);
            this.cmiManagers.MenuItems.Add(this.cmiMediasManager);
            resources.ApplyResources(this.cmiManagers, "cmiManagers");
            this.cmiManagers.Click += new System.EventHandler(this.mniEnclosuresManager_Click);
            // 
            // cmiBookmarksManager
            // 
            resources.ApplyResources(this.cmiBookmarksManager, "cmiBookmarksManager");
            this.cmiBookmarksManager.Click += new System.EventHandler(this.mniBookmarksManager_Click);
            // 
            // cmiMediasManager
            // 
            resources.ApplyResources(this.cmiMediasManager, "cmiMediasManager");
            this.cmiMediasManager.Click += new System.EventHandler(this.mniEnclosuresManager_Click);
            // 
            // cmiOptions
            // 
            this.cmiOptions.MenuItems.Add(this.cmiFullScreen);
            this.cmiOptions.MenuItems.Add(this.cmiShowBrowsedNews);
            this.cmiOptions.MenuItems.Add(this.menuItem5);
            this.cmiOptions.MenuItems.Add(this.cmiSections);
            this.cmiOptions.MenuItems.Add(this.cmiOthers);
            resources.ApplyResources(this.cmiOptions, "cmiOptions");
            // 
            // cmiFullScreen
            // 
            resources.ApplyResources(this.cmiFullScreen, "cmiFullScreen");
            this.cmiFullScreen.Click += new System.EventHandler(this.mniFullScreen_Click);
            // 
            // cmiShowBrowsedNews
            // 
            resources.ApplyResources(this.cmiShowBrowsedNews, "cmiShowBrowsedNews");
            this.cmiShowBrowsedNews.Click += new System.EventHandler(this.mniShowBrowsedNews_Click);
            // 
            // menuItem5
            // 
            resources.ApplyResources(this.menuItem5, "menuItem5");
            // 
            // cmiSections
            // 
            resources.ApplyResources(this.cmiSections, "cmiSections");
            this.cmiSections.Click += new System.EventHandler(this.mniConfigNewspaper_Click);
            // 
            // cmiOthers
            // 
            resources.ApplyResources(this.cmiOthers, "cmiOthers");
            this.cmiOthers.Click += new System.EventHandler(this.mniOptions_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // cmiExit
            // 
            resources.ApplyResources(this.cmiExit, "cmiExit");
            this.cmiExit.Click += new System.EventHandler(this.mniExit_Click);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuGoto);
            this.mainMenu1.MenuItems.Add(this.mnuOptions);
            // 
            // mnuGoto
            // 
            this.mnuGoto.MenuItems.Add(this.mniFrontPage);
            this.mnuGoto.MenuItems.Add(this.mniSectionGuide);
            this.mnuGoto.MenuItems.Add(this.mniHeadlines);
            this.mnuGoto.MenuItems.Add(this.menuItem6);
            this.mnuGoto.MenuItems.Add(this.mniManagers);
            this.mnuGoto.MenuItems.Add(menuItem13);
            this.mnuGoto.MenuItems.Add(this.mniAbout);
            resources.ApplyResources(this.mnuGoto, "mnuGoto");
            this.mnuGoto.Popup += new System.EventHandler(this.mnuGoto_Popup);
            // 
            // mniFrontPage
            // 
            resources.ApplyResources(this.mniFrontPage, "mniFrontPage");
            this.mniFrontPage.Click += new System.EventHandler(this.mniFrontPage_Click);
            // 
            // mniSectionGuide
            // 
            resources.ApplyResources(this.mniSectionGuide, "mniSectionGuide");
            this.mniSectionGuide.Click += new System.EventHandler(this.mniSectionGuide_Click);
            // 
            // mniHeadlines
            // 
            resources.ApplyResources(this.mniHeadlines, "mniHeadlines");
            this.mniHeadlines.Click += new System.EventHandler(this.mniHeadlines_Click);
            // 
            // menuItem6
            // 
            resources.ApplyResources(this.menuItem6, "menuItem6");
            // 
            // mniManagers
            // 
            this.mniManagers.MenuItems.Add(this.mniBookmarksManager);
            this.mniManagers.MenuItems.Add(this.mniMediasManager);
            resources.ApplyResources(this.mniManagers, "mniManagers");
            // 
            // mniBookmarksManager
            // 
            resources.ApplyResources(this.mniBookmarksManager, "mniBookmarksManager");
            this.mniBookmarksManager.Click += new System.EventHandler(this.mniBookmarksManager_Click);
            // 
            // mniMediasManager
            // 
            resources.ApplyResources(this.mniMediasManager, "mniMediasManager");
            this.mniMediasManager.Click += new System.EventHandler(this.mniEnclosuresManager_Click);
            // 
            // mniAbout
            // 
            resources.ApplyResources(this.mniAbout, "mniAbout");
            this.mniAbout.Click += new System.EventHandler(this.mniAbout_Click);
            // 
            // mnuOptions
            // 
            this.mnuOptions.MenuItems.Add(this.mniSendByEmail);
            this.mnuOptions.MenuItems.Add(this.menuItem11);
            this.mnuOptions.MenuItems.Add(this.mniAddRemoveBookmark);
            this.mnuOptions.MenuItems.Add(this.mniMarkAsRead);
            this.mnuOptions.MenuItems.Add(this.mniReadOnline);
            this.mnuOptions.MenuItems.Add(this.menuItem8);
            this.mnuOptions.MenuItems.Add(this.mniRefresh);
            this.mnuOptions.MenuItems.Add(this.menuItem2);
            this.mnuOptions.MenuItems.Add(this.mniSettings);
            this.mnuOptions.MenuItems.Add(this.menuItem9);
            this.mnuOptions.MenuItems.Add(this.mniExit);
            resources.ApplyResources(this.mnuOptions, "mnuOptions");
            this.mnuOptions.Popup += new System.EventHandler(this.mnuOptions_Popup);
            // 
            // mniSendByEmail
            // 
            resources.ApplyResources(this.mniSendByEmail, "mniSendByEmail");
            this.mniSendByEmail.Click += new System.EventHandler(this.mniSendByEmail_Click);
            // 
            // menuItem11
            // 
            resources.ApplyResources(this.menuItem11, "menuItem11");
            // 
            // mniAddRemoveBookmark
            // 
            resources.ApplyResources(this.mniAddRemoveBookmark, "mniAddRemoveBookmark");
            this.mniAddRemoveBookmark.Click += new System.EventHandler(this.mniAddRemoveBookmark_Click);
            // 
            // mniMarkAsRead
            // 
            resources.ApplyResources(this.mniMarkAsRead, "mniMarkAsRead");
            this.mniMarkAsRead.Click += new System.EventHandler(this.mniMarkAsRead_Click);
            // 
            // mniReadOnline
            // 
            resources.ApplyResources(this.mniReadOnline, "mniReadOnline");
            this.mniReadOnline.Click += new System.EventHandler(this.mniReadOnline_Click);
            // 
            // menuItem8
            // 
            resources.ApplyResources(this.menuItem8, "menuItem8");
            // 
            // mniRefresh
            // 
            resources.ApplyResources(this.mniRefresh, "mniRefresh");
            this.mniRefresh.Click += new System.EventHandler(this.mniRefresh_Click);
            // 
            // menuItem2
            // 
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // mniSettings
            // 
            this.mniSettings.MenuItems.Add(this.mniFullScreen);
            this.mniSettings.MenuItems.Add(this.mniShowBrowsedNews);
            this.mniSettings.MenuItems.Add(this.menuItem4);
            this.mniSettings.MenuItems.Add(this.mniSections);
            this.mniSettings.MenuItems.Add(this.mniAllSettings);
            resources.ApplyResources(this.mniSettings, "mniSettings");
            // 
            // mniFullScreen
            // 
            resources.ApplyResources(this.mniFullScreen, "mniFullScreen");
            this.mniFullScreen.Click += new System.EventHandler(this.mniFullScreen_Click);
            // 
            // mniShowBrowsedNews
            // 
            resources.ApplyResources(this.mniShowBrowsedNews, "mniShowBrowsedNews");
            this.mniShowBrowsedNews.Click += new System.EventHandler(this.mniShowBrowsedNews_Click);
            // 
            // menuItem4
            // 
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // mniSections
            // 
            resources.ApplyResources(this.mniSections, "mniSections");
            this.mniSections.Click += new System.EventHandler(this.mniConfigNewspaper_Click);
            // 
            // mniAllSettings
            // 
            resources.ApplyResources(this.mniAllSettings, "mniAllSettings");
            this.mniAllSettings.Click += new System.EventHandler(this.mniOptions_Click);
            // 
            // menuItem9
            // 
            resources.ApplyResources(this.menuItem9, "menuItem9");
            // 
            // mniExit
            // 
            resources.ApplyResources(this.mniExit, "mniExit");
            this.mniExit.Click += new System.EventHandler(this.mniExit_Click);
            // 
            // newspaperControl
            // 
            resources.ApplyResources(this.newspaperControl, "newspaperControl");
            this.newspaperControl.Name = "newspaperControl";
            // 
            // NewspaperForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.newspaperControl);
            this.KeyPreview = true;
            this.Name = "NewspaperForm";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem cmiFrontPage;
        private System.Windows.Forms.MenuItem cmiSectionGuide;
        private System.Windows.Forms.MenuItem cmiHeadlines;
        private System.Windows.Forms.MenuItem cmiExit;
        private System.Windows.Forms.MenuItem mniAbout;
        private System.Windows.Forms.MenuItem cmiFullScreen;
        private System.Windows.Forms.MenuItem cmiShowBrowsedNews;
        private System.Windows.Forms.MenuItem cmiSections;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem mniSettings;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem cmiOptions;
        private System.Windows.Forms.MenuItem mniMarkAsRead;
        private System.Windows.Forms.MenuItem mniRefresh;
        private System.Windows.Forms.MenuItem cmiMarkAsRead;
        private System.Windows.Forms.MenuItem cmiRefresh;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem mniExit;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem cmiManagers;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem mniManagers;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem mniAllSettings;
        private System.Windows.Forms.MenuItem mniBookmarksManager;
        private System.Windows.Forms.MenuItem mniMediasManager;
        private System.Windows.Forms.MenuItem mniAddRemoveBookmark;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem cmiOthers;
        private System.Windows.Forms.MenuItem cmiBookmarksManager;
        private System.Windows.Forms.MenuItem cmiMediasManager;
        private System.Windows.Forms.MenuItem cmiAddRemoveBookmark;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem cmiReadOnline;
        private System.Windows.Forms.MenuItem mniReadOnline;
        private System.Windows.Forms.MenuItem mniSendByEmail;
        private System.Windows.Forms.MenuItem menuItem11;
        private System.Windows.Forms.MenuItem cmiSendByEmail;
        private System.Windows.Forms.MenuItem cmiNews;
        private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.MenuItem mniFrontPage;
        private System.Windows.Forms.MenuItem mniSectionGuide;
        private System.Windows.Forms.MenuItem mniHeadlines;
        private System.Windows.Forms.MenuItem mnuOptions;
        private System.Windows.Forms.MenuItem mniFullScreen;
        private System.Windows.Forms.MenuItem mniShowBrowsedNews;
        private System.Windows.Forms.MenuItem mniSections;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuGoto;
        private Books.NewspaperControl newspaperControl;






    }
}
