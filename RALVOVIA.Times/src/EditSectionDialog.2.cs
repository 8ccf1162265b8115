/*
 * Edits a news section: its title and the channels shown in a selector book. Menu commands add,
 * edit, move and delete channels, delete the section, and toggle English and French sources. Edit
 * fills the form, builds the book and runs the modal loop, and the channel handlers act at once,
 * then call RefreshBook to rebuild the book from the section. The section itself is saved only in
 * OnClosing when the result is not Cancel, so both Cancel and section deletion close as Cancel to
 * skip that save.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using RALVOVIA.Books;
using RALVOVIA.Databases;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times
{
	/// <summary>
	/// Summary description for EditSectionDialog.
	/// </summary>
	public partial class EditSectionDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Section being edited. A new one is inserted either on save or earlier, when a channel is
		/// first added to it.
		/// </summary>
		private NewsSection mSection;
		/// <summary>
		/// Current selector book. RefreshBook replaces it, and the popups and handlers read the
		/// selected channel from it.
		/// </summary>
		private ChannelSelectorBook mBook;

		private System.Windows.Forms.MainMenu mainMenu1;
        private RALVOVIA.Windows.Forms.A6TextBox edtTitle;
        private System.Windows.Forms.Label lblTitle;
        private RALVOVIA.Times.DialogSubtitle dialogSubtitle1;
        private System.Windows.Forms.MenuItem mnuNewSource;
        private System.Windows.Forms.MenuItem mnuMenu;
        private RALVOVIA.Books.BookControl bookControl1;
        private System.Windows.Forms.MenuItem mniEditSource;
        private System.Windows.Forms.MenuItem mniDeleteSource;
        private System.Windows.Forms.MenuItem mniNewSourceFromUrl;
        private System.Windows.Forms.MenuItem mniNewSourceFromKeyword;
		private System.Windows.Forms.MenuItem mniDeleteSection;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.ContextMenu listContextMenu;
        private System.Windows.Forms.MenuItem cmiModifySource;
        private System.Windows.Forms.MenuItem cmiDeleteSource;
        private System.Windows.Forms.MenuItem mniMoveSource;
        private System.Windows.Forms.MenuItem cmiMoveSource;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem mniShowEnglishSources;
        private System.Windows.Forms.MenuItem mniShowFrenchSources;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem mniCancel;

		public EditSectionDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Returns true only when the dialog closed with OK, after OnClosing has saved the section.
		/// The form is disposed on return, so an instance serves a single call.
		/// </summary>
		public bool Edit(	Form ownerForm, NewsSection section)
		{
			mSection = section;

			edtTitle.Text = section.Title;

			using (this)
			{
				Owner = ownerForm;

                // A new section gets its whole title selected, so typing replaces it.
                if (section.IsNew)
                {
                    edtTitle.SelectAll();
                    edtTitle.Focus();
                }

                RefreshBook();

				return ShowDialog() == DialogResult.OK;
			}
		}

		/// <summary>
		/// Validates and saves the section before the form closes, and a Cancel result skips all of
		/// it.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{ 
			base.OnClosing(e);

			if (DialogResult == DialogResult.Cancel)
				return;

            Cursor.Current = null;
            
			string title = edtTitle.Text.Trim();

            // A title of only whitespace trims to empty. Setting e.Cancel keeps the dialog open so
            // the title can be corrected.
            if (title == "") 
			{
				ErrorMessage(Resources.TitleMustBeSpecified);
				e.Cancel = true;
				return;
			}

			mSection.Title = title; 

			// New sections are inserted, and existing ones are updated.
			if (mSection.IsNew)
				mSection.Create(NewsSession.Database);
			else
				mSection.Update();

            // Header images are fetched only when at least one channel is checked in the book.
            if (mBook.AtLeastOneChannelChecked())
                mSection.EnsureHeaderImagesDownloaded();

            // Resets the shared sorted sections, because a section may have been added or renamed.
            RALVOVIA.Times.Books.Globals.ResetSortedSections();
		}

		private void RefreshBook()
		{
			mBook = new ChannelSelectorBook(mSection);
			bookControl1.Book = mBook;
		}

        /// <summary>
        /// Move and delete source are enabled only for a selected channel whose InternalCode is 0;
        /// edit needs just a selection; delete section does not depend on the selection.
        /// </summary>
        private void mnuMenu_Popup(object sender, EventArgs e)
        {
            mniShowEnglishSources.Checked = Options.SpeaksEnglish;
            mniShowFrenchSources.Checked = Options.SpeaksFrench;

            NewsChannel source = mBook.SelectedNewsChannel;

            mniMoveSource.Enabled = source != null && source.InternalCode == 0;
            mniEditSource.Enabled = source != null;
            mniDeleteSource.Enabled = mniMoveSource.Enabled;
            mniDeleteSection.Enabled = true;
        }

		private void mniDeleteSection_Click(object sender, EventArgs e)
		{
			// A non-empty PreConfiguredId blocks deletion with the preconfigured-section message.
			if (mSection.PreConfiguredId != "") 
			{
				ErrorMessage(Resources.CantDeletePreconfSection);
				return;
			}

			if (YesNoMessage( string.Format(Resources.WantToDelSection, mSection.Title) ))
			{
				if (!mSection.IsNew) 
                {
					mSection.Delete();
                    RALVOVIA.Times.Books.Globals.ResetSortedSections();
                }

				// Closing as Cancel stops OnClosing from saving the section again after it was
				// deleted. A new, unsaved section is simply dropped.
				DialogResult = DialogResult.Cancel;
			}			
		}

		private void mniEditSource_Click(object sender, EventArgs e)
		{
			NewsChannel source = mBook.SelectedNewsChannel;

			if (source == null) 
			{
				ErrorMessage(Resources.MustSelectNewsSrc);
				return;
			}

			if ( new EditChannelDialog().ShowDialog(this, mBook.SelectedNewsChannel))
				RefreshBook();
		}

		private void mniDeleteSource_Click(object sender, EventArgs e)
		{
            NewsChannel source = mBook.SelectedNewsChannel;

            if (source == null) 
			{
				ErrorMessage(Resources.MustSelectNewsSrc);
				return;
			}
	
			// Channels with a non-zero InternalCode are refused with the preconfigured-source
			// message.
			if (source.InternalCode != 0)
			{
				ErrorMessage(Resources.CantDeletePreconfSrc);
				return;
			}

			if (YesNoMessage(string.Format(Resources.WantToDelSrc, source.Title))) 
			{
				source.Delete();
				RefreshBook();
			}
		}

        private void mniMoveSource_Click(object sender, EventArgs e)
        {
            ChannelSelectorBook book = (ChannelSelectorBook)bookControl1.Book;

            NewsChannel channel = book.SelectedNewsChannel;

            if (channel == null)
            {
                ErrorMessage(Resources.MustSelectNewsSrc);
                return;
            }

            if (channel.InternalCode > 0)
            {
                ErrorMessage(Resources.CannotMovePreconfigured);
                return;
            }

            MoveNewsSourceDialog dialog = new MoveNewsSourceDialog(this, channel);

            using (dialog)
            {
                DialogResult result = dialog.ShowDialog();

                // The book is rebuilt only when the move was confirmed with OK.
                if (result == DialogResult.OK)
                {
                    RefreshBook();
                }
            }
        }

		private void mniNewSourceFromUrl_Click(object sender, EventArgs e)
		{
			// A new section is inserted first, so the channel added next has a saved section to
			// belong to.
			if (mSection.IsNew)
				mSection.Create(NewsSession.Database);

			// Returns the created channel, or null when nothing was added.
			NewsChannel channel = new EditChannelDialog().ShowDialog(this, mSection);

			if (channel != null) 
			{
				RALVOVIA.Times.Books.Globals.ResetSortedSections();
				RefreshBook();
			}
		}

		private void mniNewSourceFromKeyword_Click(object sender, EventArgs e)
		{
            if (mSection.IsNew)
                mSection.Create(NewsSession.Database);
 
			AddChannelsOnlineDialog dialog = new AddChannelsOnlineDialog();

            dialog.ShowDialog(this, mSection);

			// Runs whatever the search dialog's outcome, since channels may have been created
			// there.
			RALVOVIA.Times.Books.Globals.ResetSortedSections();
			RefreshBook();
		}

        private void mniShowEnglishSources_Click(object sender, EventArgs e)
        {
            // Turns English off only when French is also on, and otherwise turns it on. Both on
            // gives English off, English off gives English on, and English alone stays on, so at
            // least one language always remains shown.
            Options.SpeaksEnglish = !(Options.SpeaksEnglish && Options.SpeaksFrench);
            bookControl1.Book.Rebuild();
        }

        private void mniShowFrenchSources_Click(object sender, EventArgs e)
        {
            // Same rule for French, so the two toggles never leave both languages off.
            Options.SpeaksFrench = !(Options.SpeaksEnglish && Options.SpeaksFrench);
            bookControl1.Book.Rebuild();
        }

		// Error / Message Helpers

		private void ErrorMessage(string message)
		{
			MessageBox.Show(message, "Message", 
				System.Windows.Forms.MessageBoxButtons.OK, 
				System.Windows.Forms.MessageBoxIcon.Exclamation, 
				System.Windows.Forms.MessageBoxDefaultButton.Button1);
		}

		private bool YesNoMessage(string message)
		{
			// Button2 makes No the default, so pressing Enter declines the deletion.
			System.Windows.Forms.DialogResult result = MessageBox.Show(message, "Message", 
				System.Windows.Forms.MessageBoxButtons.YesNo, 
				System.Windows.Forms.MessageBoxIcon.Question, 
				System.Windows.Forms.MessageBoxDefaultButton.Button2);
			return (result == DialogResult.Yes);
		}

        private void listContextMenu_Popup(object sender, EventArgs e)
        {
            NewsChannel source = mBook.SelectedNewsChannel;

            // Same enabling rule as the main menu. The modify entry is never disabled here.
            cmiMoveSource.Enabled = source != null && source.InternalCode == 0;
            cmiDeleteSource.Enabled = cmiMoveSource.Enabled;
        }

        private void mniCancel_Click(object sender, EventArgs e)
        {
            // A Cancel result makes OnClosing return before saving anything.
            DialogResult = DialogResult.Cancel;
        }
    }
}
