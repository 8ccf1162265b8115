/*
 * The opening page of the startup setup sequence, showing a header and a label loaded from
 * resources.
 */
using RALVOVIA.Times.Engine;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
    public class StartupConfigWelcomeStep : System.Windows.Forms.UserControl, IStep
    {
        private TimesFormHeader timesFormHeader1;
        private System.Windows.Forms.Label label2;

        public StartupConfigWelcomeStep()
        {
            InitializeComponent();
            // The resource-supplied title serves as a format string; its {0} receives the
            // application version. This must follow InitializeComponent, which sets the title.
            timesFormHeader1.Title = string.Format(timesFormHeader1.Title,
                NewsSession.AppVersion);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
                System.ComponentModel.ComponentResourceManager(
                typeof(StartupConfigWelcomeStep));
            this.label2 = new System.Windows.Forms.Label();
            this.timesFormHeader1 = new RALVOVIA.Times.TimesFormHeader();
            this.SuspendLayout();
            // label2
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // timesFormHeader1
            resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
            this.timesFormHeader1.BackColor = System.Drawing.Color.White;
            this.timesFormHeader1.Name = "timesFormHeader1";
            // StartupConfigWelcomeStep
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.timesFormHeader1);
            this.Controls.Add(this.label2);
            this.Name = "StartupConfigWelcomeStep";
            this.ResumeLayout(false);
        }


        #region IStep Members

        public int StepIndex
        {
            // First position, index 0.
            get { return 0; }
        }

        #endregion
    }
}
