/*
 * Tests for the sections, channels, OPML and options dialogs, each run inside an EngineSession
 * and, where feeds are needed, a FeedServer that serves the text the test puts under a path.
 * Before a dialog is opened, each test queues its answers on a Ui object with On, When and Answer,
 * in the order the dialogs and message boxes are expected to appear. Afterwards it checks the
 * message texts Ui collected and the records in NewsSession.Database. Feed, Opml and Found build
 * the served XML, and Choose and SelectChannel pick items as a user would.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RALVOVIA.Books;
using RALVOVIA.CoreLib;
using RALVOVIA.Tests.Engine;
using RALVOVIA.Times;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;
using RALVOVIA.Windows.Forms;
using Xunit;

namespace RALVOVIA.Tests.TimesDialogs
{
    /// <summary>Settings > Sections... and Settings > All settings..., driven through the dialogs' own handlers.</summary>
    [Collection("NewsSession")]
    public class ConfigureNewspaperTests
    {
        internal static string Feed(string title)
        {
            return "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>" + title + "</title><link>http://127.0.0.1/</link><description>d</description>"
                + "<item><title>Story of " + title + "</title><link>http://127.0.0.1/story</link><guid>" + title + "</guid>"
                + "<enclosure url=\"" + "{0}clip.mp3\" length=\"3000\" type=\"audio/mpeg\"/></item></channel></rss>";
        }

        /// <summary>
        /// SingleOrDefault gives null when no section has the title, which the tests use to prove a
        /// deletion, and throws if two sections share it.
        /// </summary>
        static NewsSection Section(string title)
        {
            return NewsSession.NewsSections.SingleOrDefault(s => s.Title == title);
        }

        /// <summary>Selects that item alone (the dialogs select their first item themselves).</summary>
        internal static void Choose(ListView list, string text)
        {
            // Assigning the comparison to every item also clears any earlier selection, so only
            // matching items end up selected; if none matches, nothing is.
            foreach (ListViewItem i in list.Items)
                i.Selected = i.Text == text;
        }

        /// <summary>Selects the section's one channel, as a tap on its title does.</summary>
        static void SelectChannel(EditSectionDialog e)
        {
            // Single throws unless the book holds exactly one channel selector, so this also
            // checks that the section has one channel list; its first fragment is the channel
            // title.
            Ui.Get<BookControl>(e, "bookControl1").Book.Fragments.OfType<ChannelSelectorFragment>().Single().Fragments[0].Select();
        }

        [Fact]
        public void SectionIsCreatedRenamedAndDeleted()
        {
            using (new EngineSession())
            using (var ui = new Ui())
            {
                NewsSection created = null;
                string renamed = null;
                bool listedAfterDelete = true;
                // The configuration dialog's handler runs first, and each of its clicks opens
                // dialogs and boxes that the handlers queued after it answer in turn.
                ui.On<ConfigNewspaperDialog>(d =>
                {
                    ListView list = Ui.Get<ListView>(d, "lsvSections");
                    // New opens the first EditSectionDialog, whose handler names the section
                    // "Local news".
                    Ui.Click(d, "mnuNewSection_Click");
                    created = Section("Local news");
                    Choose(list, "Local news");
                    // Edit opens the second edit dialog with a blank title, then the refusal box
                    // answered OK, then the third dialog, which saves "Town".
                    Ui.Click(d, "mniEditSection_Click");
                    // Read back by id from the database, so the test sees the stored title rather
                    // than the object it already holds.
                    renamed = NewsSession.Database.GetRecord<NewsSection>(created.Id).Title;
                    Choose(list, "Town");
                    // Deleting asks for confirmation, answered by the final
                    // Answer(DialogResult.Yes).
                    Ui.Click(d, "mniDeleteSection_Click");
                    listedAfterDelete = list.Items.Cast<ListViewItem>().Any(i => i.Text == "Town");
                    // Setting DialogResult on a modal form closes it and ends the ShowDialog call
                    // below.
                    d.DialogResult = DialogResult.OK;
                })
                  .On<EditSectionDialog>(e => { Ui.Get<A6TextBox>(e, "edtTitle").Text = "Local news"; e.DialogResult = DialogResult.OK; })
                  .On<EditSectionDialog>(e => { Ui.Get<A6TextBox>(e, "edtTitle").Text = "  "; e.DialogResult = DialogResult.OK; })
                  .Answer(DialogResult.OK)
                  .On<EditSectionDialog>(e => { Ui.Get<A6TextBox>(e, "edtTitle").Text = "Town"; e.DialogResult = DialogResult.OK; })
                  .Answer(DialogResult.Yes);
                // Blocks until the handler above sets DialogResult; every queued answer is
                // consumed during this call.
                new ConfigNewspaperDialog().ShowDialog((Form)null);

                Assert.NotNull(created);
                // A blank title keeps the dialog open with the code's message; the second try saves.
                Assert.Equal(new[] { Ui.Text("TitleMustBeSpecified"), string.Format(Ui.Text("WantToDelSection"), "Town") }, ui.Messages);
                Assert.Equal("Town", renamed);
                Assert.Null(Section("Town"));
                Assert.False(listedAfterDelete);
            }
        }

        [Fact]
        public void ChannelIsAddedByUrlEditedAndMovedAndAnUnreachableUrlIsRefused()
        {
            using (new EngineSession())
            using (var server = new FeedServer())
            using (var ui = new Ui())
            {
                // Fills Feed's {0} slot, so the enclosure points back at this server.
                server.Put("feed.rss", string.Format(Feed("Local feed"), server.BaseUrl));
                // A second section, stored in the database, gives the move step a target.
                var other = new NewsSection("Elsewhere");
                other.Create(NewsSession.Database);

                // The edit dialog clicks New from URL twice and Edit once. As queued, the refused
                // channel dialog is then cancelled, the second New adds feed.rss, and Edit renames
                // it.
                ui.On<EditSectionDialog>(e =>
                {
                    Ui.Get<A6TextBox>(e, "edtTitle").Text = "Mine";
                    // A section with no channel yet can be deleted from its menu.
                    Ui.Click(e, "mnuMenu_Popup");
                    Assert.True(Ui.Get<MenuItem>(e, "mniDeleteSection").Enabled);
                    Ui.Click(e, "mniNewSourceFromUrl_Click");
                    Ui.Click(e, "mniNewSourceFromUrl_Click");
                    // Works only if exactly one channel was kept, because SelectChannel uses
                    // Single on the book's selector.
                    SelectChannel(e);
                    Ui.Click(e, "mniEditSource_Click");
                    // The edit rebuilds the list, which drops the selection.
                    SelectChannel(e);
                    Ui.Click(e, "mniMoveSource_Click");
                    e.DialogResult = DialogResult.OK;
                })
                  .On<EditChannelDialog>(c =>
                  {
                      // The close that Validate starts, with an interval that is no number: the address passes,
                      // the interval is refused, the dialog stays.
                      Ui.Get<A6TextBox>(c, "edtUrl").Text = server.BaseUrl + "feed.rss";
                      Ui.Get<A6TextBox>(c, "edtRefresh").Text = "soon";
                      var closing = new CancelEventArgs();
                      // Calls the form's protected OnClosing with a fresh CancelEventArgs; the
                      // dialog's check marks Cancel when it refuses the interval.
                      typeof(Form).GetMethod("OnClosing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { closing });
                      Assert.True(closing.Cancel);
                      // The address changed after that check is read again: one that answers nothing is refused.
                      Ui.Get<A6TextBox>(c, "edtUrl").Text = server.BaseUrl + "missing.rss";
                      Ui.Get<A6TextBox>(c, "edtRefresh").Text = "30";
                      // The address is checked again here, so the unreachable missing.rss brings
                      // up the SourceNoAccess box.
                      Ui.Click(c, "mnuValidateOK_Click");
                  })
                  .Answer(DialogResult.OK)
                  .Answer(DialogResult.OK)
                  .On<EditChannelDialog>(c => Ui.Click(c, "mnuCancel_Click"))
                  .On<EditChannelDialog>(c => { Ui.Get<A6TextBox>(c, "edtUrl").Text = server.BaseUrl + "feed.rss"; Ui.Click(c, "mnuValidateOK_Click"); })
                  .On<EditChannelDialog>(c =>
                  {
                      Ui.Get<A6TextBox>(c, "edtTitle").Text = "Renamed feed";
                      Ui.Click(c, "mnuValidateOK_Click");
                  })
                  .On<MoveNewsSourceDialog>(m =>
                  {
                      ComboBox sections = Ui.Get<ComboBox>(m, "cboSections");
                      sections.SelectedItem = sections.Items.Cast<NewsSection>().Single(s => s.Title == "Elsewhere");
                      // Selects the target section by its title, among the NewsSection objects in
                      // the combo box.
                      Ui.Click(m, "mnuOK_Click");
                  });
                var section = new NewsSection(Ui.Text("Untitled"));
                new EditSectionDialog().Edit(null, section);

                // Every queued handler and answer must have been used, so each expected dialog did
                // open.
                Assert.Equal(0, ui.Pending);
                // An interval that is no number and the URL that answers nothing were refused with the code's messages.
                Assert.Equal(new[] { Ui.Text("RefreshIntervalInvalid"), Ui.Text("SourceNoAccess") }, ui.Messages);
                // Single fails if feed.rss was stored twice or not at all, which shows that the
                // cancelled dialog added nothing.
                NewsChannel channel = NewsSession.Database.Records<NewsChannel>().Single(c => c.Url == server.BaseUrl + "feed.rss");
                Assert.Equal("Renamed feed", channel.Title);
                // The move put the channel in the "Elsewhere" section created above.
                Assert.Equal(other.Id, channel.NewsSectionId);
                Assert.Equal("Mine", NewsSession.Database.GetRecord<NewsSection>(section.Id).Title);
            }
        }

        [Fact]
        public void ChannelsFoundOnlineAreAdded()
        {
            using (new EngineSession())
            using (var proxy = new FeedServer(anyHost: true))
            using (var ui = new Ui())
            {
                // Syndic8's answers, for any host: FindFeeds reads the ids, GetFeedInfo the structs.
                proxy.Put("xmlrpc.php", "<?xml version=\"1.0\"?><methodResponse><params><param><value><array><data>"
                    + Found(1, "Town feed", proxy.BaseUrl + "town.rss") + Found(2, "Country feed", proxy.BaseUrl + "country.rss")
                    + "</data></array></value></param></params></methodResponse>");
                // The proxy settings send the program's HTTP requests to the local server. That
                // server was made with anyHost, so it also answers the request meant for the
                // Syndic8 host.
                ApplicationOptions.UseProxy = true;
                ApplicationOptions.ProxyUrl = "127.0.0.1";
                ApplicationOptions.ProxyPort = proxy.Port;
                var section = new NewsSection("Found");
                section.Create(NewsSession.Database);

                string[] names = null;
                ui.On<AddChannelsOnlineDialog>(a => { Ui.Get<A6TextBox>(a, "edtKeywords").Text = "feed"; Ui.Click(a, "mnuSearch_Click"); })
                  .On<AddChannelsOnlineDialog2>(b =>
                  {
                      // One search fragment per struct in the reply, in reply order.
                      var results = ((ChannelSearchBook)Ui.Get<BookControl>(b, "bookControl1").Book).ChannelSearchFragments;
                      names = results.Select(r => r.ChannelSearchResult.Name).ToArray();
                      // results[1] is "Country feed"; clicking its first fragment picks that
                      // channel, so only it is added on OK.
                      results[1].Fragments[0].DoClickAction();
                      Ui.Click(b, "mnuOK_Click");
                  }, b => Ui.Built(b, "bookControl1"));
                new AddChannelsOnlineDialog().ShowDialog(null, section);
                Assert.Equal(new[] { "Town feed", "Country feed" }, names);

                // Single shows that exactly one channel was added, the one picked.
                NewsChannel added = section.NewsChannels(false).Single();
                Assert.Equal("Country feed", added.Title);
                Assert.Equal(proxy.BaseUrl + "country.rss", added.Url);
                // The recorded request path proves that the search went through the proxy to the
                // Syndic8 XML-RPC address.
                Assert.Contains("www.syndic8.com/xmlrpc.php", proxy.Requests);
            }
        }

        /// <summary>
        /// Builds one XML-RPC struct with the feedid, sitename, dataurl and description members;
        /// these are the values read back as search results.
        /// </summary>
        static string Found(int id, string name, string url)
        {
            return "<value><struct><member><name>feedid</name><value><int>" + id + "</int></value></member>"
                + "<member><name>sitename</name><value><string>" + name + "</string></value></member>"
                + "<member><name>dataurl</name><value><string>" + url + "</string></value></member>"
                + "<member><name>description</name><value><string>about " + name + "</string></value></member></struct></value>";
        }

        [Fact]
        public void OpmlIsImportedFromAFileAndAUrlAndExported()
        {
            // The import file is put in the Personal folder, where the import dialog's listView1
            // is expected to list it by file name. The Guid keeps the name unique across runs.
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string file = Path.Combine(personal, "times-test-" + Guid.NewGuid().ToString("N") + ".opml");
            // The export target goes to the temp folder, also under a unique name.
            string exported = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".opml");
            using (new EngineSession())
            using (var server = new FeedServer())
            using (var ui = new Ui())
            using (var d = new ConfigNewspaperDialog())
            {
                server.Put("a.rss", string.Format(Feed("From file"), server.BaseUrl));
                server.Put("b.rss", string.Format(Feed("From url"), server.BaseUrl));
                server.Put("list.opml", Opml("Web", "From url", server.BaseUrl + "b.rss"));
                File.WriteAllText(file, Opml("Disk", "From file", server.BaseUrl + "a.rss"));
                // The finally block removes both files even when an assertion fails; File.Delete
                // does not throw for a file that does not exist.
                try
                {
                    ui.On<OpmlImportDialog>(o =>
                    {
                        ListView files = Ui.Get<ListView>(o, "listView1");
                        Choose(files, Path.GetFileName(file));
                        Ui.Click(o, "mnuImport_Click");
                    }).Answer(DialogResult.OK);
                    Ui.Click(d, "mniImportOpmlFile_Click");

                    ui.On<OpmlUrlImportDialog>(o => { Ui.Get<A6TextBox>(o, "txtOpmlUrl").Text = server.BaseUrl + "list.opml"; Ui.Click(o, "mniOK_Click"); })
                      .Answer(DialogResult.OK);
                    Ui.Click(d, "mniImportOpmlUrl_Click");

                    // Each import reports one channel, through the same ImportSuccessMsg text.
                    Assert.Equal(new[] { string.Format(Ui.Text("ImportSuccessMsg"), 1), string.Format(Ui.Text("ImportSuccessMsg"), 1) }, ui.Messages);
                    Assert.Equal(server.BaseUrl + "a.rss", Section("Disk").NewsChannels(false).Single().Url);
                    Assert.Equal(server.BaseUrl + "b.rss", Section("Web").NewsChannels(false).Single().Url);
                    // The section list is refreshed after an import, so the new "Web" section
                    // shows up without reopening the dialog.
                    Assert.Contains(Ui.Get<ListView>(d, "lsvSections").Items.Cast<ListViewItem>(), i => i.Text == "Web");

                    SaveFileDialog save = Ui.Get<SaveFileDialog>(d, "OMPLExportDlg");
                    // The predicate matches the framework's own save dialog form but not its
                    // message boxes, which the later Answer handles.
                    ui.When(f => f.GetType().Namespace == "System.Windows.Forms" && f.GetType().Name != "MessageBoxForm", f =>
                    {
                        Ui.Get<ComboBox>(save, "fileNameComboBox").Text = exported;
                        // Types the path into the save dialog's name box and invokes its protected
                        // Save handler, as pressing Save would.
                        typeof(FileDialog).GetMethod("OnClickOpenSaveButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .Invoke(save, new object[] { null, EventArgs.Empty });
                    }).Answer(DialogResult.OK);
                    Ui.Click(d, "mniExportOPML_Click");
                    Assert.Equal(Ui.Text("ExportMsgSuccess"), ui.Messages.Last());
                    string opml = File.ReadAllText(exported);
                    Assert.Contains(server.BaseUrl + "a.rss", opml);
                    Assert.Contains(server.BaseUrl + "b.rss", opml);
                }
                finally
                {
                    File.Delete(file);
                    File.Delete(exported);
                }
            }
        }

        /// <summary>
        /// One outline per section containing one selected RSS outline; the section text becomes
        /// the name of the imported section.
        /// </summary>
        static string Opml(string section, string title, string url)
        {
            return "<?xml version=\"1.0\"?><opml version=\"1.0\"><head><title>t</title></head><body><outline text=\"" + section
                + "\"><outline text=\"" + title + "\" type=\"rss\" selected=\"true\" xmlUrl=\"" + url + "\"/></outline></body></opml>";
        }

        static bool IsOptions(Form f) { return f.GetType().Name == "OptionsDialog"; }

        /// <summary>OptionsDialog is internal to the program.</summary>
        static Form Options_Dialog()
        {
            // Creates the internal OptionsDialog through reflection, passing a single null
            // constructor argument.
            return (Form)Activator.CreateInstance(typeof(ConfigNewspaperDialog).Assembly.GetType("RALVOVIA.Times.OptionsDialog"), new object[] { null });
        }

        [Fact]
        public void OptionsAreSavedAndReadBackAndAWrongProxyPortIsRefused()
        {
            using (new EngineSession())
            using (var ui = new Ui())
            {
                // Options are saved between dialogs, so the original values are kept here and
                // restored in finally for later tests.
                bool fullScreen = Options.FullScreen;
                FontSize size = Options.FontSize;
                try
                {
                    using (Form o = Options_Dialog())
                    {
                        Ui.Get<CheckBox>(o, "chkFullScreen").Checked = !fullScreen;
                        // Index 3 is read back as FontSize.Bigger below.
                        Ui.Get<ComboBox>(o, "cboFontSizes").SelectedIndex = 3;
                        Ui.Get<CheckBox>(o, "chkUseProxy").Checked = true;
                        Ui.Get<A6TextBox>(o, "txtProxyServer").Text = "127.0.0.1";
                        // "80x" is not a number, so the first OK is refused.
                        Ui.Get<A6TextBox>(o, "txtPort").Text = "80x";
                        // The wrong port keeps the dialog open with its message; the corrected one saves.
                        ui.When(IsOptions, x => Ui.Click(x, "mnuOK_Click")).Answer(DialogResult.OK)
                          .When(IsOptions, x => { Ui.Get<A6TextBox>(x, "txtPort").Text = "3128"; Ui.Click(x, "mnuOK_Click"); });
                        Assert.Equal(DialogResult.OK, o.ShowDialog());
                    }
                    Assert.Equal(new[] { Ui.Text("InvalidPortMsgText") }, ui.Messages);
                    using (Form o = Options_Dialog())
                    {
                        Assert.Equal(!fullScreen, Ui.Get<CheckBox>(o, "chkFullScreen").Checked);
                        Assert.Equal(3, Ui.Get<ComboBox>(o, "cboFontSizes").SelectedIndex);
                        Assert.Equal(FontSize.Bigger, Options.FontSize);
                        Assert.Equal("3128", Ui.Get<A6TextBox>(o, "txtPort").Text);
                        Assert.True(ApplicationOptions.UseProxy);
                    }

                    // ProxyOptionsDialog's panel refuses it the same way.
                    using (var p = new ProxyOptionsDialog(null))
                    {
                        ui.On<ProxyOptionsDialog>(x => { Ui.Get<A6TextBox>(Ui.Get<ProxyPanel>(x, "proxyPanel1"), "txtPort").Text = "port"; Ui.Click(x, "mnuOK_Click"); })
                          .Answer(DialogResult.OK)
                          .On<ProxyOptionsDialog>(x => Ui.Click(x, "mnuCancel_Click"));
                        // After the refused port the dialog is cancelled, so the ProxyPort of 3128
                        // saved earlier stays.
                        Assert.Equal(DialogResult.Cancel, p.ShowDialog());
                    }
                    Assert.Equal(Ui.Text("InvalidPortMsgText"), ui.Messages.Last());
                    Assert.Equal(3128, ApplicationOptions.ProxyPort);

                    // The first-start wizard's proxy step saves an emptied port as 80, as the options do.
                    using (var step = new ProxySetupStep())
                    {
                        // An emptied port field is stored as 80 by the wizard step's Save.
                        Ui.Get<A6TextBox>(step, "txtPort").Text = "";
                        step.Save();
                    }
                    Assert.Equal(80, ApplicationOptions.ProxyPort);
                }
                finally
                {
                    Options.FullScreen = fullScreen;
                    Options.FontSize = size;
                }
            }
        }
    }
}
