/*
 * Asks for an OPML address and imports subscriptions from it when the dialog closes with any
 * result other than Cancel. The OK and Cancel menu items only set DialogResult; the import itself
 * runs in OnClosing, which reports the number of imported items or a failure message before the
 * form finishes closing.
 */
using System;
using System.Windows.Forms;

using RALVOVIA.Times.Engine;
using RALVOVIA.Windows.Forms;

namespace RALVOVIA.Times
{
    #region OpmlUrlImportDialog (public class)
    /// <summary>
    /// Represents the dialog that imports subscriptions from an OPML address.
    /// </summary>
    public class OpmlUrlImportDialog : Form
    {
        #region Controls/Components

        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private DialogSubtitle DialogSubtitle;
        private A6TextBox txtOpmlUrl;
        private System.Windows.Forms.MenuItem mniOK;
        private System.Windows.Forms.MenuItem mniCancel;
        private System.Windows.Forms.Label lblDescription;
        private Microsoft.WindowsCE.Forms.InputPanel InputPanel;

        #endregion

        #region Methods

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpmlUrlImportDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mniOK = new System.Windows.Forms.MenuItem();
            this.mniCancel = new System.Windows.Forms.MenuItem();
            this.DialogSubtitle = new DialogSubtitle();
            this.txtOpmlUrl = new A6TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.InputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mniOK);
            this.mainMenu1.MenuItems.Add(this.mniCancel);
            // 
            // mniOK
            // 
            resources.ApplyResources(this.mniOK, "mniOK");
            this.mniOK.Click += new System.EventHandler(this.mniOK_Click);
            // 
            // mniCancel
            // 
            resources.ApplyResources(this.mniCancel, "mniCancel");
            this.mniCancel.Click += new System.EventHandler(this.mniCancel_Click);
            // 
            // DialogSubtitle
            // 
            resources.ApplyResources(this.DialogSubtitle, "DialogSubtitle");
            this.DialogSubtitle.Name = "DialogSubtitle";
            this.DialogSubtitle.TabStop = false;
            // 
            // txtOpmlUrl
            // 
            resources.ApplyResources(this.txtOpmlUrl, "txtOpmlUrl");
            this.txtOpmlUrl.Name = "txtOpmlUrl";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // OpmlUrlImportDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtOpmlUrl);
            this.Controls.Add(this.DialogSubtitle);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "OpmlUrlImportDialog";
            this.ResumeLayout(false);
        } 
		#endregion

        /// <summary>
        /// Initializes a new instance of the OpmlUrlImportDialog class.
        /// </summary>
        public OpmlUrlImportDialog()
        {
            InitializeComponent();

            // Puts the caret after any text loaded from resources and gives the box focus so
            // typing can start at once.
            this.txtOpmlUrl.SelectionStart = this.txtOpmlUrl.Text.Length;
            this.txtOpmlUrl.Focus(); 
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Cancel closes without importing; any other result proceeds to the import.
            if (this.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            string Url;
            Url = txtOpmlUrl.Text;
            // An empty address closes the dialog silently, with no import and no message.
            if (Url.Length == 0)
            {
                return;
            }

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Import returns the number of items imported, which is formatted into the success
                // message; the call completes before the message is shown, so the wait cursor
                // stays up throughout.
                int importCount = OpmlFile.Import(Url, "", "");

                string message = string.Format(Resources.ImportSuccessMsg, importCount.ToString());
                MessageBox.Show(message, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
            catch
            {
                // Any exception from the import or the success message ends here; the user sees
                // one failure message and the dialog still closes, since e.Cancel is never set.
                MessageBox.Show( Resources.ImportFailMsg, Resources.ImportCompletedTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }

            // Reached on both paths because the catch does not rethrow, so the wait cursor is
            // restored either way.
            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region Events

        /// <summary>
        /// Setting DialogResult closes the form, which triggers OnClosing and therefore the import.
        /// </summary>
        private void mniOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void mniCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion
    }
    #endregion
}
