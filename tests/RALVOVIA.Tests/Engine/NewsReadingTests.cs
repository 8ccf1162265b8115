/*
 * Checks that the news engine turns RSS, Atom and RDF feeds served by a local FeedServer into News
 * records, each test inside an EngineSession so the static NewsSession runs over a fresh temporary
 * folder. Feeds are built from format strings. AddChannel puts a feed on the server, parses its
 * URL into a channel of a section, creates it and waits for its first stored refresh. Later tests
 * refresh that channel again, serve it cut short, move it or delete its section. Another test
 * checks the preconfigured sections of a first start, and one checks character reference decoding
 * with no session at all.
 */
using System;
using System.Linq;
using RALVOVIA.Databases;
using RALVOVIA.Times.Engine;
using Xunit;

namespace RALVOVIA.Tests.Engine
{
    /// <summary>
    /// Sharing the NewsSession collection makes these tests run one at a time with every other test
    /// of the static session.
    /// </summary>
    [Collection("NewsSession")]
    public class NewsReadingTests
    {
        /// <summary>
        /// {0} takes the items. The ttl and the channel link stay the same in every feed built from
        /// this template.
        /// </summary>
        private const string Rss = @"<?xml version=""1.0""?><rss version=""2.0""><channel><title>Rss Channel</title><link>http://127.0.0.1/</link><description>d</description><ttl>30</ttl>
{0}</channel></rss>";
        /// <summary>
        /// Guid, link and description are all made from the title, so a title served again in a
        /// later feed is the same item. Every item carries the same pubDate, 04:00 GMT.
        /// </summary>
        private const string RssItem = @"<item><title>{0}</title><link>http://127.0.0.1/{0}</link><description>about {0}</description><guid>{0}</guid><pubDate>Tue, 10 Jun 2003 04:00:00 GMT</pubDate></item>";

        /// <summary>
        /// For example, RssFeed("First", "Second") gives one channel holding those two items in
        /// that order.
        /// </summary>
        private static string RssFeed(params string[] titles)
        {
            return string.Format(Rss, string.Concat(titles.Select(t => string.Format(RssItem, t))));
        }

        private const string Atom = @"<?xml version=""1.0"" encoding=""utf-8""?><feed xmlns=""http://www.w3.org/2005/Atom""><title>Atom Channel</title><updated>2003-12-13T18:30:02Z</updated>
{0}</feed>";
        /// <summary>
        /// The id is urn: plus the title, so an id repeats whenever its title does, as in the RSS
        /// items.
        /// </summary>
        private const string AtomEntry = @"<entry><title>{0}</title><id>urn:{0}</id><updated>2003-06-10T04:00:00Z</updated><link href=""http://127.0.0.1/{0}""/><summary>about {0}</summary></entry>";

        private static string AtomFeed(params string[] titles)
        {
            return string.Format(Atom, string.Concat(titles.Select(t => string.Format(AtomEntry, t))));
        }

        /// <summary>
        /// The "rss" and "atom" arguments pick their own feeds, and any other string gives the RDF
        /// one. Each feed holds the items First and Second.
        /// </summary>
        private static string Feed(string format)
        {
            switch (format)
            {
                case "rss":
                    return RssFeed("First", "Second");
                case "atom":
                    // First's 06:00+02:00 and Second's 04:00Z are the same instant. First carries
                    // escaped HTML content and Second a plain summary.
                    return @"<?xml version=""1.0"" encoding=""utf-8""?><feed xmlns=""http://www.w3.org/2005/Atom""><title>Atom Channel</title><updated>2003-12-13T18:30:02Z</updated>
<entry><title>First</title><link href=""http://127.0.0.1/1""/><id>urn:1</id><updated>2003-06-10T06:00:00+02:00</updated><content type=""html"">&lt;b&gt;one&lt;/b&gt;</content></entry>
<entry><title>Second</title><link href=""http://127.0.0.1/2""/><id>urn:2</id><updated>2003-06-10T04:00:00Z</updated><summary>two</summary></entry></feed>";
                default:
                    // These RDF items have no date, so the date check below skips RDF.
                    return @"<?xml version=""1.0""?><rdf:RDF xmlns:rdf=""http://www.w3.org/1999/02/22-rdf-syntax-ns#"" xmlns=""http://purl.org/rss/1.0/"">
<channel rdf:about=""http://127.0.0.1/""><title>Rdf Channel</title><link>http://127.0.0.1/</link><description>d</description></channel>
<item rdf:about=""http://127.0.0.1/1""><title>First</title><link>http://127.0.0.1/1</link><description>one</description></item>
<item rdf:about=""http://127.0.0.1/2""><title>Second</title><link>http://127.0.0.1/2</link><description>two</description></item></rdf:RDF>";
            }
        }

        /// <summary>Adds a channel by URL into a new section, as the channel dialog does, and waits for its first refresh.</summary>
        internal static NewsChannel AddChannel(FeedServer server, string path, string content, NewsSection section = null)
        {
            // With no section given, a new one named "Mine" is created to hold the channel.
            if (section == null)
            {
                section = new NewsSection("Mine");
                section.Create(NewsSession.Database);
            }
            // The feed goes on the server before Parse, so the URL already answers.
            server.Put(path, content);
            // The time is taken before the channel exists, so any refresh stored afterwards is
            // later than it.
            DateTime before = DateTime.Now;
            NewsChannel channel = new WebContentPreParser().Parse(section.Id, server.BaseUrl + path);
            Assert.NotNull(channel);
            channel.Create(NewsSession.Database);
            // This returns the record as re-read once its LastUpdated has passed that time.
            return EngineSession.WaitRefreshed(channel.Id, before);
        }

        private static RecordList<News> NewsOf(NewsChannel channel)
        {
            // The news are read through the channel id index, so they show what the database holds
            // rather than the channel object.
            return NewsSession.Database.Records<News>(News.IDX_CHANNEL_ID, channel.Id);
        }

        [Fact]
        public void FirstStartLoadsUpdatesXml()
        {
            using (new EngineSession())
            {
                var sections = NewsSession.NewsSections.ToList();
                // Sorting makes the check independent of the order in which the sections are
                // listed.
                Assert.Equal(new[] { "NEWS", "SPORTS", "TECH" }, sections.Select(s => s.PreConfiguredId).OrderBy(c => c));
                NewsSection news = sections.First(s => s.PreConfiguredId == "NEWS");
                Assert.Contains(news.NewsChannels(false), c => c.InternalCode == 101 && c.Url == "http://news.example/world.rss");
                Assert.Equal(1, Options.LastUpdateId);
            }
        }

        [Theory]
        [InlineData("rss", ChannelType.RSS)]
        [InlineData("atom", ChannelType.Atom)]
        [InlineData("rdf", ChannelType.RDF)]
        public void ChannelAddedByUrlTurnsItemsIntoNews(string format, ChannelType type)
        {
            using (new EngineSession())
            using (var server = new FeedServer())
            {
                NewsChannel channel = AddChannel(server, "feed." + format, Feed(format));
                Assert.Equal(type, channel.ChannelType);
                // A channel added by URL has InternalCode 0, unlike the preconfigured one above
                // with 101.
                Assert.Equal(0, channel.InternalCode);
                var news = NewsOf(channel).OrderBy(n => n.Title).ToList();
                Assert.Equal(new[] { "First", "Second" }, news.Select(n => n.Title));
                Assert.All(news, n => Assert.Equal(NewsState.New, n.State));
                // RDF items carry no pubDate, so only RSS and Atom dates are compared.
                if (type != ChannelType.RDF)
                {
                    // RFC-822 in RSS, ISO-8601 with and without offset in Atom: all the same instant.
                    DateTime expected = new DateTime(2003, 6, 10, 4, 0, 0, DateTimeKind.Utc).ToLocalTime();
                    Assert.All(news, n => Assert.Equal(expected, n.PubDate));
                }
            }
        }

        [Theory]
        [InlineData("rss")]
        [InlineData("atom")]
        public void SecondRefreshAddsOnlyNewItems(string format)
        {
            // The cast gives the conditional a delegate type, which two bare method groups lack.
            Func<string[], string> feed = format == "rss" ? (Func<string[], string>)RssFeed : AtomFeed;
            using (new EngineSession())
            using (var server = new FeedServer())
            {
                NewsChannel channel = AddChannel(server, "feed." + format, feed(new[] { "First", "Second" }));
                // First's id is kept to show that a later refresh reuses its record instead of
                // making a new one.
                int firstId = NewsOf(channel).First(n => n.Title == "First").Id;
                // Third comes ahead of the known items, as in a feed that lists its newest item
                // first.
                server.Put("feed." + format, feed(new[] { "Third", "First", "Second" }));
                DateTime before = DateTime.Now;
                channel.Refresh();
                channel = EngineSession.WaitRefreshed(channel.Id, before);
                var news = NewsOf(channel).ToList();
                Assert.Equal(new[] { "First", "Second", "Third" }, news.Select(n => n.Title).OrderBy(t => t));
                Assert.Equal(firstId, news.First(n => n.Title == "First").Id);
            }
        }

        [Theory]
        [InlineData("rss")]
        [InlineData("atom")]
        [InlineData("rdf")]
        public void FeedCutShortKeepsTheNewsAndIsNotStampedRefreshed(string format)
        {
            using (new EngineSession())
            using (var server = new FeedServer())
            {
                string feed = Feed(format);
                NewsChannel channel = AddChannel(server, "feed." + format, feed);
                // The stamp of the first refresh, which the cut-short refreshes must not move
                // forward.
                DateTime refreshed = channel.LastUpdated;
                // Cut in the channel's own elements, then inside the second item.
                foreach (string end in new[] { format == "atom" ? "<entry" : "<item", "Second" })
                {
                    // Substring cuts at the first match. "<item" or "<entry" leaves only the
                    // channel's own elements, and "Second" first appears in the second item's
                    // title, which leaves that item open.
                    server.Put("feed." + format, feed.Substring(0, feed.IndexOf(end)));
                    // The refresh is called directly on a preparser and returns before the
                    // asserts, so no waiting is needed.
                    new WebContentPreParser().Refresh(channel);
                    Assert.Equal(new[] { "First", "Second" }, NewsOf(channel).Select(n => n.Title).OrderBy(t => t));
                    // The stored record is re-read, because the channel object keeps its old
                    // stamp.
                    Assert.False(NewsSession.Database.GetRecord<NewsChannel>(channel.Id).LastUpdated > refreshed);
                }
            }
        }

        [Fact]
        public void KnownAndRepeatedRssItemsLeaveTheRefreshWhole()
        {
            // The guid comes first here, so a known item's title and link follow it.
            Func<string[], string> feed = titles => string.Format(Rss, string.Concat(titles.Select(t =>
                string.Format(@"<item><guid>{0}</guid><title>{0}</title><link>http://127.0.0.1/{0}</link></item>", t))));
            using (new EngineSession())
            using (var server = new FeedServer())
            {
                // The first feed lists one item twice.
                NewsChannel channel = AddChannel(server, "feed.rss", feed(new[] { "First", "First" }));
                // The second feed adds a new item ahead of that repeated known item.
                server.Put("feed.rss", feed(new[] { "Second", "First", "First" }));
                DateTime before = DateTime.Now;
                channel.Refresh();
                channel = EngineSession.WaitRefreshed(channel.Id, before);
                Assert.Contains("Second", NewsOf(channel).Select(n => n.Title));
                // The channel link from the channel element is still in place after the refresh.
                Assert.Equal("http://127.0.0.1/", channel.Link);
            }
        }

        [Fact]
        public void NumericReferencesOutsideTheTableKeepTheirCharacter()
        {
            // As escaped HTML in a feed, that reaches the decoder: an en dash and Cyrillic letters.
            Assert.Equal("1990\u20132000 \u0416\u0443\u043a", ParserUtil.DecodeCharSet("1990&#8211;2000 &#1046;&#x443;&#1082;"));
        }

        [Fact]
        public void ChannelMovedToAnotherSection()
        {
            using (new EngineSession())
            using (var server = new FeedServer())
            {
                NewsChannel channel = AddChannel(server, "feed.rss", RssFeed("First"));
                NewsSection from = NewsSession.Database.GetRecord<NewsSection>(channel.NewsSectionId);
                NewsSection to = new NewsSection("Other");
                to.Create(NewsSession.Database);
                // Only the channel's section id is changed. The asserts also expect its news to
                // follow into the new section.
                channel.NewsSectionId = to.Id;
                channel.Update();
                Assert.Empty(from.NewsChannels(false));
                Assert.Equal(channel.Id, to.NewsChannels(false).Single().Id);
                Assert.Equal(to.Id, NewsOf(channel).Single().NewsSectionId);
            }
        }

        [Fact]
        public void DeletingSectionRemovesItsChannelsAndNews()
        {
            using (new EngineSession())
            using (var server = new FeedServer())
            {
                NewsChannel channel = AddChannel(server, "feed.rss", RssFeed("First", "Second"));
                NewsSection section = NewsSession.Database.GetRecord<NewsSection>(channel.NewsSectionId);
                // Deleting the section is expected to remove its channel record and that channel's
                // news as well.
                section.Delete();
                Assert.False(NewsSession.Database.RecordExists(section.Id));
                Assert.False(NewsSession.Database.RecordExists(channel.Id));
                Assert.Empty(NewsOf(channel));
            }
        }
    }
}
