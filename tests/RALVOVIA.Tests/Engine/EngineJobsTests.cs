/*
 * These tests drive jobs of the Times engine against local feed servers: an OPML export imported
 * into a new session, options read back after a restart, header images and a feed fetched through
 * a proxy, and the janitor's TTL-based refresh. Each test opens an EngineSession and uses the
 * static NewsSession. The NewsSession collection keeps these tests from running at the same time
 * as other tests in it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using RALVOVIA.CoreLib;
using RALVOVIA.Times.Engine;
using Xunit;

namespace RALVOVIA.Tests.Engine
{
    [Collection("NewsSession")]
    public class EngineJobsTests
    {
        private static string Feed(string title, string items)
        {
            // Builds a minimal RSS 2.0 document for a channel with the given title and items.
            return @"<?xml version=""1.0""?><rss version=""2.0""><channel><title>" + title + "</title><link>http://127.0.0.1/</link><description>d</description>" + items + "</channel></rss>";
        }

        private static string Item(string title, string extra = "")
        {
            // Uses the title as the item's guid and as the last part of its link, so each title
            // stands for a distinct item.
            return "<item><title>" + title + "</title><link>http://127.0.0.1/" + title + "</link><guid>" + title + "</guid>" + extra + "</item>";
        }

        /// <summary>
        /// Encodes a 2×2 bitmap as PNG bytes to serve as a header image.
        /// </summary>
        internal static byte[] Png()
        {
            using (var bmp = new Bitmap(2, 2))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        private static NewsSection SectionWithChannels(FeedServer server, string title, params string[] paths)
        {
            // Stores the section in the session database, then adds one channel per path, each
            // with a feed holding the single item "A".
            var section = new NewsSection(title);
            section.Create(NewsSession.Database);
            foreach (string path in paths)
                NewsReadingTests.AddChannel(server, path, Feed("Channel " + path, Item("A")), section);
            return section;
        }

        private static Dictionary<string, string[]> Subscriptions()
        {
            // Maps each section with a selected channel to its channel URLs, sorted so the
            // comparison does not depend on the order the channels were added.
            return NewsSession.NewsSections.Where(s => s.ContainsSelectedChannel()).ToDictionary(s => s.Title,
                s => s.NewsChannels(true).Select(c => c.Url).OrderBy(u => u).ToArray());
        }

        [Fact]
        public void OpmlExportThenImportIntoFreshDatabase()
        {
            string file = Path.GetTempFileName();
            Dictionary<string, string[]> exported;
            using (var server = new FeedServer())
            {
                using (new EngineSession())
                {
                    SectionWithChannels(server, "World", "a.rss", "b.rss");
                    SectionWithChannels(server, "Science", "c.rss");
                    exported = Subscriptions();
                    OpmlFile.Export(file);
                }
                // An OPML file may declare a DOCTYPE; the import reads past it.
                File.WriteAllText(file, File.ReadAllText(file).Replace("<opml", "<!DOCTYPE opml>\n<opml"));
                using (new EngineSession())
                {
                    // Three channels were exported (a.rss and b.rss under World, c.rss under
                    // Science), and all three come back under the same section titles.
                    Assert.Equal(3, OpmlFile.Import(file, string.Empty, string.Empty));
                    Assert.Equal(exported, Subscriptions());
                }
            }
            File.Delete(file);
        }

        /// <summary>Forgets the values Options and the session keep in memory, as a new process would.</summary>
        private static void ForgetCachedOptions()
        {
            // Clears only the static non-public fields of nullable type. Once they are null, the
            // next read has to load the value from storage.
            foreach (FieldInfo f in typeof(Options).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (Nullable.GetUnderlyingType(f.FieldType) != null)
                    f.SetValue(null, null);
        }

        [Fact]
        public void OptionsAreReadBackAfterANewSession()
        {
            using (var session = new EngineSession())
            {
                Options.ShowBrowsedNews = false;
                Options.FontSize = FontSize.Biggest;
                Options.MaxEnclosureSize = 3;
                ApplicationOptions.ProxyUrl = "127.0.0.1";
                ApplicationOptions.ProxyPort = 3128;
                // Cached values are cleared before the restart, so the assertions below show what
                // was stored, not what stayed in memory.
                ForgetCachedOptions();
                session.Restart();
                Assert.False(Options.ShowBrowsedNews);
                Assert.Equal(FontSize.Biggest, Options.FontSize);
                Assert.Equal(3, Options.MaxEnclosureSize);
                Assert.Equal("127.0.0.1", ApplicationOptions.ProxyUrl);
                Assert.Equal(3128, ApplicationOptions.ProxyPort);
            }
        }

        [Fact]
        public void HeaderImagesComeFromTimesDataThroughTheProxy()
        {
            using (new EngineSession())
            using (var proxy = new FeedServer(anyHost: true))
            {
                string host = new Uri(Options.TimesDataInternetUrl).Host;
                foreach (string lang in new[] { "en", "fr" })
                    foreach (string suffix in new[] { "", "SM", "FP" })
                        proxy.Files[new Uri(Options.TimesDataInternetUrl).AbsolutePath.TrimStart('/') + lang + "/NEWS" + suffix + ".png"] = Png();
                ApplicationOptions.UseProxy = true;
                ApplicationOptions.ProxyUrl = "127.0.0.1";
                ApplicationOptions.ProxyPort = proxy.Port;
                NewsSection news = NewsSession.NewsSections.First(s => s.PreConfiguredId == "NEWS");
                news.EnsureHeaderImagesDownloaded();
                foreach (string suffix in new[] { "", "SM", "FP" })
                    Assert.True(File.Exists(Options.BackgroundImagesLocation + "NEWS" + suffix + ".png"));
                // Each request the proxy saw names the TimesData host, so the images were fetched
                // through the proxy, not directly.
                Assert.All(proxy.Requests, r => Assert.StartsWith(host + "/", r));

                // A feed added while the proxy is set goes through it too.
                proxy.Put("feed.rss", Feed("Proxied", Item("A")));
                // The host of this address is never resolved directly. Parse gets the feed only
                // because the request goes through the proxy.
                Assert.NotNull(new WebContentPreParser().Parse(news.Id, "http://feeds.example/feed.rss"));
                Assert.Contains("feeds.example/feed.rss", proxy.Requests);
            }
        }

        [Fact]
        public void JanitorRefreshesOnlyChannelsWhoseTtlIsDue()
        {
            using (var session = new EngineSession())
            using (var server = new FeedServer())
            {
                NewsChannel due = NewsReadingTests.AddChannel(server, "due.rss", Feed("Due", Item("A")));
                NewsChannel fresh = NewsReadingTests.AddChannel(server, "fresh.rss", Feed("Fresh", Item("A")), NewsSession.Database.GetRecord<NewsSection>(due.NewsSectionId));
                // Ttl is subtracted in minutes, so "due" looks last refreshed one minute more than
                // its TTL ago. "fresh" was just added and is still within its TTL.
                due.LastUpdated = DateTime.Now.AddMinutes(-due.Ttl - 1);
                due.Update();
                Options.AllowAutomaticCommunication = true;
                int freshRequests = server.Requests.Count(r => r.EndsWith("fresh.rss"));
                DateTime before = DateTime.Now;
                session.Restart();
                EngineSession.WaitRefreshed(due.Id, before);
                // After "due" has refreshed, waiting a second longer gives the janitor time to
                // fetch "fresh" as well if it wrongly would. The count of requests for fresh.rss
                // must stay the same.
                Thread.Sleep(1000);
                Assert.Equal(freshRequests, server.Requests.Count(r => r.EndsWith("fresh.rss")));
            }
        }
    }
}

