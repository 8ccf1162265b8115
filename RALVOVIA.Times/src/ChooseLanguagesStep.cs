/*
 * Copies two language flags from Options into two check boxes after InitializeComponent has
 * created the boxes, and copies them back only when the wizard calls Save.
 */
using RALVOVIA.Times.Engine;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
    /// <summary>
    /// Wizard step 1: the languages the reader speaks, stored in Options.SpeaksEnglish and
    /// Options.SpeaksFrench when the wizard moves on.
    /// </summary>
    public class ChooseLanguagesStep : System.Windows.Forms.UserControl, IStep
    {
        private System.Windows.Forms.CheckBox chkEnglish;
        private System.Windows.Forms.CheckBox chkFrench;
        private TimesFormHeader timesFormHeader1;
        private System.Windows.Forms.Label label10;

        public ChooseLanguagesStep()
        {
            InitializeComponent();
            chkEnglish.Checked = Options.SpeaksEnglish;
            chkFrench.Checked = Options.SpeaksFrench;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
                System.ComponentModel.ComponentResourceManager(
                typeof(ChooseLanguagesStep));
            this.chkEnglish = new System.Windows.Forms.CheckBox();
            this.chkFrench = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.timesFormHeader1 = new RALVOVIA.Times.TimesFormHeader();
            this.SuspendLayout();
            // chkEnglish
            resources.ApplyResources(this.chkEnglish, "chkEnglish");
            this.chkEnglish.Name = "chkEnglish";
            // chkFrench
            resources.ApplyResources(this.chkFrench, "chkFrench");
            this.chkFrench.Name = "chkFrench";
            // label10
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // timesFormHeader1
            this.timesFormHeader1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
            this.timesFormHeader1.Name = "timesFormHeader1";
            // ChooseLanguagesStep
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.timesFormHeader1);
            this.Controls.Add(this.chkEnglish);
            this.Controls.Add(this.chkFrench);
            this.Controls.Add(this.label10);
            this.Name = "ChooseLanguagesStep";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        public void Save()
        {
            // Both flags are written as they stand, so the code also accepts neither language
            // being checked.
            Options.SpeaksEnglish = chkEnglish.Checked;
            Options.SpeaksFrench = chkFrench.Checked;
        }

        #region IStep Members

        public int StepIndex
        {
            get { return 1; }
        }

        #endregion
    }
}
