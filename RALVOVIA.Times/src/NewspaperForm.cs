/*
 * Hosts the newspaper reader's main window around a single NewspaperControl and ties it to the
 * static NewsSession and Options. The constructor gates startup on the beta reminder or product
 * activation dialog, then either shows the startup configuration dialog or initializes the
 * session, and only afterwards installs menus, event subscriptions and the starting FrontPageBook.
 * Menu popups decide what to enable from the current book: a FrontPageBook is handled through its
 * News directly, and any other book by walking up from its selected fragment through Container
 * links (InstanceInVisualHierarchy) to find a fragment that implements the needed interface.
 * Full-screen state is stored in Options and shown by removing the main menu, and OnActivated
 * re-applies it each time the form is activated.
 */
using System;
using System.Windows.Forms;
using RALVOVIA.Times.Engine;
using RALVOVIA.Information;
using RALVOVIA.Books;
using RALVOVIA.Times.Books;
using Microsoft.WindowsCE.Forms;
using RALVOVIA.Net.Util;
using System.Text;
using RALVOVIA.CoreLib;
using RALVOVIA.Databases;
using System.IO;

namespace RALVOVIA.Times
{
    public partial class NewspaperForm : Form
    {
        /// <summary>
        /// Read from mniMarkAsRead after InitializeComponent has applied resources; both popups
        /// restore this text when no IMarkAsRead fragment supplies its own MenuText.
        /// </summary>
        private string mOriginalMarkAsReadMenuText;
        /// <summary>
        /// Fallback text for both mniRefresh and cmiRefresh when no IRefresh fragment is found in
        /// the hierarchy.
        /// </summary>
        private string mOriginalRefreshMenuText;


        public NewspaperForm()
        {


            InitializeComponent();

            // The form is made visible before any of the startup dialogs below, which all receive
            // it as their owner.
            Show();
            

            // Convert.ToInt32 throws a FormatException if the resource string is not a valid
            // integer.
            NewsSession.SetProductId(Convert.ToInt32(Resources.ProductId));
            NewsSession.SeriousProblemOccured += new SeriousProblemDelegate(NewsSession_SeriousProblemOccured);

            // Any "b" anywhere in the version string selects the beta path, and the activation
            // check in the else branch is then skipped entirely.
            if (NewsSession.AppVersion.IndexOf("b") != -1)
            {
                // this is a beta version
                using (BetaReminderDialog dlg = new BetaReminderDialog(this))
                {
                    // Any result other than OK closes the form and returns, so the menus, session
                    // subscriptions and starting book below are never set up.
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        Close();
                        return;
                    }
                }
            }
            else
            {
                // normal version
                if (Options.ActivationStatus != ActivationStatus.Full)
                {
                    // Shown for every activation status other than Full.
                    using (ProductActivationDialog dlg = new ProductActivationDialog(this))
                    {
                        if (dlg.ShowDialog() != DialogResult.OK)
                        {
                            Close();
                            return;
                        }
                    }
                }
            }

            // check whether we need to take the user to the configuration dialog
            if (!Databases.Database.Exists(Options.Database) || File.Exists(Options.Database + "\\RALVOVIA.Times.db"))
            {
                // Reached when the database is missing or its folder holds a RALVOVIA.Times.db
                // file; this branch does not call NewsSession.Initialize.
                using (StartupConfigDialog dlg = new StartupConfigDialog(this))
                    dlg.ShowDialog();
            }
            else
            {
                // Only this branch calls NewsSession.Initialize.
                NewsSession.Initialize();
            }

            // Captured after InitializeComponent so these are the resource-applied texts, before
            // any popup replaces them with fragment-specific text.
            mOriginalMarkAsReadMenuText = mniMarkAsRead.Text;
            mOriginalRefreshMenuText = mniRefresh.Text;

            // The main menu is attached first; the FullScreen setter on the next lines removes it
            // again when Options.FullScreen is true.
            this.Menu = mainMenu1;
            newspaperControl.ContextMenu = contextMenu1;
            this.FullScreen = Options.FullScreen;
            this.newspaperControl.IconbarVisible = Options.ShowIconBar;

            // Subscriptions are made only after the session is initialized or configured; refresh
            // progress is forwarded to the control, section list changes reset the sorted-section
            // cache, and messages become notifications.
            NewsSession.NewsSectionRefreshed += new NewsSectionEventDelegate(NewspaperRefreshHandler);
            NewsSession.SectionListChanged += new SectionListChangedDelegate(mSession_SectionListChanged);
            NewsSession.NewMessage += new NewMessageEventDelegate(mSession_NewMessage);

            // Hibernate and Activated form a pair: the device hibernating puts the session into
            // hibernation, and the form becoming active takes it out again.
            MobileDevice.Hibernate += new EventHandler(MobileDevice_Hibernate);
            this.Activated += new EventHandler(NewspaperForm_Activated);
            // The starting view is the front page, assigned last so every handler above is already
            // in place.
            this.newspaperControl.Book = new FrontPageBook();

        }


        /// <summary>
        /// Shows a warning, then disposes the session and exits the whole application.
        /// </summary>
        private void NewsSession_SeriousProblemOccured()
        {
            MessageBox.Show(Resources.SeriousProblemOccuredText, Resources.SeriousProblemOccuredTitle, 
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

            NewsSession.Dispose();
            Application.Exit();
        }


        private void mSession_SectionListChanged()
        {
            Globals.ResetSortedSections();
        }


        /// <summary>
        /// Builds an HTML bubble notification around the raw message text; pressing its button
        /// submits the form, which raises ResponseSubmitted, and that handler disposes the
        /// notification.
        /// </summary>
        private void mSession_NewMessage(string message)
        {
            Notification notification = new Notification();
            notification.Caption = "RALVOVIA.Times";
            notification.Icon = Medias.GetIcon("notification");
            // Notification.InitialDuration is in seconds, so the bubble stays up for 10 seconds.
            notification.InitialDuration = 10;
            notification.ResponseSubmitted += new ResponseSubmittedEventHandler(notification_ResponseSubmitted);
            StringBuilder sb = new StringBuilder();
            sb.Append("<html><body>");
            sb.Append(message);
            sb.Append("<form method=\"GET\" action=notify>");
            sb.Append("<br><input type=button name='cmd:1' value='Close'>");
            sb.Append("</body></html>");
            notification.Text = sb.ToString();
            notification.Visible = true;

        }


        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
        }


        /// <summary>
        /// Static because it only needs the sender, which is the Notification that raised the
        /// event.
        /// </summary>
        static void notification_ResponseSubmitted(object sender, ResponseSubmittedEventArgs e)
        {
            ((Notification)sender).Dispose();
        }


        /// <summary>
        /// Passes section refresh progress straight to the control; the form keeps no progress
        /// state of its own.
        /// </summary>
        private void NewspaperRefreshHandler(NewsSection section, float newProgress, float imageProgress, float filesProgress)
        {
            this.newspaperControl.HandleSectionRefresh(section, newProgress, imageProgress, filesProgress);
        }


        /// <summary>
        /// Releases all fonts and the news session after the base closing handlers have run.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            
            Fonts.DisposeAllFonts();
            NewsSession.Dispose();
        }


        /// <summary>
        /// Re-applies Options.FullScreen on every activation; e.g. if F1 brought the menu back
        /// while full screen, Options.FullScreen is still true, so the next activation maximizes
        /// the window and sets Menu to null again.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (Options.FullScreen)
            {
                if (this.WindowState != FormWindowState.Maximized)
                {
                    this.WindowState = FormWindowState.Maximized;
                }
                if (this.Menu != null)
                {
                    this.Menu = null;
                }
            }
            else
            {
                if (this.WindowState != FormWindowState.Normal)
                {
                    this.WindowState = FormWindowState.Normal;
                }
                if (this.Menu != mainMenu1)
                {
                    this.Menu = mainMenu1;
                }
            }
        }


        /// <summary>
        /// The getter derives the state from Menu being null rather than from Options, so it reads
        /// false while F1 or F2 has temporarily restored the menu in full-screen mode.
        /// </summary>
        private bool FullScreen
        {
            get
            {
                return this.Menu == null;
            }
            set
            {
                if (value)
                {
                    this.WindowState = FormWindowState.Maximized;
                    this.Menu = null;
                }
                else
                {
                    this.WindowState = FormWindowState.Normal;
                    this.Menu = mainMenu1;
                }
            }
        }


        /// <summary>
        /// KeyPreview is enabled by the designer, so these keys reach the form before the hosted
        /// control; base.OnKeyDown runs afterwards for every key, handled or not.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // F1 and F2 reattach the main menu without changing Options.FullScreen, so
                // OnActivated can remove it again later.
                case Keys.F1:
                case Keys.F2:
                    this.Menu = mainMenu1;
                    break;

                case Keys.D1:
                    this.newspaperControl.GotoFrontPage();
                    break;

                case Keys.D2:
                    this.newspaperControl.GotoSectionGuide(false);
                    break;

                case Keys.D3:
                    this.newspaperControl.GotoSectionHeadlines();
                    break;

                // Same effect as the Show Browsed News menu item: flips the option and rebuilds
                // the current book.
                case Keys.F8:
                    Options.ShowBrowsedNews = !Options.ShowBrowsedNews;
                    this.newspaperControl.Book.Rebuild();
                    break;

                case Keys.F9:
                    ToggleFullScreen();
                    break;

                case Keys.D0:
                    this.MarkAsRead();
                    break;
            }

            base.OnKeyDown(e);
        }


        private void MobileDevice_Hibernate(object sender, EventArgs e)
        {
            NewsSession.Hibernate(true);
        }


        private void NewspaperForm_Activated(object sender, EventArgs e)
        {
            NewsSession.Hibernate(false);
        }


        #region Menu event handlers
        /// <summary>
        /// Headlines navigation only applies inside a ChannelBook, so the item is disabled for
        /// every other book.
        /// </summary>
        private void mnuGoto_Popup(object sender, EventArgs e)
        {
            this.mniHeadlines.Enabled = (this.newspaperControl.Book is ChannelBook);
        }


        /// <summary>
        /// Refreshes the check marks from Options and enables the news items for the current book;
        /// any Bookmarked count of 1 or more counts as bookmarked.
        /// </summary>
        private void mnuOptions_Popup(object sender, EventArgs e)
        {
            this.mniFullScreen.Checked = Options.FullScreen;
            this.mniShowBrowsedNews.Checked = Options.ShowBrowsedNews;

            if (this.newspaperControl.Book is FrontPageBook)
            {
                // mark as read
                this.mniMarkAsRead.Enabled = true;
                this.mniReadOnline.Enabled = true;
                this.mniAddRemoveBookmark.Enabled = true;
                this.mniSendByEmail.Enabled = true;

                News news = (this.newspaperControl.Book as FrontPageBook).News;
                bool bookmarked = news != null && news.Bookmarked >= 1;
                this.mniAddRemoveBookmark.Text = bookmarked ? Resources.BookmarkRemoveNews : Resources.BookmarkNews;
            }
            else
            {
                // For books other than the front page, each item is enabled only if some fragment
                // on the path from the selection up to the book implements the matching interface.
                IMarkAsRead markAsReadFragment = InstanceInVisualHierarchy<IMarkAsRead>();

                this.mniMarkAsRead.Enabled = (markAsReadFragment != null);
                this.mniMarkAsRead.Text = (markAsReadFragment == null) ? this.mOriginalMarkAsReadMenuText :
                    markAsReadFragment.MenuText;

                Books.IRefresh refreshFragment = InstanceInVisualHierarchy<IRefresh>();
                this.mniRefresh.Text = (refreshFragment == null) ? this.mOriginalRefreshMenuText :
                    refreshFragment.MenuText;

                Books.IEmailable emailFragment = InstanceInVisualHierarchy<Books.IEmailable>();
                // Sending by email also requires operating system major version 5 or later.
                this.mniSendByEmail.Enabled = emailFragment != null && MobileSystem.OperatingSystem.Version.Major >= 5;

                // Read Online uses the same IEmailable lookup as email, but without the OS version
                // check.
                this.mniReadOnline.Enabled = (emailFragment != null);

                IBookmarkable bookmarkableFragment = InstanceInVisualHierarchy<IBookmarkable>();
                this.mniAddRemoveBookmark.Enabled = (bookmarkableFragment != null);
                if (bookmarkableFragment != null)
                {
                    this.mniAddRemoveBookmark.Text = bookmarkableFragment.Bookmarked ? Resources.BookmarkRemoveNews :
                        Resources.BookmarkNews;
                }
                else
                {
                    this.mniAddRemoveBookmark.Text = Resources.BookmarkNews;
                }
            }
        }


        /// <summary>
        /// Mirrors mnuOptions_Popup for the context menu, with differences: on the front page Mark
        /// As Read is enabled only for a present, unbrowsed news item, and on other books Send By
        /// Email and Read Online depend on an IBookmarkable fragment rather than an IEmailable one.
        /// </summary>
        private void contextMenu1_Popup(object sender, EventArgs e)
        {
            this.cmiHeadlines.Enabled = (this.newspaperControl.Book is ChannelBook);
            this.cmiFullScreen.Checked = Options.FullScreen;
            this.cmiShowBrowsedNews.Checked = Options.ShowBrowsedNews;

            if (this.newspaperControl.Book is FrontPageBook)
            {
                News news = (this.newspaperControl.Book as FrontPageBook).News;

                this.cmiMarkAsRead.Enabled = news != null && !news.Browsed;
                this.cmiReadOnline.Enabled = true;
                this.cmiSendByEmail.Enabled = true;
                this.cmiAddRemoveBookmark.Enabled = true; ;
                this.cmiAddRemoveBookmark.Text = news != null && news.Bookmarked >= 1 ? Resources.BookmarkRemoveNews : Resources.BookmarkNews;
            }
            else
            {
                IMarkAsRead mrFragment = InstanceInVisualHierarchy<IMarkAsRead>();

                this.cmiMarkAsRead.Enabled = (mrFragment != null);
                this.cmiMarkAsRead.Text = (mrFragment == null) ? this.mOriginalMarkAsReadMenuText :
                    mrFragment.MenuText;

                Books.IRefresh refreshFragment = InstanceInVisualHierarchy<IRefresh>();
                this.cmiRefresh.Text = (refreshFragment == null) ? this.mOriginalRefreshMenuText :
                    refreshFragment.MenuText;

                IBookmarkable bookmarkableFragment = InstanceInVisualHierarchy<IBookmarkable>();
                this.cmiAddRemoveBookmark.Enabled = (bookmarkableFragment != null);
                this.cmiSendByEmail.Enabled = bookmarkableFragment != null && MobileSystem.OperatingSystem.Version.Major >= 5;
                this.cmiReadOnline.Enabled = (bookmarkableFragment != null);
                if (bookmarkableFragment != null)
                {
                    this.cmiAddRemoveBookmark.Text = bookmarkableFragment.Bookmarked ? Resources.BookmarkRemoveNews :
                        Resources.BookmarkNews;
                }
                else
                {
                    this.cmiAddRemoveBookmark.Text = Resources.BookmarkNews;
                }
            }
        }


        private void mniFrontPage_Click(object sender, EventArgs e)
        {
            this.newspaperControl.GotoFrontPage();
        }


        private void mniSectionGuide_Click(object sender, EventArgs e)
        {
            this.newspaperControl.GotoSectionGuide(false);
        }


        private void mniHeadlines_Click(object sender, EventArgs e)
        {
            this.newspaperControl.GotoSectionHeadlines();
        }


        private void mniAbout_Click(object sender, EventArgs e)
        {
            this.newspaperControl.GotoAbout();
        }


        private void mniExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        private void mniFullScreen_Click(object sender, EventArgs e)
        {
            ToggleFullScreen();
        }


        /// <summary>
        /// Flips the stored option, applies it through the FullScreen setter, resizes the control
        /// to the new client height, since adding or removing the menu bar changes that height, and
        /// then rebuilds the book so it lays out for the new size.
        /// </summary>
        private void ToggleFullScreen()
        {
            Options.FullScreen = !Options.FullScreen;
            this.FullScreen = Options.FullScreen;
            this.newspaperControl.Height = this.ClientRectangle.Height;
            this.newspaperControl.Book.Rebuild();
        }


        private void mniShowBrowsedNews_Click(object sender, EventArgs e)
        {
            Options.ShowBrowsedNews = !Options.ShowBrowsedNews;
            this.newspaperControl.Book.Rebuild();
        }


        /// <summary>
        /// Flips the icon bar option, applies it to the control and rebuilds the book to reflect
        /// the change.
        /// </summary>
        private void mniShowIconBar_Click(object sender, EventArgs e)
        {
            Options.ShowIconBar = !Options.ShowIconBar;
            this.newspaperControl.IconbarVisible = Options.ShowIconBar;
            this.newspaperControl.Book.Rebuild();
        }


        /// <summary>
        /// The dialog result is not checked: the sorted-section cache is always reset and the view
        /// always moves to the section guide afterwards.
        /// </summary>
        private void mniConfigNewspaper_Click(object sender, EventArgs e)
        {
            new ConfigNewspaperDialog().ShowDialog(this);
            Globals.ResetSortedSections();
            this.newspaperControl.GotoSectionGuide(true);
        }


        /// <summary>
        /// Only an OK result re-applies the icon bar setting and rebuilds the book.
        /// </summary>
        private void mniOptions_Click(object sender, EventArgs e)
        {
            using (OptionsDialog dlg = new OptionsDialog(this))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    this.newspaperControl.IconbarVisible = Options.ShowIconBar;
                    this.newspaperControl.Book.Rebuild();
                    dlg.Close();
                }
            }
        }


        private void mniMarkAsRead_Click(object sender, EventArgs e)
        {
            this.MarkAsRead();
        }


        /// <summary>
        /// Does nothing when no IMarkAsRead fragment is found; otherwise the work runs under a wait
        /// cursor with exceptions swallowed, and the control is repainted whether or not it
        /// succeeded.
        /// </summary>
        private void MarkAsRead()
        {
            IMarkAsRead markAsReadFragment = InstanceInVisualHierarchy<IMarkAsRead>();
            if (markAsReadFragment != null)
            {
                ExecuteSafeWithWaitCursor(delegate { markAsReadFragment.MarkAsRead(); });
                this.newspaperControl.Refresh();
            }
        }


        

        /// <summary>
        /// With no IRefresh fragment in the hierarchy, every section is refreshed and the view
        /// jumps to the section guide through NewspaperControl.Singleton rather than this form's
        /// own field.
        /// </summary>
        private void mniRefresh_Click(object sender, EventArgs e)
        {
            Books.IRefresh refreshFragment = InstanceInVisualHierarchy<Books.IRefresh>();

            if (refreshFragment == null)
            {
                // refresh everything
                NewsSession.RefreshAll();
                NewspaperControl.Singleton.GotoSectionGuide(false);
            }
            else
            {
                refreshFragment.Refresh();
            }
        }


        private void mniEnclosuresManager_Click(object sender, EventArgs e)
        {
            using (EnclosuresManagerDialog dlg = new EnclosuresManagerDialog())
            {
                dlg.ShowDialog(this);
            }
        }


        #endregion


        /// <summary>
        /// Gets the first instance of the given type in the visual hierarchy.
        /// The SelectedFragment property of the current book gives us the
        /// focus point.
        /// </summary>
        private T InstanceInVisualHierarchy<T>() where T : class
        {
            // get the selected fragment in the book
            Fragment selectedFragment = this.newspaperControl.Book.SelectedFragment;
            // When nothing is selected, the search starts at the book itself, which is also a
            // Fragment.
            if (selectedFragment == null)
                selectedFragment = this.newspaperControl.Book;

            // go on with the parent on every level until we find what we are looking
            // for (or until the top if there is no more parents)
            for (Fragment fragment = selectedFragment; fragment != null; fragment = fragment.Container)
            {
                // The nearest match wins: if both a selected headline and its containing book
                // implement the interface, the headline is returned.
                if (fragment is T)
                    return fragment as T;
            }

            return null;

        }


        /// <summary>
        /// Parameterless delegate type so callers can pass an anonymous method to
        /// ExecuteSafeWithWaitCursor.
        /// </summary>
        private delegate void ExecuteSafeWithWaitCursorDelegate();


        /// <summary>
        /// Runs the delegate with the wait cursor showing; any exception is caught and discarded,
        /// and the finally block always resets the cursor.
        /// </summary>
        private void ExecuteSafeWithWaitCursor(ExecuteSafeWithWaitCursorDelegate del)
        {
            try
            {
                // apply the wait cursor
                Cursor.Current = Cursors.WaitCursor;

                del();
            }
            catch
            {
            }
            finally
            {
                // reset cursor
                Cursor.Current = null;
            }
        }


        /// <summary>
        /// The book is rebuilt once the dialog closes, whatever its result, so bookmark changes
        /// made in the dialog show up in the current view.
        /// </summary>
        private void mniBookmarksManager_Click(object sender, EventArgs e)
        {
            using (BookmarksManagerDialog dlg = new BookmarksManagerDialog())
            {
                dlg.ShowDialog(this);
                this.newspaperControl.Book.Rebuild();
            }
        }


        /// <summary>
        /// On the front page the Bookmarked count is forced to 0 or 1, e.g. 3 becomes 0 and 0
        /// becomes 1, then saved with Update; other books toggle the nearest IBookmarkable
        /// fragment. The control is repainted in every case.
        /// </summary>
        private void mniAddRemoveBookmark_Click(object sender, EventArgs e)
        {
            if (this.newspaperControl.Book is FrontPageBook)
            {
                News news = (this.newspaperControl.Book as FrontPageBook).News;
                if (news != null)
                {
                    if (news.Bookmarked >= 1)
                        news.Bookmarked = 0;
                    else
                        news.Bookmarked = 1;

                    news.Update();
                }
            }
            else
            {
                Books.IBookmarkable bookmarkable = InstanceInVisualHierarchy<IBookmarkable>();
                if (bookmarkable != null)
                    bookmarkable.Bookmarked = !bookmarkable.Bookmarked;
            }

            this.newspaperControl.Refresh();
        }


        /// <summary>
        /// Opens the link of the selected news item; does nothing when GetSelectedNews finds no
        /// item.
        /// </summary>
        private void mniReadOnline_Click(object sender, EventArgs e)
        {
            News news = GetSelectedNews();

            if (news != null)
                NetUtil.StartHyperlink(news.Link);
        }


        /// <summary>
        /// Shows the email dialog modally for the selected news item; nothing happens when no item
        /// is selected.
        /// </summary>
        private void mniSendByEmail_Click(object sender, EventArgs e)
        {
            News news = GetSelectedNews();

            if (news != null)
            {
                using (SendViaEmailDialog dlg = new SendViaEmailDialog())
                {
                    dlg.ShowDialog(this, news);
                }
            }
        }


        /// <summary>
        /// Chooses the news item by book type: in a SectionBook only a directly selected
        /// NewsHeadline counts, with no hierarchy walk; on the front page it is the page's own
        /// News; elsewhere it comes from the nearest NewsFragment. Returns null when none applies.
        /// </summary>
        private News GetSelectedNews()
        {
            News news = null;

            if (this.newspaperControl.Book is SectionBook)
            {
                if (this.newspaperControl.Book.SelectedFragment is NewsHeadline)
                    news = (this.newspaperControl.Book.SelectedFragment as NewsHeadline).News;
            }
            else if (this.newspaperControl.Book is FrontPageBook)
            {
                news = (this.newspaperControl.Book as FrontPageBook).News;
            }
            else
            {
                NewsFragment fragment = InstanceInVisualHierarchy<NewsFragment>();
                if (fragment != null)
                    news = fragment.News;
            }

            return news;
        }


    }
}
