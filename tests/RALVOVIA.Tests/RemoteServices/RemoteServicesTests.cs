using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using RALVOVIA.CoreLib;
using RALVOVIA.Tests.Engine;
using RALVOVIA.Times.Engine;
using Xunit;

namespace RALVOVIA.Tests.RemoteServices
{
    /// <summary>
    /// The engine's remote callers through the stand-in server (stubs/RemoteServices), started here on a free
    /// port with a data folder of the test's own and reached as the programs reach it under Mono's http_proxy
    /// (the default proxy) with no proxy settings: Mono's registry, which holds the settings, is shared by every
    /// run on the machine, and a port left there would send other runs' requests to a closed port.
    /// </summary>
    [Collection("NewsSession")]
    public class RemoteServicesTests : IDisposable
    {
        private readonly string data = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N"));
        private readonly int port;
        private readonly global::RemoteServices.Server server;
        private readonly IWebProxy proxy = WebRequest.DefaultWebProxy;

        public RemoteServicesTests()
        {
            Directory.CreateDirectory(Path.Combine(data, "bloglines"));
            File.WriteAllText(Path.Combine(data, "feeds.txt"),
                "1\tWorld Desk\thttp://world.example.com/rss\tWorld news every hour\n" +
                "2\tGarden Notes\thttp://garden.example.org/atom\tPlants and seeds\n" +
                "3\tScience Daily\thttp://science.example.net/rdf\tNews from the lab\n");
            File.WriteAllText(Path.Combine(data, "bloglines", "users.txt"), "reader@example.com\tsecret\n");
            File.WriteAllText(Path.Combine(data, "bloglines", "reader@example.com.opml"),
                "<opml version=\"1.0\"><head><title>Bloglines Subscriptions</title></head><body><outline title=\"Subscriptions\" text=\"Subscriptions\">" +
                "<outline text=\"World Desk\" type=\"rss\" xmlUrl=\"http://world.example.com/rss\"/>" +
                "<outline text=\"Garden Notes\" type=\"rss\" xmlUrl=\"http://garden.example.org/atom\"/></outline></body></opml>");
            TcpListener free = new TcpListener(IPAddress.Any, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = new global::RemoteServices.Server(port, data);
        }

        public void Dispose()
        {
            server.Dispose();
            WebRequest.DefaultWebProxy = proxy;
            Directory.Delete(data, true);
        }

        /// <summary>Mono's default proxy, which http_proxy sets; requests with no proxy setting take it.</summary>
        private static void UseDefaultProxy(int port)
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port + "/", true);
        }

        /// <summary>No proxy setting (EngineSession puts the settings back), so the engine's requests take the default proxy.</summary>
        private void UseHttpProxy()
        {
            ApplicationOptions.UseProxy = false;
            UseDefaultProxy(port);
        }

        [Fact]
        public void ChannelSearchFindsTheCatalogueFeedsHoldingTheWord()
        {
            using (new EngineSession())
            {
                UseHttpProxy();
                Assert.Equal(new[] { "World Desk|http://world.example.com/rss", "Science Daily|http://science.example.net/rdf" },
                    new ChannelSearch().Search("news").Select(r => r.Name + "|" + r.Url));
                Assert.Empty(new ChannelSearch().Search("knitting"));
            }
        }

        [Fact]
        public void BloglinesImportAddsTheUsersChannelsAndAWrongPasswordNone()
        {
            using (new EngineSession())
            {
                UseHttpProxy();
                int before = NewsSession.Database.Records<NewsChannel>().Count;
                WebException refused = Assert.Throws<WebException>(() => OpmlFile.Import(Options.BloglineUrl, "reader@example.com", "wrong"));
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
                Assert.Equal(before, NewsSession.Database.Records<NewsChannel>().Count);

                Assert.Equal(2, OpmlFile.Import(Options.BloglineUrl, "reader@example.com", "secret"));
                Assert.Equal(new[] { "http://garden.example.org/atom", "http://world.example.com/rss" },
                    NewsSession.Database.Records<NewsChannel>().Cast<NewsChannel>().Select(c => c.Url).Where(u => u.Contains(".example.")).OrderBy(u => u));
            }
        }

        [Fact]
        public void LicenceQueryAnswersAnExpiredTrialAndActivationIsRefused()
        {
            // NewsSession checks the licence once a run: a fresh AppDomain gives it a run of its own. Mono's
            // registry keeps a copy of each key per AppDomain: this one's goes to disk first.
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Licence.Key))
                rk.Flush();
            AppDomain domain = AppDomain.CreateDomain("licence", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Licence licence = (Licence)domain.CreateInstanceAndUnwrap(typeof(Licence).Assembly.FullName, typeof(Licence).FullName);
                string[] answer = licence.Activate(port, "reader@example.com");
                Assert.Equal("NotActivated", answer[0]);
                Assert.Equal("NotActivated", answer[1]);
                Assert.NotEqual(Guid.Empty, new Guid(answer[2]));
                // The new licence's query: no trial day left, the engine says the evaluation expired.
                Assert.Equal(new DateTime(0), new DateTime(long.Parse(answer[3])));
                Assert.Equal(new System.Resources.ResourceManager("RALVOVIA.Times.Engine.Properties.Resources", typeof(NewsSession).Assembly)
                    .GetString("LicenseProblemEvaluationPeriodExpired"), answer[4]);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public class Licence : MarshalByRefObject
        {
            public const string Key = @"Software\Ixtemex\Times";
            private static readonly string[] Values = { "ActivationGuid", "ActivationStatus", "TrialStartDate" };

            /// <summary>
            /// Activates as the activation dialog does, from a first run's state (no licence yet); answers the
            /// reply, Options.ActivationStatus, the licence guid, the trial start's ticks and the licence
            /// check's message, and puts the licence values back.
            /// </summary>
            public string[] Activate(int port, string email)
            {
                Dictionary<string, object> saved = new Dictionary<string, object>();
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key))
                {
                    foreach (string name in Values)
                        saved[name] = rk.GetValue(name);
                    rk.DeleteValue("ActivationGuid", false);
                }
                try
                {
                    UseDefaultProxy(port);
                    using (var ui = new RALVOVIA.Tests.TimesDialogs.Ui().Answer(System.Windows.Forms.DialogResult.OK))
                    {
                        ActivationStatus answer = NewsSession.ActivateLicense(email);
                        return new[] { answer.ToString(), Options.ActivationStatus.ToString(), Options.ActivationGuid.ToString(),
                            Options.TrialStartDate.Ticks.ToString(), string.Join("|", ui.Messages) };
                    }
                }
                finally
                {
                    using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key))
                    {
                        foreach (KeyValuePair<string, object> v in saved)
                            if (v.Value == null)
                                rk.DeleteValue(v.Key, false);
                            else
                                rk.SetValue(v.Key, v.Value);
                        rk.Flush();
                    }
                }
            }
        }
    }
}
