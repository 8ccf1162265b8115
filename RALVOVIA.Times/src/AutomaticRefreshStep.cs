/*
 * A settings page with one check box that shows and stores whether automatic communication is
 * allowed. The constructor loads the current option into the box, and Save writes it back.
 */
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;
using System.Windows.Forms;
using System.Drawing;

namespace RALVOVIA.Times
{
    public class AutomaticRefreshStep : System.Windows.Forms.UserControl, IStep
    {
        private System.Windows.Forms.CheckBox chkAllow;
        private TimesFormHeader timesFormHeader1;
        private System.Windows.Forms.Label label10;

        public AutomaticRefreshStep()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates chkAllow.
            chkAllow.Checked = Options.AllowAutomaticCommunication;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
                System.ComponentModel.ComponentResourceManager(
                typeof(AutomaticRefreshStep));
            this.chkAllow = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.timesFormHeader1 = new RALVOVIA.Times.TimesFormHeader();
            this.SuspendLayout();
            // chkAllow
            resources.ApplyResources(this.chkAllow, "chkAllow");
            this.chkAllow.Name = "chkAllow";
            // label10
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // timesFormHeader1
            this.timesFormHeader1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
            this.timesFormHeader1.Name = "timesFormHeader1";
            // AutomaticRefreshStep
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.timesFormHeader1);
            this.Controls.Add(this.chkAllow);
            this.Controls.Add(this.label10);
            this.Name = "AutomaticRefreshStep";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        public void Save()
        {
            // Until this runs, toggling the box changes nothing in Options.
            Options.AllowAutomaticCommunication = chkAllow.Checked;
        }

        #region IStep Members

        public int StepIndex
        {
            // Fixed index; the welcome step uses 0.
            get { return 2; }
        }

        #endregion
    }
}
