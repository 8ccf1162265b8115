/*
 * Loads the current display settings from Times.Engine.Options into combo boxes when the dialog is
 * built, and writes them back as it closes unless its result is Cancel. The OK and Cancel menu
 * items only set DialogResult, and OnClosing reads that value to decide whether to store the
 * edits, so nothing reaches the options while the dialog is open. Font size goes through a
 * five-way switch in each direction, while the other settings map straight from the selected
 * index.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using RALVOVIA.Times.Engine;
using System.Windows.Forms;

namespace RALVOVIA.Times {
  /// <summary>
  /// Edits display preferences. For the yes/no boxes, index 0 means false and index 1 means true,
  /// so the item order in the resources must stay that way.
  /// </summary>
  public class PresentationOptionsDialog : Form {
    private IContainer components;

    /// <summary>
    /// Owner is assigned after InitializeComponent has built the controls, and each combo then
    /// starts on the index that matches the stored option, so FullScreen set to true selects index
    /// 1.
    /// </summary>
    public PresentationOptionsDialog(Form ownerForm) {
      this.InitializeComponent();
      this.Owner = ownerForm;

      cboFullScreen.SelectedIndex = Times.Engine.Options.FullScreen ? 1 : 0;
      cboShowBrowsedNews.SelectedIndex = Times.Engine.Options.ShowBrowsedNews ? 1 : 0;
      cboShowAuthors.SelectedIndex = Times.Engine.Options.ShowNewsAuthors ? 1 : 0;
      cboHeadlinesLocation.SelectedIndex = Times.Engine.Options.MergeSectionHeadlines ? 1 : 0;
      // The combo index is the NewsSortOrder value itself, so the two items must stay in the
      // enum's order.
      cboNewsSortOrder.SelectedIndex = (int)Times.Engine.Options.NewsSortOrder;
      // The default label sits among the cases, but C# matches by value rather than by position.
      // Normal and any unlisted size select index 2.
      switch (Times.Engine.Options.FontSize) {
        case FontSize.Smallest: cboFontSizes.SelectedIndex = 0; break;
        case FontSize.Smaller: cboFontSizes.SelectedIndex = 1; break;
        default: cboFontSizes.SelectedIndex = 2; break;
        case FontSize.Bigger: cboFontSizes.SelectedIndex = 3; break;
        case FontSize.Biggest: cboFontSizes.SelectedIndex = 4; break;
      }
    }

    protected override void OnClosing(CancelEventArgs e) {
      base.OnClosing(e);
      // Any result other than Cancel, including one that was never set, commits the selections
      // below.
      if (this.DialogResult == DialogResult.Cancel)
        return;

      Times.Engine.Options.FullScreen = cboFullScreen.SelectedIndex == 1;
      Times.Engine.Options.ShowBrowsedNews = cboShowBrowsedNews.SelectedIndex == 1;
      Times.Engine.Options.ShowNewsAuthors = cboShowAuthors.SelectedIndex == 1;
      Times.Engine.Options.MergeSectionHeadlines = cboHeadlinesLocation.SelectedIndex == 1;
      Times.Engine.Options.NewsSortOrder = (NewsSortOrder)cboNewsSortOrder.SelectedIndex;
      // This mirrors the load mapping. Index 2, and any index outside 0, 1, 3 and 4 (including -1
      // when nothing is selected), stores Normal.
      switch (cboFontSizes.SelectedIndex) {
        case 0: Times.Engine.Options.FontSize = FontSize.Smallest; break;
        case 1: Times.Engine.Options.FontSize = FontSize.Smaller; break;
        default: Times.Engine.Options.FontSize = FontSize.Normal; break;
        case 3: Times.Engine.Options.FontSize = FontSize.Bigger; break;
        case 4: Times.Engine.Options.FontSize = FontSize.Biggest; break;
      }
    }

    private void lnkMoreInfoRefresh_Click(object sender, EventArgs e) {
      // Only informs the user: the message and caption come from the resource strings, and no
      // setting changes.
      MessageBox.Show(Resources.MoreInfoBckRefresh, Resources.MoreInfo, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
    }

    private void mnuOK_Click(object sender, EventArgs e) {
      // Setting DialogResult is all this does, and OnClosing sees OK and stores the selections.
      this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Scrolls the form back to the top whenever the font size box gains focus, keeping the
    /// horizontal offset.
    /// </summary>
    private void cboFontSizes_GotFocus(object sender, EventArgs e) {
      this.AutoScrollPosition = new Point(this.AutoScrollPosition.X, 0);
    }

    private void mniCancel_Click(object sender, EventArgs e) {
      // Cancel makes OnClosing return before any option is written, which leaves
      // Times.Engine.Options as it was.
      this.DialogResult = DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null))
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Combo items are added from resources in the listed order, so cboFontSizes gets five entries
    /// at indices 0 to 4, which the load and save switches depend on.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PresentationOptionsDialog));
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.mnuOK = new System.Windows.Forms.MenuItem();
      this.mniCancel = new System.Windows.Forms.MenuItem();
      this.pnlMain = new System.Windows.Forms.Panel();
      this.cboNewsSortOrder = new System.Windows.Forms.ComboBox();
      this.label6 = new System.Windows.Forms.Label();
      this.cboHeadlinesLocation = new System.Windows.Forms.ComboBox();
      this.label5 = new System.Windows.Forms.Label();
      this.cboShowAuthors = new System.Windows.Forms.ComboBox();
      this.label4 = new System.Windows.Forms.Label();
      this.cboFullScreen = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.cboShowBrowsedNews = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.cboFontSizes = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.pnlMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.mnuOK);
      this.mainMenu1.MenuItems.Add(this.mniCancel);
      // 
      // mnuOK
      // 
      resources.ApplyResources(this.mnuOK, "mnuOK");
      this.mnuOK.Click += new System.EventHandler(this.mnuOK_Click);
      // 
      // mniCancel
      // 
      resources.ApplyResources(this.mniCancel, "mniCancel");
      this.mniCancel.Click += new System.EventHandler(this.mniCancel_Click);
      // 
      // pnlMain
      // 
      resources.ApplyResources(this.pnlMain, "pnlMain");
      this.pnlMain.Controls.Add(this.cboNewsSortOrder);
      this.pnlMain.Controls.Add(this.label6);
      this.pnlMain.Controls.Add(this.cboHeadlinesLocation);
      this.pnlMain.Controls.Add(this.label5);
      this.pnlMain.Controls.Add(this.cboShowAuthors);
      this.pnlMain.Controls.Add(this.label4);
      this.pnlMain.Controls.Add(this.cboFullScreen);
      this.pnlMain.Controls.Add(this.label3);
      this.pnlMain.Controls.Add(this.cboShowBrowsedNews);
      this.pnlMain.Controls.Add(this.label1);
      this.pnlMain.Controls.Add(this.cboFontSizes);
      this.pnlMain.Controls.Add(this.label2);
      this.pnlMain.Name = "pnlMain";
      // 
      // cboNewsSortOrder
      // 
      resources.ApplyResources(this.cboNewsSortOrder, "cboNewsSortOrder");
      this.cboNewsSortOrder.Items.Add(resources.GetString("cboNewsSortOrder.Items"));
      this.cboNewsSortOrder.Items.Add(resources.GetString("cboNewsSortOrder.Items1"));
      this.cboNewsSortOrder.Name = "cboNewsSortOrder";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // cboHeadlinesLocation
      // 
      resources.ApplyResources(this.cboHeadlinesLocation, "cboHeadlinesLocation");
      this.cboHeadlinesLocation.Items.Add(resources.GetString("cboHeadlinesLocation.Items"));
      this.cboHeadlinesLocation.Items.Add(resources.GetString("cboHeadlinesLocation.Items1"));
      this.cboHeadlinesLocation.Name = "cboHeadlinesLocation";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // cboShowAuthors
      // 
      resources.ApplyResources(this.cboShowAuthors, "cboShowAuthors");
      this.cboShowAuthors.Items.Add(resources.GetString("cboShowAuthors.Items"));
      this.cboShowAuthors.Items.Add(resources.GetString("cboShowAuthors.Items1"));
      this.cboShowAuthors.Name = "cboShowAuthors";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // cboFullScreen
      // 
      resources.ApplyResources(this.cboFullScreen, "cboFullScreen");
      this.cboFullScreen.Items.Add(resources.GetString("cboFullScreen.Items"));
      this.cboFullScreen.Items.Add(resources.GetString("cboFullScreen.Items1"));
      this.cboFullScreen.Name = "cboFullScreen";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // cboShowBrowsedNews
      // 
      resources.ApplyResources(this.cboShowBrowsedNews, "cboShowBrowsedNews");
      this.cboShowBrowsedNews.Items.Add(resources.GetString("cboShowBrowsedNews.Items"));
      this.cboShowBrowsedNews.Items.Add(resources.GetString("cboShowBrowsedNews.Items1"));
      this.cboShowBrowsedNews.Name = "cboShowBrowsedNews";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // cboFontSizes
      // 
      resources.ApplyResources(this.cboFontSizes, "cboFontSizes");
      this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items"));
      this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items1"));
      this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items2"));
      this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items3"));
      this.cboFontSizes.Items.Add(resources.GetString("cboFontSizes.Items4"));
      this.cboFontSizes.Name = "cboFontSizes";
      this.cboFontSizes.GotFocus += new System.EventHandler(this.cboFontSizes_GotFocus);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // PresentationOptionsDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.pnlMain);
      this.Menu = this.mainMenu1;
      this.Name = "PresentationOptionsDialog";
      this.pnlMain.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem mnuOK;
    private System.Windows.Forms.Panel pnlMain;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox cboFullScreen;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.ComboBox cboShowBrowsedNews;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox cboFontSizes;
    private System.Windows.Forms.ComboBox cboHeadlinesLocation;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.ComboBox cboShowAuthors;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.ComboBox cboNewsSortOrder;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.MenuItem mniCancel;
  }
}
