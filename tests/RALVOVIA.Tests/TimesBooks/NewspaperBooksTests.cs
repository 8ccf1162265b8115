/*
 * Drives the newspaper view's books through a real NewspaperControl on a shown form. Paper wraps
 * the setup, showing a book, simulated key presses and fragment searches, and it pumps the message
 * loop after each so that layout and paint finish before assertions run. NewspaperBooksTests
 * builds two sections with three feed channels served by a local FeedServer. It then checks the
 * front page, the guide, the section and channel books, page walking, mark-as-read, bookmarking
 * and the hiding of browsed news. Options that tests change are static and are put back in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RALVOVIA.Books;
using RALVOVIA.Tests.Engine;
using RALVOVIA.Times.Books;
using RALVOVIA.Times.Engine;
using Xunit;

namespace RALVOVIA.Tests.TimesBooks
{
    /// <summary>
    /// A window with the NewspaperControl, made on the test's thread, which pumps the messages the
    /// books' layout threads send it.
    /// </summary>
    internal static class Paper
    {
        /// <summary>
        /// Runs the action with a NewspaperControl shown, then closes it. The control is one per
        /// program run (a second one throws), so its Singleton is cleared for the next test.
        /// </summary>
        public static void Do(Action<NewspaperControl> action)
        {
            // The form is disposed when the using ends, which is after the finally below has
            // already cleared the control's singleton.
            using (var form = new Form { ClientSize = new System.Drawing.Size(240, 268) })
            {
                try
                {
                    var control = new NewspaperControl { Dock = DockStyle.Fill };
                    form.Controls.Add(control);
                    form.Show();
                    // Lets the form's show messages run before the action starts using the
                    // control.
                    Application.DoEvents();
                    action(control);
                    // When the action left a book shown, its pending layout and paint messages are
                    // pumped once more before the form is torn down.
                    if (control.Book != null) Built(control);
                }
                finally
                {
                    // This runs in the finally, so a failed assertion inside the action still
                    // clears the singleton; otherwise every later test would throw on creating its
                    // control.
                    typeof(NewspaperControl).GetField("mSingleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
        }

        /// <summary>The shown book, laid out when it was set; pumps its paint messages.</summary>
        public static Book Built(NewspaperControl control)
        {
            // Book is read only after pumping, so a change caused by a pumped message is what the
            // caller sees.
            Application.DoEvents();
            return control.Book;
        }

        public static Book Show(NewspaperControl control, Book book)
        {
            // Setting Book starts its layout; Built then pumps the messages that layout sends.
            control.Book = book;
            return Built(control);
        }

        /// <summary>A key press on the control, as the device's pad sends it.</summary>
        public static Book Key(NewspaperControl control, Keys key)
        {
            // OnKeyDown is protected on Control, so it is invoked by reflection; the call reaches
            // the control's own key handling.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new KeyEventArgs(key) });
            return Built(control);
        }

        public static List<T> All<T>(MultiFragment container) where T : Fragment
        {
            var found = new List<T>();
            // Matching uses is, so fragments of types derived from T are collected too, in scan
            // order; tests that compare sequences rely on that order.
            container.ScanSubfragments(f => { if (f is T) found.Add((T)f); return true; });
            return found;
        }
    }

    /// <summary>
    /// Tests in the NewsSession collection run one at a time, since all of them use the static
    /// NewsSession database and Options.
    /// </summary>
    [Collection("NewsSession")]
    public class NewspaperBooksTests : IDisposable
    {
        /// <summary>
        /// Channel feed template: {0} is the channel title and {1} is the concatenated items.
        /// </summary>
        private const string Rss = @"<?xml version=""1.0""?><rss version=""2.0""><channel><title>{0}</title><link>http://127.0.0.1/</link><description>d</description>{1}</channel></rss>";
        /// <summary>
        /// Item template: {0} is the title, also used as the guid and as the link suffix, and {1:R}
        /// writes the publish time in RFC 1123 form.
        /// </summary>
        private const string Item = @"<item><title>{0}</title><link>http://127.0.0.1/{0}</link><description>about {0}</description><guid>{0}</guid><pubDate>{1:R}</pubDate><author>Ann</author></item>";

        /// <summary>
        /// Field initialisers run before the constructor body, so the engine session and feed
        /// server exist by the time channels are added.
        /// </summary>
        private readonly EngineSession mSession = new EngineSession();
        private readonly FeedServer mServer = new FeedServer();
        private readonly NewsSection mAlpha, mBeta;
        private readonly NewsChannel mAlpha1, mAlpha2, mBeta1;

        /// <summary>
        /// Two sections, added Beta first: Alpha with channels a1 (news A1 newest, A2) and a2 (news
        /// A3), Beta with channel b1 (news B1), each added by URL as the channel dialog does.
        /// </summary>
        public NewspaperBooksTests()
        {
            mBeta = new NewsSection("Beta");
            mBeta.Create(NewsSession.Database);
            mAlpha = new NewsSection("Alpha");
            mAlpha.Create(NewsSession.Database);
            mAlpha1 = Channel(mAlpha, "a1", "A1", "A2");
            mAlpha2 = Channel(mAlpha, "a2", "A3");
            mBeta1 = Channel(mBeta, "b1", "B1");
            // Rebuilds the sorted section list now that both sections exist; the guide test
            // expects Alpha before Beta although Beta was created first.
            Globals.ResetSortedSections();
        }

        private NewsChannel Channel(NewsSection section, string name, params string[] titles)
        {
            DateTime date = new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc);
            // Each title is published one hour earlier than the one before it, so the first title
            // is the newest: for a1, A1 is at the base time and A2 one hour earlier.
            string items = string.Concat(titles.Select((t, i) => string.Format(Item, t, date.AddHours(-i))));
            // AddChannel serves the feed from the test server as name.rss and adds it to the
            // section.
            return NewsReadingTests.AddChannel(mServer, name + ".rss", string.Format(Rss, name, items), section);
        }

        public void Dispose()
        {
            // Options are static, so the values tests change are put back before the next test;
            // sections are re-sorted for the same reason.
            Options.ShowBrowsedNews = true;
            Options.MergeSectionHeadlines = false;
            Options.ShowNewsAuthors = true;
            Globals.ResetSortedSections();
            mServer.Dispose();
            mSession.Dispose();
        }

        private static News NewsTitled(string title)
        {
            // First throws when no news has the title, which fails the test on a missing item.
            return NewsSession.Database.Records<News>().First(n => n.Title == title);
        }

        private static string[] Titles(IEnumerable<News> news)
        {
            return news.Select(n => n.Title).ToArray();
        }

        [Fact]
        public void FrontPageShowsTheNewestUnreadNewsAndStepsBack()
        {
            Paper.Do(c =>
            {
                // The front page opens on the newest unread news, and showing it marks that news
                // browsed in the database.
                c.GotoFrontPage();
                var front = (FrontPageBook)Paper.Built(c);
                News first = front.News;
                Assert.Equal("A1", first.Title);
                Assert.True(NewsSession.Database.GetRecord<News>(first.Id).Browsed);

                // Stepping down must change the news shown, and stepping up must return to the
                // same record by id.
                front.GotoDown();
                Paper.Built(c);
                Assert.NotEqual(first.Id, front.News.Id);
                Assert.False(front.News.Title == "A1");

                front.GotoUp();
                Paper.Built(c);
                Assert.Equal(first.Id, front.News.Id);
            });
        }

        [Fact]
        public void GuideSectionAndChannelBooksListTheirContents()
        {
            Paper.Do(c =>
            {
                c.GotoSectionGuide(true);
                var guide = Paper.Built(c);
                Assert.Equal(new[] { mAlpha.Id, mBeta.Id }, Paper.All<SectionEntry>(guide).Select(e => e.SectionId));

                var section = Paper.Show(c, new SectionBook(mAlpha.Id));
                Assert.Equal(new[] { mAlpha1.Id, mAlpha2.Id }, Paper.All<ChannelEntry>(section).Select(e => e.ChannelId));
                Assert.Empty(Paper.All<NewsHeadline>(section));

                // With merged headlines the section lists each channel's headlines instead of
                // entries, channels in order a1, a2 and newest first within each.
                Options.MergeSectionHeadlines = true;
                section = Paper.Show(c, new SectionBook(mAlpha.Id));
                Assert.Equal(new[] { mAlpha1.Id, mAlpha2.Id }, Paper.All<ChannelHeadlines>(section).Select(h => h.ChannelId));
                Assert.Equal(new[] { "A1", "A2", "A3" }, Titles(Paper.All<NewsHeadline>(section).Select(h => h.News)));

                Options.ShowNewsAuthors = true;
                var channel = Paper.Show(c, new ChannelBook(mAlpha1.Id));
                Assert.Equal(new[] { "A1", "A2" }, Titles(Paper.All<NewsFragment>(channel).Select(f => f.News)));
                // The date line names the author only while the option is on.
                Func<Book, bool> authored = b => Paper.All<NewsDateAuthorFragment>(b).Any(d => Paper.All<Word>(d).Any(w => w.ToString().Contains("Ann")));
                Assert.True(authored(channel));
                Options.ShowNewsAuthors = false;
                Assert.False(authored(Paper.Show(c, new ChannelBook(mAlpha1.Id))));
            });
        }

        [Fact]
        public void NextAndPreviousPageWalkThePaper()
        {
            Paper.Do(c =>
            {
                var walked = new List<string>();
                c.GotoFrontPage();
                Book book = Paper.Built(c);
                // Walks forward by pressing Right until the shown book changes, recording each
                // book until the About book ends the paper.
                while (true)
                {
                    walked.Add(Describe(book));
                    if (book is AboutBook) break;
                    // At most 20 books and 10 presses per book are allowed, so a page that never
                    // advances fails instead of looping forever.
                    Assert.True(walked.Count < 20);
                    for (int presses = 0; c.Book == book; presses++)
                    {
                        Assert.True(presses < 10);
                        Paper.Key(c, Keys.Right);
                    }
                    book = c.Book;
                }
                // Expected order: front page, guide, then each section followed by its channels in
                // sorted order, and About last.
                Assert.Equal(new[] { "front", "guide", "section Alpha", "channel a1", "channel a2", "section Beta", "channel b1", "about" }, walked);

                // Left from each book's first page shows the previous book at its last page.
                var back = new List<string> { Describe(book) };
                while (!(book is FrontPageBook))
                {
                    Assert.True(back.Count < 20);
                    for (int presses = 0; c.Book == book; presses++)
                    {
                        Assert.True(presses < 10);
                        Paper.Key(c, Keys.Left);
                    }
                    book = c.Book;
                    // Arriving by Left puts the book on its last page, PageQuantity - 1, since
                    // pages count from zero.
                    Assert.Equal(book.PageQuantity - 1, book.PageNumber);
                    back.Add(Describe(book));
                }
                // The backward walk must visit exactly the forward list in reverse.
                walked.Reverse();
                Assert.Equal(walked, back);
            });
        }

        private string Describe(Book book)
        {
            // Sections and channels are named by their database titles; any other unknown book
            // falls back to its type name.
            if (book is SectionBook) return "section " + NewsSession.Database.GetRecord<NewsSection>(((SectionBook)book).SectionId).Title;
            if (book is ChannelBook) return "channel " + NewsSession.Database.GetRecord<NewsChannel>(((ChannelBook)book).ChannelId).Title;
            if (book is SectionGuideBook) return "guide";
            if (book is FrontPageBook) return "front";
            return book is AboutBook ? "about" : book.GetType().Name;
        }

        [Fact]
        public void MarkAsReadOnASectionAChannelAndANews()
        {
            Paper.Do(c =>
            {
                var channel = Paper.Show(c, new ChannelBook(mBeta1.Id));
                // The fragment is used through IMarkAsRead; b1 has one news, so Single holds.
                IMarkAsRead news = Paper.All<NewsFragment>(channel).Single();
                news.MarkAsRead();
                Assert.True(NewsTitled("B1").Browsed);

                var section = Paper.Show(c, new SectionBook(mAlpha.Id));
                // Marking the a2 entry marks only that channel's news: A3 becomes browsed while A1
                // in a1 stays unread.
                IMarkAsRead a2 = Paper.All<ChannelEntry>(section).Single(e => e.ChannelId == mAlpha2.Id);
                a2.MarkAsRead();
                Assert.True(NewsTitled("A3").Browsed);
                Assert.False(NewsTitled("A1").Browsed);

                c.GotoSectionGuide(true);
                IMarkAsRead alpha = Paper.All<SectionEntry>(Paper.Built(c)).Single(e => e.SectionId == mAlpha.Id);
                alpha.MarkAsRead();
                Assert.True(NewsTitled("A1").Browsed && NewsTitled("A2").Browsed);
                // Marking the whole section also brings its new-news count to zero.
                Assert.Equal(0, NewsSession.Database.GetRecord<NewsSection>(mAlpha.Id).NewNewsQty);
            });
        }

        [Fact]
        public void BookmarkingThroughIBookmarkableKeepsABookmark()
        {
            Paper.Do(c =>
            {
                var channel = Paper.Show(c, new ChannelBook(mAlpha1.Id));
                IBookmarkable a2 = Paper.All<NewsFragment>(channel).Single(f => f.News.Title == "A2");
                // Setting Bookmarked through the interface creates one Bookmark record that keeps
                // the news' channel and section names.
                a2.Bookmarked = true;
                Assert.True(a2.Bookmarked);
                Bookmark bookmark = NewsSession.Database.Records<Bookmark>().Single();
                Assert.Equal("A2", bookmark.News.Title);
                Assert.Equal("a1", bookmark.OriginalChannelName);
                Assert.Equal("Alpha", bookmark.OriginalSectionName);

                var marks = new BookmarksBook();
                // Built directly with the control's size and graphics rather than shown, so the
                // listing is checked without changing the shown book.
                marks.Build(c.ClientRectangle, c.CreateGraphics());
                Assert.Equal("A2", Paper.All<BookmarkFragment>(marks).Single().Bookmark.Title);

                a2.Bookmarked = false;
                Assert.Empty(NewsSession.Database.Records<Bookmark>());
                // Unbookmarking deletes the record and sets the news' own Bookmarked counter back
                // to 0.
                Assert.Equal(0, NewsTitled("A2").Bookmarked);
            });
        }

        [Fact]
        public void NewsShownOnceIsHiddenWhenBrowsedNewsIsNotShown()
        {
            Paper.Do(c =>
            {
                Options.ShowBrowsedNews = false;
                Assert.False(NewsTitled("B1").Browsed);
                var channel = Paper.Show(c, new ChannelBook(mBeta1.Id));
                // Refresh paints the channel book; the news is browsed once shown, as the next
                // assert checks.
                c.Refresh();
                Assert.True(NewsTitled("B1").Browsed);

                channel = Paper.Show(c, new ChannelBook(mBeta1.Id));
                // With browsed news hidden, the rebuilt book has no news; turning the option back
                // on shows it again.
                Assert.Empty(Paper.All<NewsFragment>(channel));
                Options.ShowBrowsedNews = true;
                channel = Paper.Show(c, new ChannelBook(mBeta1.Id));
                Assert.Single(Paper.All<NewsFragment>(channel));
            });
        }
    }
}
