/*
 * Edits the application options in a modal dialog. ShowDialog copies the current Options values
 * into the checkboxes, maps the stored refresh interval onto a combo index, and then shows the
 * form. OnClosing writes the controls back to Options only when the form closes with a result
 * other than Cancel. The OK menu item sets OK and the other menu item sets Cancel, so the choice
 * of menu item decides whether edits are saved. The auto-refresh checkbox enables or disables the
 * interval combo.
 */
using System; //System.dll
using System.ComponentModel; //System.dll
using System.Collections; //System.dll
using System.Text; //System.dll
using System.Windows.Forms; //System.Windows.Forms.dll
using System.Diagnostics; //System.dll
using System.IO;  //System.dll
using System.Drawing; //System.Drawing.dll
using System.Runtime.InteropServices;  //System.dll
using System.Globalization; //System.dll
using System.Threading; //System.dll
using System.Reflection; //System.dll
using RALVOVIA.NewsAgent.NewsEngine;

namespace RALVOVIA.Times {
  public class OptionsDialog : System.Windows.Forms.Form {
    #region constantes
    /// <summary>
    /// These indexes must match the order in which InitializeComponent adds the four interval items
    /// from resources. ShowDialog and OnClosing both translate between interval values and combo
    /// positions through them.
    /// </summary>
    const int INTERVAL_10_INDEX = 0;
    const int INTERVAL_15_INDEX = 1;
    const int INTERVAL_30_INDEX = 2;
    const int INTERVAL_60_INDEX = 3;
    #endregion

    #region private members
    private System.ComponentModel.IContainer components=null;
    System.Windows.Forms.MainMenu mainMenu1;
    DialogSubtitle dialogSubtitle1;
    System.Windows.Forms.MenuItem mnuOK;
    CheckBox chkShowBrowsedNews;
    CheckBox chkUseLargeFonts;
    private System.Windows.Forms.CheckBox chkAutomaticRefresh;
    private System.Windows.Forms.MenuItem mnuMenu;
    private Label label1;
    private Label label2;
    private CheckBox chkFrench;
    private CheckBox chkEnglish;
    private CheckBox chkShowIconBar;
    private ComboBox cboRefreshInterval;
    #endregion

    #region Initialisierung
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if( components != null ) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #region Windows Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.mnuOK = new System.Windows.Forms.MenuItem();
      this.mnuMenu = new System.Windows.Forms.MenuItem();
      this.chkUseLargeFonts = new System.Windows.Forms.CheckBox();
      this.chkAutomaticRefresh = new System.Windows.Forms.CheckBox();
      this.chkShowBrowsedNews = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.chkFrench = new System.Windows.Forms.CheckBox();
      this.chkEnglish = new System.Windows.Forms.CheckBox();
      this.chkShowIconBar = new System.Windows.Forms.CheckBox();
      this.cboRefreshInterval = new System.Windows.Forms.ComboBox();
      this.dialogSubtitle1 = new DialogSubtitle();
      this.SuspendLayout();

      this.mainMenu1.MenuItems.Add(this.mnuOK);
      this.mainMenu1.MenuItems.Add(this.mnuMenu);

      resources.ApplyResources(this.mnuOK,"mnuOK");
      this.mnuOK.Click += new System.EventHandler(this.mnuValidateOrOK_Click);

      resources.ApplyResources(this.mnuMenu,"mnuMenu");
      this.mnuMenu.Click+=new EventHandler(mnuMenu_Click);

      resources.ApplyResources(this.chkUseLargeFonts, "chkUseLargeFonts");
      this.chkUseLargeFonts.Name = "chkUseLargeFonts";

      resources.ApplyResources(this.chkAutomaticRefresh, "chkAutomaticRefresh");
      this.chkAutomaticRefresh.Name = "chkAutomaticRefresh";
      this.chkAutomaticRefresh.CheckStateChanged += new System.EventHandler(this.chkAutomaticRefresh_CheckStateChanged);

      resources.ApplyResources(this.chkShowBrowsedNews, "chkShowBrowsedNews");
      this.chkShowBrowsedNews.Name = "chkShowBrowsedNews";

      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";

      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";

      resources.ApplyResources(this.chkFrench, "chkFrench");
      this.chkFrench.Name = "chkFrench";

      resources.ApplyResources(this.chkEnglish, "chkEnglish");
      this.chkEnglish.Name = "chkEnglish";

      resources.ApplyResources(this.chkShowIconBar, "chkShowIconBar");
      this.chkShowIconBar.Name = "chkShowIconBar";

      resources.ApplyResources(this.cboRefreshInterval, "cboRefreshInterval");
      this.cboRefreshInterval.Items.Add(resources.GetString("cboRefreshInterval.Items"));
      this.cboRefreshInterval.Items.Add(resources.GetString("cboRefreshInterval.Items1"));
      this.cboRefreshInterval.Items.Add(resources.GetString("cboRefreshInterval.Items2"));
      this.cboRefreshInterval.Items.Add(resources.GetString("cboRefreshInterval.Items3"));
      this.cboRefreshInterval.Name = "cboRefreshInterval";

      resources.ApplyResources(this.dialogSubtitle1, "dialogSubtitle1");
      this.dialogSubtitle1.Name = "dialogSubtitle1";
      this.dialogSubtitle1.TabStop = false;

      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.cboRefreshInterval);
      this.Controls.Add(this.chkShowIconBar);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.chkFrench);
      this.Controls.Add(this.chkEnglish);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.chkUseLargeFonts);
      this.Controls.Add(this.chkAutomaticRefresh);
      this.Controls.Add(this.dialogSubtitle1);
      this.Controls.Add(this.chkShowBrowsedNews);
      this.Menu = this.mainMenu1;
      this.Name = "OptionsDialog";
      this.ResumeLayout(false);

    }
    #endregion
    #region Constructors
    public OptionsDialog() {
      // Required for Windows Form Designer support
      InitializeComponent();
    }
    #endregion
    #endregion

    #region interaction.public
    /// <summary>
    /// Returns true only when the dialog ends with DialogResult.OK. By then OnClosing has already
    /// saved the edits.
    /// </summary>
    public bool ShowDialog(Form ownerForm) {
      chkAutomaticRefresh.Checked = Options.AutoRefresh;
      chkUseLargeFonts.Checked = Options.UseLargeFonts;
      chkShowBrowsedNews.Checked = Options.ShowBrowsedNews;
      chkShowIconBar.Checked = Options.ShowIconBar;
      chkEnglish.Checked = Options.SpeaksEnglish;
      chkFrench.Checked = Options.SpeaksFrench;

      this.Owner = ownerForm;
      int i = Options.RefreshThreadInterval;
      switch(i) {
        case 10: cboRefreshInterval.SelectedIndex = INTERVAL_10_INDEX; break;
        case 15: cboRefreshInterval.SelectedIndex = INTERVAL_15_INDEX; break;
        case 30: cboRefreshInterval.SelectedIndex = INTERVAL_30_INDEX; break;
        case 60: cboRefreshInterval.SelectedIndex = INTERVAL_60_INDEX; break;
        // Any stored value other than 10, 15, 30 or 60 selects the 15 entry. For example, a stored
        // 45 shows as 15, and accepting the dialog then writes 15 back.
        default: cboRefreshInterval.SelectedIndex = INTERVAL_15_INDEX; break;
      }
      // The using block disposes the form once the modal loop ends, so one instance can be shown
      // only once.
      using(this) { return ShowDialog() == DialogResult.OK; }
    }
    #endregion

    #region interaction.private
    /// <summary>
    /// Runs for every close. Closing through the Menu item, or through the form's close box, leaves
    /// DialogResult as Cancel and keeps Options unchanged.
    /// </summary>
    protected override void OnClosing( System.ComponentModel.CancelEventArgs e ) {
      base.OnClosing( e );
      if(DialogResult == DialogResult.Cancel) {
        return;
      }
      Options.AutoRefresh = chkAutomaticRefresh.Checked;

      Options.UseLargeFonts = chkUseLargeFonts.Checked;
      Options.ShowBrowsedNews = chkShowBrowsedNews.Checked;
      Options.ShowIconBar = chkShowIconBar.Checked;
      Options.SpeaksEnglish = chkEnglish.Checked;
      Options.SpeaksFrench = chkFrench.Checked;

      // If nothing is selected (index -1), no case matches and the stored interval is left as it
      // was.
      switch(cboRefreshInterval.SelectedIndex) {
        case INTERVAL_10_INDEX: Options.RefreshThreadInterval = 10; break;
        case INTERVAL_15_INDEX: Options.RefreshThreadInterval = 15; break;
        case INTERVAL_30_INDEX: Options.RefreshThreadInterval = 30; break;
        case INTERVAL_60_INDEX: Options.RefreshThreadInterval = 60; break;
      }
    }
    #endregion

    #region EventHandlers
    #region general
    private void mnuValidateOrOK_Click(object sender, System.EventArgs e) {
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Keeps the interval choice editable only while automatic refresh is on.
    /// </summary>
    private void chkAutomaticRefresh_CheckStateChanged(object sender, System.EventArgs e) {
      cboRefreshInterval.Enabled = chkAutomaticRefresh.Checked;
    }

    private void mniDatabaseLocation_Click(object sender, EventArgs e) {
      DatabaseLocationDialog dlg = new DatabaseLocationDialog();
      string path = dlg.ShowDialog(this);
      // A new location is accepted only when the returned path differs from the current root. The
      // handler then requests the change, shows the restart notice, sets OK so OnClosing saves the
      // other options, and exits the application.
      if(path != Options.Alien6Root) {
        NewsSession.RequestChangeDatabaseLocation(path);
        System.Windows.Forms.MessageBox.Show(Resources.ApplicationRestartMsg,
          Resources.ApplicationRestartTitle, System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        DialogResult = DialogResult.OK;
        Application.Exit();
      }
    }
    #endregion

    /// <summary>
    /// Acts as the dialog's cancel command, so OnClosing returns early and discards all edits.
    /// </summary>
    private void mnuMenu_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.Cancel;
    }

    #endregion
  }
}
