using RALVOVIA.Net.Util;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
    /// <summary>
    /// Wizard step 4: asks the reader to open the Internet connection; the wizard goes on only once
    /// the device is networked.
    /// </summary>
    public class InternetCheckStep : System.Windows.Forms.UserControl, IStep
    {
        private TimesFormHeader timesFormHeader1;
        private System.Windows.Forms.Label label10;

        public InternetCheckStep()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
                System.ComponentModel.ComponentResourceManager(
                typeof(InternetCheckStep));
            this.label10 = new System.Windows.Forms.Label();
            this.timesFormHeader1 = new RALVOVIA.Times.TimesFormHeader();
            this.SuspendLayout();
            // label10
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // timesFormHeader1
            this.timesFormHeader1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
            this.timesFormHeader1.Name = "timesFormHeader1";
            // InternetCheckStep
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.timesFormHeader1);
            this.Controls.Add(this.label10);
            this.Name = "InternetCheckStep";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// True when the device is networked; otherwise the reader is told to open the connection
        /// and false keeps the wizard on this step.
        /// </summary>
        public bool CheckInternet()
        {
            if (NetUtil.IsNetworked())
                return true;

            MessageBox.Show(Resources.ActivateInternet, Resources.ActivateInternetTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            return false;
        }

        #region IStep Members

        public int StepIndex
        {
            get { return 4; }
        }

        #endregion
    }
}
