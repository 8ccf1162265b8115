// Test driver, compiled by TimesStartTests and run in its own process (own HOME, registry and temp
// folder): it runs RALVOVIA.Times' Program.Main, answers the windows as a user would, through their
// menus and keys, and prints what it sees as key=value lines. Argument 1: "close" leaves the licence
// dialog by its close box; "start" evaluates, goes through the wizard and uses the main window.
// Argument 2: the URL of a feed served by the test.
using System;
using System.Reflection;
using System.Windows.Forms;
using RALVOVIA.Books;
using RALVOVIA.Databases;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;

static class TimesDriver
{
    static string mMode, mFeedUrl, mLastStep;
    static Timer mTimer;
    static int mRefreshed;

    static void Report(string key, object value)
    {
        Console.WriteLine(key + "=" + value);
    }

    static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static void Click(object form, string item)
    {
        ((MenuItem)Field(form, item)).PerformClick();
    }

    static void Popup(object form, string item)
    {
        typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Field(form, item), new object[] { EventArgs.Empty });
    }

    static void Key(Form form, Keys key)
    {
        typeof(Form).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(form, new object[] { new KeyEventArgs(key) });
    }

    static int Main(string[] args)
    {
        mMode = args[0];
        mFeedUrl = args.Length > 1 ? args[1] : null;
        mTimer = new Timer();
        mTimer.Interval = 200;
        mTimer.Tick += Tick;
        mTimer.Start();
        Timer boxes = new Timer();
        boxes.Interval = 200;
        boxes.Tick += CloseMessageBox;
        boxes.Start();
        try
        {
            Assembly.LoadFrom("RALVOVIA.Times.exe").EntryPoint.Invoke(null, new object[] { new string[0] });
        }
        catch (Exception e)
        {
            Report("error", (e.InnerException ?? e).ToString().Replace("\n", " | "));
            return 1;
        }
        Report("main", "returned");
        return 0;
    }

    static void Tick(object sender, EventArgs e)
    {
        Form top = null;
        foreach (Form f in Application.OpenForms)
            top = f;
        if (top == null)
            return;
        string type = top.GetType().Name;
        if (type == "ProductActivationDialog")
        {
            Report("licence.status", ((Control)Field(top, "lblActivationStatus")).Text);
            Report("licence.button", ((MenuItem)Field(top, "mnuEvaluateExit")).Text);
            if (mMode == "close")
            {
                top.Close();
                return;
            }
            // Activation first, which fails: the test's server answers the licence call with 404. Then the trial.
            ((Control)Field(top, "txtEmail")).Text = "reader@example.com";
            Click(top, "mnuActivate");
            Report("activate.status", ((Control)Field(top, "lblActivationStatus")).Text);
            Report("activate.button", ((MenuItem)Field(top, "mnuEvaluateExit")).Text);
            Click(top, "mnuEvaluateExit");
        }
        else if (type == "StartupConfigDialog")
        {
            foreach (Control step in top.Controls)
                if (step.Visible && step.GetType().Name != mLastStep)
                {
                    mLastStep = step.GetType().Name;
                    Report("wizard.step", mLastStep);
                }
            Click(top, "mnuNext");
        }
        else if (type == "NewspaperForm" && ((NewspaperControl)Field(top, "newspaperControl")).Book != null)
        {
            mTimer.Stop();
            UseMainWindow(top);
        }
    }

    // The name of the book shown.
    // A second timer: a timer does not tick again while its own handler runs, and message boxes
    // open inside the first one's clicks.
    static void CloseMessageBox(object sender, EventArgs e)
    {
        foreach (Form box in Application.OpenForms)
            if (box.GetType().Namespace == "System.Windows.Forms")
            {
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Report("messagebox", box.Text + ": " + (text == null ? "" : text.GetValue(box)));
                box.Close();
                return;
            }
    }

    static string BookOf(NewspaperControl control)
    {
        return control.Book.GetType().Name;
    }

    static News Reread(int newsId)
    {
        return NewsSession.Database.GetRecord<News>(newsId);
    }

    static NewsChannel AddChannel(NewsSection section, string url)
    {
        NewsChannel channel = new WebContentPreParser().Parse(section.Id, url);
        channel.Selected = true;
        channel.Create(NewsSession.Database);
        for (int wait = 0; wait < 200 && channel.News.Count < 3; wait++)
            System.Threading.Thread.Sleep(100);
        return channel;
    }

    static int Unread(NewsChannel channel)
    {
        int unread = 0;
        foreach (News n in channel.News)
            if (!n.Browsed)
                unread++;
        return unread;
    }

    // Selects a channel's entry on the section's page, as the cursor keys do.
    static void Pick(NewspaperControl control, int channelId)
    {
        foreach (Fragment f in control.Book.Fragments)
            if (f is ChannelEntry && (int)Field(f, "mChannelId") == channelId)
                control.Book.SelectedFragment = f;
    }

    static void UseMainWindow(Form form)
    {
        NewspaperControl control = (NewspaperControl)Field(form, "newspaperControl");
        Report("book.start", BookOf(control));
        Report("sections", NewsSession.Database.Records<NewsSection>().Count);
        Report("channels", NewsSession.Database.Records<NewsChannel>().Count);

        // Two channels whose feeds the test serves, added to the first section; creating them
        // selected queues their first refresh.
        NewsSection section = NewsSession.Database.Records<NewsSection>()[0];
        NewsChannel a = AddChannel(section, mFeedUrl);
        NewsChannel b = AddChannel(section, mFeedUrl.Replace("feed.xml", "feed2.xml"));
        Globals.ResetSortedSections();
        Report("news", a.News.Count + b.News.Count);

        Click(form, "mniFrontPage");
        Report("goto.frontpage", BookOf(control) + ":" + ((FrontPageBook)control.Book).News.Title);
        int front = ((FrontPageBook)control.Book).News.Id;
        Click(form, "mniAddRemoveBookmark");
        Report("frontpage.bookmark.on", Reread(front).Bookmarked);
        Click(form, "mniAddRemoveBookmark");
        Report("frontpage.bookmark.off", Reread(front).Bookmarked);
        Click(form, "mniSectionGuide");
        Report("goto.guide", BookOf(control));
        Click(form, "mniAbout");
        Report("goto.about", BookOf(control));

        // Nothing refreshable on the about page: everything is refreshed, on the section guide.
        NewsSession.NewsSectionRefreshed += delegate(NewsSection s, float n, float i, float f) { if (s.Id == section.Id) mRefreshed++; };
        Click(form, "mniRefresh");
        Report("refresh.book", BookOf(control));
        for (int wait = 0; wait < 100 && mRefreshed == 0; wait++)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(100);
        }
        Report("refresh.progress", mRefreshed > 0);

        // The section's page, a channel picked in it: the menu, then key 0, mark it read.
        control.Book = new SectionBook(section.Id);
        BookOf(control);
        Pick(control, a.Id);
        Popup(form, "mnuOptions");
        Report("markasread.enabled", ((MenuItem)Field(form, "mniMarkAsRead")).Enabled);
        Report("markasread.before", Unread(a));
        Click(form, "mniMarkAsRead");
        Report("markasread.after", Unread(a));
        Pick(control, b.Id);
        Report("key.0.before", Unread(b));
        Key(form, Keys.D0);
        Report("key.0.after", Unread(b));

        // A news opened from its headline: its channel's book, that news selected.
        News news = a.News[0];
        control.Book = new ChannelBook(news);
        BookOf(control);
        foreach (Fragment f in control.Book.Fragments)
            if (f is NewsFragment && ((NewsFragment)f).News.Id == news.Id)
                f.Select();
        Popup(form, "mnuGoto");
        Report("headlines.enabled", ((MenuItem)Field(form, "mniHeadlines")).Enabled);
        Click(form, "mniAddRemoveBookmark");
        Report("bookmark.on", Reread(news.Id).Bookmarked);
        Popup(form, "mnuOptions");
        Report("bookmark.menu", ((MenuItem)Field(form, "mniAddRemoveBookmark")).Text);
        Click(form, "mniAddRemoveBookmark");
        Report("bookmark.off", Reread(news.Id).Bookmarked);
        Click(form, "mniReadOnline");
        Report("readonline.link", news.Link);
        Click(form, "mniHeadlines");
        Report("goto.headlines", BookOf(control));

        Click(form, "mniFullScreen");
        Report("fullscreen.on", Options.FullScreen + ":" + (form.Menu == null));
        Click(form, "mniFullScreen");
        Report("fullscreen.off", Options.FullScreen + ":" + (form.Menu != null));
        bool browsed = Options.ShowBrowsedNews;
        Click(form, "mniShowBrowsedNews");
        Report("browsednews.toggled", Options.ShowBrowsedNews != browsed);
        Click(form, "mniShowBrowsedNews");

        Key(form, Keys.D1);
        Report("key.1", BookOf(control));
        Key(form, Keys.D2);
        Report("key.2", BookOf(control));
        control.Book = new ChannelBook(news);
        BookOf(control);
        Key(form, Keys.D3);
        Report("key.3", BookOf(control));
        Key(form, Keys.F9);
        Report("key.F9", Options.FullScreen + ":" + (form.Menu == null));
        Key(form, Keys.F1);
        Report("key.F1", form.Menu != null);
        Key(form, Keys.F9);
        Key(form, Keys.F8);
        Report("key.F8", Options.ShowBrowsedNews != browsed);
        Key(form, Keys.F8);

        Click(form, "mniExit");
        Report("exit.disposed", form.IsDisposed);
    }
}
