using RALVOVIA.Times.Engine;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
    /// <summary>
    /// Wizard step 6, the last: creates the newspaper's database where the location step put it and
    /// fills it with the preconfigured sections and channels, showing the progress.
    /// </summary>
    public class DatabaseCreationStep : System.Windows.Forms.UserControl, IStep
    {
        private TimesFormHeader timesFormHeader1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ProgressBar progressBar1;

        public DatabaseCreationStep()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new
                System.ComponentModel.ComponentResourceManager(
                typeof(DatabaseCreationStep));
            this.label10 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timesFormHeader1 = new RALVOVIA.Times.TimesFormHeader();
            this.SuspendLayout();
            // label10
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // progressBar1
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // timesFormHeader1
            this.timesFormHeader1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.timesFormHeader1, "timesFormHeader1");
            this.timesFormHeader1.Name = "timesFormHeader1";
            // DatabaseCreationStep
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.timesFormHeader1);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.progressBar1);
            this.Name = "DatabaseCreationStep";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Opens the session, which creates the database and, on a first start, loads it from the
        /// updates file the program ships.
        /// </summary>
        public void CreateDatabase()
        {
            DatabaseInitializationDelegate progress = new DatabaseInitializationDelegate(ShowProgress);
            NewsSession.DatabaseInitializationChanged += progress;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                NewsSession.Initialize();
            }
            finally
            {
                NewsSession.DatabaseInitializationChanged -= progress;
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The engine reports fractions from 0 to 1, then 100 when it is done.
        /// </summary>
        private void ShowProgress(float progress)
        {
            progressBar1.Value = (progress >= 1) ? progressBar1.Maximum : (int)(progress * progressBar1.Maximum);
            this.Update();
        }

        #region IStep Members

        public int StepIndex
        {
            get { return 6; }
        }

        #endregion
    }
}
