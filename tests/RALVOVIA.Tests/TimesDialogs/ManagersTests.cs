/*
 * Exercises the newspaper's manager dialogs, sending by e-mail, and the command-line export and
 * import end to end. Each dialog test starts an EngineSession and a local FeedServer, registers Ui
 * steps in the order the dialogs will open, then shows the top dialog modally. The steps run from
 * a timer inside that dialog's message loop, so assertions on captured values come after
 * ShowDialog returns. The media test puts a fake opener first on PATH, and the mail test points
 * the mail store variable at a temporary folder; both are restored in finally. The export test
 * runs the program's assembly under mono twice, once per home folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RALVOVIA.Books;
using RALVOVIA.Databases;
using RALVOVIA.Tests.Engine;
using RALVOVIA.Times;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;
using RALVOVIA.Windows.Forms;
using Xunit;

namespace RALVOVIA.Tests.TimesDialogs
{
    /// <summary>Goto > Managers (bookmarks, media), sending by e-mail and the x/i export and import.</summary>
    [Collection("NewsSession")]
    public class ManagersTests
    {
        /// <summary>
        /// The feed text is formatted with the server's base URL; Single requires the channel to
        /// hold exactly one news.
        /// </summary>
        static News AddNews(FeedServer server, string title)
        {
            NewsChannel channel = NewsReadingTests.AddChannel(server, "feed.rss", string.Format(ConfigureNewspaperTests.Feed(title), server.BaseUrl));
            return NewsSession.Database.Records<News>(News.IDX_CHANNEL_ID, channel.Id).Single();
        }

        static Book BookOf(Form dialog, string control)
        {
            // The book control is a non-public field of the dialog, read by name through Ui.Get.
            return Ui.Get<BookControl>(dialog, control).Book;
        }

        [Fact]
        public void BookmarksAreListedViewedNotedAndDeleted()
        {
            using (new EngineSession())
            using (var server = new FeedServer())
            using (var ui = new Ui())
            {
                News news = AddNews(server, "Marks");
                news.Bookmarked = 1;
                string[] listed = null;
                string viewed = null, shownTitle = null, savedNote = null;
                // Steps run in registration order: the manager once its book is built, the viewer
                // opened by Display, the details dialog opened by Details, then the message box
                // raised by Delete, answered Yes.
                ui.On<BookmarksManagerDialog>(b =>
                {
                    listed = BookOf(b, "bookControl1").Fragments.OfType<BookmarkFragment>().Select(f => f.Bookmark.Title).ToArray();
                    // Selecting the first fragment makes it the target of the menu handlers
                    // clicked next.
                    BookOf(b, "bookControl1").Fragments.OfType<BookmarkFragment>().First().Select();
                    Ui.Click(b, "mniDisplay_Click");
                    Ui.Click(b, "mniBookmarkDetails_Click");
                    // Read after the details dialog's Done returns, so the note typed there must
                    // already be saved.
                    savedNote = NewsSession.Database.Records<Bookmark>().Single().Note;
                    Ui.Click(b, "mniDelete_Click");
                    Ui.Click(b, "mnuDone_Click");
                }, b => Ui.Built(b, "bookControl1"))
                  .On<NewsViewerDialog>(v => { viewed = v.Text; Ui.Click(v, "mnuDone_Click"); }, v => Ui.Built(v, "bookControl1"))
                  .On<BookmarkDetailsDialog>(x =>
                  {
                      shownTitle = Ui.Get<TextBox>(x, "txtTitle").Text;
                      Ui.Get<TextBox>(x, "txtNote").Text = "read later";
                      Ui.Click(x, "mnuDone_Click");
                  })
                  .Answer(DialogResult.Yes);
                // Blocks until the last step clicks Done; the captured values are checked only
                // after that.
                new BookmarksManagerDialog().ShowDialog(null);

                Assert.Equal(new[] { "Story of Marks" }, listed);
                Assert.NotNull(viewed);
                Assert.Equal("Story of Marks", shownTitle);
                Assert.Equal("read later", savedNote);
                // Exactly one message box appeared, and it carried the delete confirmation text.
                Assert.Equal(new[] { Ui.Text("BookmarkDelete") }, ui.Messages);
                Assert.Empty(NewsSession.Database.Records<Bookmark>());
                Assert.Equal(0, NewsSession.Database.GetRecord<News>(news.Id).Bookmarked);
            }
        }

        [Fact]
        public void MediaIsDownloadedOpenedAbortedAndDeleted()
        {
            // Saved so the static option can be restored in finally.
            int maxSize = Options.MaxEnclosureSize;
            // The desktop's opener first on PATH, writing the path it is given to opened.txt.
            string opener = Path.Combine(Path.GetTempPath(), "opener-" + Guid.NewGuid().ToString("N")), path = Environment.GetEnvironmentVariable("PATH");
            string opened = Path.Combine(opener, "opened.txt");
            // Prepended with a colon as on a Unix PATH, so the fake opener is found before any
            // other.
            Environment.SetEnvironmentVariable("PATH", RALVOVIA.Tests.Times.TimesRun.Opener(opener) + ":" + path);
            using (new EngineSession())
            using (var server = new FeedServer())
            using (var ui = new Ui())
            {
                // The refresh options' "no limit" (int.MaxValue MB): the refresh fetches the media itself.
                Options.MaxEnclosureSize = int.MaxValue;
                // clip.mp3 is not among the items added below, so it comes from the base feed;
                // big.mp3 is served slowly so it can be aborted mid-download.
                server.Files["clip.mp3"] = new byte[3000];
                server.Files["big.mp3"] = new byte[1000000];
                server.Slow.Add("big.mp3");
                server.Files["pic.png"] = EngineJobsTests.Png();
                string items = "<item><title>Big</title><guid>Big</guid><enclosure url=\"{0}big.mp3\" length=\"1000000\" type=\"audio/mpeg\"/></item>"
                    + "<item><title>Pic</title><guid>Pic</guid><description>&lt;img src=\"{0}pic.png\"&gt;</description></item></channel>";
                // The extra items are spliced in by replacing the closing channel tag, which the
                // items string puts back at its end.
                NewsChannel channel = NewsReadingTests.AddChannel(server, "feed.rss", string.Format(ConfigureNewspaperTests.Feed("Media").Replace("</channel>", items), server.BaseUrl));
                string file = null;
                try
                {
                    ui.On<EnclosuresManagerDialog>(m =>
                    {
                        // Finds the single fragment whose enclosure URL ends with the name and
                        // selects it, so the next menu handler acts on it.
                        Func<string, EnclosureManagerFragment> select = name =>
                        {
                            EnclosureManagerFragment f = BookOf(m, "BookControl1").Fragments.OfType<EnclosureManagerFragment>().Single(x => x.Enclosure.Url.EndsWith(name));
                            f.Select();
                            return f;
                        };
                        FileSystemBaseEnclosure clip = select("clip.mp3").Enclosure;
                        // WaitFor gives up after 30 seconds without throwing; the asserts that
                        // follow then report the failure.
                        Ui.WaitFor(() => NewsSession.Database.GetRecord<FileEnclosure>(clip.Id).OnlineStatus == DownloadedState.Downloaded);
                        file = NewsSession.Database.GetRecord<FileEnclosure>(clip.Id).FileName;
                        Assert.StartsWith(Options.EnclosuresLocation, file);
                        Assert.Equal(3000, new FileInfo(file).Length);
                        Ui.Click(m, "mnuActivate_Click");
                        Ui.WaitFor(() => File.Exists(opened));
                        Assert.Equal(file.Replace('\\', '/'), File.ReadAllText(opened).Trim());

                        // The slow one is aborted while it downloads, then downloaded from the menu.
                        FileSystemBaseEnclosure big = select("big.mp3").Enclosure;
                        // The file is named by the enclosure id under the enclosures folder; once
                        // it exists, the slow download has started.
                        string bigFile = Options.EnclosuresLocation + big.Id + ".mp3";
                        Ui.WaitFor(() => File.Exists(bigFile));
                        Ui.Click(m, "mnuMenu_Popup");
                        // Download on an enclosure that is still downloading aborts it, which
                        // removes the partial file and resets its state.
                        Ui.Click(m, "mniDownload_Click");
                        Ui.WaitFor(() => !File.Exists(bigFile) && NewsSession.Database.GetRecord<FileEnclosure>(big.Id).OnlineStatus == DownloadedState.NotDownloaded);
                        Assert.False(File.Exists(bigFile));
                        select("big.mp3");
                        Ui.Click(m, "mnuMenu_Popup");
                        Ui.Click(m, "mniDownload_Click");
                        Ui.WaitFor(() => NewsSession.Database.GetRecord<FileEnclosure>(big.Id).OnlineStatus == DownloadedState.Downloaded);
                        Assert.Equal(1000000, new FileInfo(bigFile).Length);

                        // Protected from the menu, then unprotected from the list's menu after the menu was opened on the clip.
                        Ui.Click(m, "mnuMenu_Popup");
                        // Protect toggles; the second toggle comes from the list's context menu
                        // after the main menu was last opened on the clip, so it must act on the
                        // current selection.
                        Ui.Click(m, "mniProtectUnprotect_Click");
                        Assert.True(NewsSession.Database.GetRecord<FileEnclosure>(big.Id).Protected);
                        select("clip.mp3");
                        Ui.Click(m, "mnuMenu_Popup");
                        select("big.mp3");
                        Ui.Click(m, "listContextMenu_Popup");
                        Ui.Click(m, "mniProtectUnprotect_Click");
                        Assert.False(NewsSession.Database.GetRecord<FileEnclosure>(big.Id).Protected);

                        // The book rebuilt by the delete lists the clip no more.
                        select("clip.mp3");
                        Ui.Click(m, "mniDelete_Click");
                        // Deleting asks for confirmation (answered Yes) and rebuilds the book,
                        // leaving only big.mp3.
                        Assert.Equal(new[] { big.Id }, BookOf(m, "BookControl1").Fragments.OfType<EnclosureManagerFragment>().Select(f => f.Enclosure.Id));
                        Ui.Click(m, "mnuDone_Click");
                    }, m => Ui.Built(m, "BookControl1")).Answer(DialogResult.Yes);
                    new EnclosuresManagerDialog().ShowDialog(null);

                    // No registered step was left unused.
                    Assert.Equal(0, ui.Pending);
                    Assert.Equal(new[] { Ui.Text("WantToDelEnc") }, ui.Messages);
                    // The clip's file is gone from disk, and only one enclosure remains.
                    Assert.False(File.Exists(file));
                    Assert.Single(NewsSession.GetAllEnclosures());
                    // The image in a news' text is fetched as its first image.
                    News pic = NewsSession.Database.Records<News>(News.IDX_CHANNEL_ID, channel.Id).Single(n => n.Title == "Pic");
                    // The picture is fetched in the background, so its loading is waited on before
                    // the width check.
                    Ui.WaitFor(() => pic.FirstImage != null && pic.FirstImage.Image != null);
                    Assert.Equal(2, pic.FirstImage.Image.Width);
                }
                finally
                {
                    // Restores the option and PATH even when an assertion failed.
                    Options.MaxEnclosureSize = maxSize;
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
        }

        [Fact]
        public void NewsIsSentByEmailToAChosenContact()
        {
            // A unique temporary mail store holding one contact, made known to the program through
            // the environment variable.
            string store = Path.Combine(Path.GetTempPath(), "outlook-" + Guid.NewGuid().ToString("N"));
            string saved = Environment.GetEnvironmentVariable("POCKETOUTLOOK_STORE");
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", store);
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "Contacts.txt"), "Ann Reader <ann@example.com>\n");
            try
            {
                using (new EngineSession())
                using (var server = new FeedServer())
                using (var ui = new Ui())
                {
                    News news = AddNews(server, "Mail");
                    // The send dialog opens the contact chooser and then sends; the When step
                    // recognises the chooser by its ListBox rather than by a form type.
                    ui.On<SendViaEmailDialog>(m => { Ui.Click(m, "mniChooseContact_Click"); Ui.Click(m, "mniSend_Click"); })
                      .When(f => f.Controls.OfType<ListBox>().Any(), f =>
                      {
                          // Choosing the only contact and closing with OK returns control to the
                          // send handler.
                          f.Controls.OfType<ListBox>().Single().SelectedIndex = 0;
                          f.DialogResult = DialogResult.OK;
                      });
                    new SendViaEmailDialog().ShowDialog(null, news);

                    // The message is written as a single .eml file in the store's Outbox, with
                    // CRLF header lines.
                    string eml = File.ReadAllText(Directory.GetFiles(Path.Combine(store, "Outbox"), "*.eml").Single());
                    Assert.Contains("To: ann@example.com\r\n", eml);
                    Assert.Contains("Subject: Story of Mail\r\n", eml);
                    Assert.Contains(news.Link, eml);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("POCKETOUTLOOK_STORE", saved);
                // The store is deleted after the variable is restored.
                Directory.Delete(store, true);
            }
        }

        /// <summary>RALVOVIA.Times.exe x in one home, then i in a fresh one: both end by themselves.</summary>
        [Fact]
        public void ExportThenImportIntoAFreshFolderRestoresSectionsChannelsAndSettings()
        {
            // One temporary root holds the fresh import home and is TMPDIR for both runs, the only
            // folder the two runs share.
            string temp = Path.Combine(Path.GetTempPath(), "xi-" + Guid.NewGuid().ToString("N"));
            string fresh = Path.Combine(temp, "fresh");
            Directory.CreateDirectory(fresh);
            try
            {
                string url;
                using (var session = new EngineSession())
                using (var server = new FeedServer())
                {
                    AddNews(server, "Kept");
                    url = server.BaseUrl + "feed.rss";
                    // The in-process database is closed before the export runs in another process
                    // on the same home.
                    NewsSession.Dispose();
                    // The exporting device's settings, in its registry (Mono keeps it under its home).
                    string key = Path.Combine(session.Root, ".mono/registry/CurrentUser/software/ixtemex/times");
                    Directory.CreateDirectory(key);
                    File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"ShowNewsAuthors\" type=\"string\">False</value>"
                        + "<value name=\"MaxEnclosureSize\" type=\"int\">4</value></values>");

                    // x exports from the session's home; an exit code of 0 means it ended by
                    // itself successfully.
                    Assert.Equal(0, Run("x", session.Root, temp));
                }
                // i imports into the empty fresh home.
                Assert.Equal(0, Run("i", fresh, temp));

                // Opens the imported database from the fresh home's program folder to check its
                // contents.
                NewsSession.Initialize(Path.Combine(fresh, "Ixtemex/RALVOVIA.Times/"));
                try
                {
                    NewsSection mine = NewsSession.NewsSections.Single(s => s.Title == "Mine");
                    // The section named Mine must have come back with the one channel's URL.
                    Assert.Equal(url, mine.NewsChannels(false).Single().Url);
                }
                finally
                {
                    NewsSession.Dispose();
                }
                string settings = File.ReadAllText(Path.Combine(fresh, ".mono/registry/CurrentUser/software/ixtemex/times/values.xml"));
                // The imported registry file puts each value's type on its own line, hence the
                // newline inside the expected text.
                Assert.Contains("name=\"ShowNewsAuthors\"\ntype=\"string\">False<", settings);
                Assert.Contains("name=\"MaxEnclosureSize\"\ntype=\"int\">4<", settings);
            }
            finally
            {
                Directory.Delete(temp, true);
            }
        }

        static int Run(string argument, string home, string temp)
        {
            // Runs the Times assembly under mono with the given command, without the shell, so the
            // environment set below is passed as given.
            var start = new ProcessStartInfo("mono", "\"" + typeof(DatabaseExportImport).Assembly.Location + "\" " + argument) { UseShellExecute = false };
            // HOME selects the database and registry used; MONO_IOMAP set to all lets Mono map
            // Windows-style paths.
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["TMPDIR"] = temp;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(start))
            {
                // A run still going after 60 seconds is killed and reported as -1, so a stuck run
                // fails the test instead of hanging it.
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    return -1;
                }
                return p.ExitCode;
            }
        }
    }
}
