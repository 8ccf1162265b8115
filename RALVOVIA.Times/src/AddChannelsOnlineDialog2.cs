/*
 * Shows a modal list of channel search results and, on OK, adds every checked result as a new
 * channel of the given news section. ShowDialog stores the section and fills the book control
 * before the modal loop starts. mnuOK_Click later reads that section and the book's fragments, so
 * it relies on ShowDialog having run first.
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
    /// Summary description for AddChannelsOnlineDialog2.
    /// </summary>
    public partial class AddChannelsOnlineDialog2 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Section that new channels are attached to. ShowDialog sets it, and the OK handler reads
        /// its Id for each created channel.
        /// </summary>
        NewsSection mSection;

        public AddChannelsOnlineDialog2()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public void ShowDialog(Form ownerForm, NewsSection section, ChannelSearchResult[] results)
        {
            // The form is disposed when the modal dialog returns, so each instance can be shown
            // only once.
            using (this)
            {
                mSection = section;
                Owner = ownerForm;

                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    bookControl1.Book = new ChannelSearchBook(results);
                    bookControl1.Focus();
                }
                catch {
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                    // Called in finally, so the dialog still opens even if building the book
                    // throws.
                    base.ShowDialog();
                }
            }
        }

        private void mnuOK_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                ChannelSearchBook book = (ChannelSearchBook)bookControl1.Book;
                if (book == null)
                    return;

                // Each checked fragment becomes one channel, with its result's name as the title
                // and its URL as the address. A failure on one fragment does not stop the
                // remaining ones.
                foreach (ChannelSearchFragment frag in book.ChannelSearchFragments)
                {
                    if (frag.Checked)
                    {
                        try
                        {
                            NewsChannel channel = new NewsChannel();
                            channel.NewsSectionId = mSection.Id;
                            channel.Title = frag.ChannelSearchResult.Name;
                            channel.Url = frag.ChannelSearchResult.Url;
                            channel.Create(NewsSession.Database);
                        }
                        catch {
                        }
                    }
                }
            }
            catch {
            }
            finally
            {   
                Cursor.Current = null;
                // Set in finally, so the dialog closes as OK even when no book is set or no
                // channel was created.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
