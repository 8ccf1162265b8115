/*
 * Runs a database-and-settings import or export while showing its progress, then quits the
 * application. The constructor does all the work: it sets the labels for the chosen operation,
 * passes ShowProgress as the progress callback and disposes the session afterwards. ShowProgress
 * moves the bar and exits the application once progress reaches 1. Cancel exits the application at
 * once.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using RALVOVIA.Databases;
using RALVOVIA.Times.Engine;
using RALVOVIA.Times.Books;
using RALVOVIA.Books;

namespace RALVOVIA.Times
{
    /// <summary>
    /// Summary description for DatabaseExportImport.
    /// </summary>
    public partial class DatabaseExportImport : System.Windows.Forms.Form
    {
        public enum Operation
        {
            Import,
            Export
        }

        DatabaseInitializationDelegate ShowProgressDelegate;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblDesription;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.MenuItem mnuCancel;

        public DatabaseExportImport()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public DatabaseExportImport(Operation operation)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            ShowProgressDelegate = new DatabaseInitializationDelegate(ShowProgress);
            // Runs before any session (Program.2): the session is opened here and closed when done.
            NewsSession.Initialize();

            if (operation == Operation.Import)
            {
                lblTitle.Text = Resources.ImportTitle;
                lblDesription.Text = Resources.ImportMessage;

                NewsSession.ImportDatabaseAndSettings(ShowProgressDelegate);
            }
            else
            {
                lblTitle.Text = Resources.ExportTitle;
                lblDesription.Text = Resources.ExportMessage;

                NewsSession.ExportDatabaseAndSettings(ShowProgressDelegate);
            }

            // Closes the session opened above, after the chosen operation has returned.
            NewsSession.Dispose();
        }

        void ShowProgress(float progress)
        {
            try
            {
                // Progress is a fraction scaled to a percentage: 0.37 gives 37, and 1 gives 100.
                progressBar.Value = (int)(progress * 100);
                // Repaints now, so the bar visibly moves while the operation is still running.
                this.Update();

                // The comparison is exact, so only a reported value of exactly 1 ends the
                // application.
                if (progress == 1)
                    Application.Exit();
            }
            catch
            {
            }
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
    }
}
