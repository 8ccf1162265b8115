/*
 * Compiles a driver from C# source embedded in this assembly into TimesDriver.exe, runs it and the
 * reader itself under mono in throwaway home folders, and turns the driver's key=value output into
 * dictionaries that the facts check. TimesRun, shared by the facts as a class fixture, first
 * starts an HttpListener on a free loopback port that serves two RSS feeds and answers 404 to
 * every other path, and each launched process gets that listener as its http_proxy. Its
 * constructor does one "start" run, whose report most facts read. Two facts launch processes of
 * their own in new homes instead. Dispose stops the listener and deletes every home handed out.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Xunit;

namespace RALVOVIA.Tests.Times
{
    /// <summary>
    /// Runs RALVOVIA.Times in processes of its own, each with a fresh home (so a fresh registry and
    /// first start), a feed served here on 127.0.0.1 and every other address sent to that server
    /// through http_proxy, which answers 404 to all but the feeds (the licence service among them).
    /// TimesDriver.cs drives the windows.
    /// </summary>
    public class TimesRun : IDisposable
    {
        /// <summary>
        /// The program, its libraries and updates.xml are expected here, and the compiled driver is
        /// written here too.
        /// </summary>
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// These are static, so the driver is compiled once per AppDomain however many times Drive
        /// is called, and the lock keeps concurrent callers from compiling it twice.
        /// </summary>
        static readonly object CompileLock = new object();
        static bool sCompiled;
        readonly HttpListener mListener = new HttpListener();
        /// <summary>
        /// Every home from NewHome is kept here so that Dispose can delete it.
        /// </summary>
        readonly List<string> mHomes = new List<string>();
        public readonly string Url;
        /// <summary>
        /// The report of the constructor's "start" run. If a key was printed more than once, its
        /// last value is kept.
        /// </summary>
        public readonly Dictionary<string, string> Start;
        public readonly List<string> Steps = new List<string>();
        /// <summary>
        /// The link the fake xdg-open wrote during the start run, or null if nothing was opened.
        /// </summary>
        public readonly string Opened;

        public TimesRun()
        {
            // Binding port 0 makes the OS pick a free port. The probe is stopped again so that the
            // listener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            mListener.Prefixes.Add(Url);
            mListener.Start();
            // It runs as a background thread, so it does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();

            // The start run happens once, here, and every fact that calls At reads its result.
            string home = NewHome();
            Start = Drive("start", home, Steps);
            string opened = Path.Combine(home, "opened.txt");
            Opened = File.Exists(opened) ? File.ReadAllText(opened).Trim() : null;
        }

        void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose stops the listener, and returning then ends this
                // thread.
                try { context = mListener.GetContext(); }
                catch { return; }
                string path = context.Request.Url.AbsolutePath;
                // Proxied calls arrive here too, but only their path is matched. For example, the
                // licence service's path gets an empty body and so a 404. The driver finds
                // feed2.xml by rewriting the feed.xml URL.
                byte[] body = Encoding.UTF8.GetBytes(path == "/feed.xml" ? Feed("Local Gazette", "Story") : path == "/feed2.xml" ? Feed("Town Crier", "Note") : "");
                context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        string Feed(string title, string item)
        {
            StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel><title>" + title + "</title><link>" + Url + "</link><description>Served by the test</description>");
            // Each feed has three items, so the two feeds give the six news the first fact
            // expects. For item "Story" and i = 2, the title is "Story 2", and the link and guid
            // are Url + "Story2". Every guid is therefore distinct, and the titles match the
            // front-page pattern "(Story|Note) [123]".
            for (int i = 1; i <= 3; i++)
                sb.AppendFormat("<item><title>{2} {0}</title><link>{1}{2}{0}</link><description>Text of {2} {0}.</description><pubDate>0{0} Nov 2026 10:00:00 GMT</pubDate><guid>{1}{2}{0}</guid></item>", i, Url, item);
            return sb.Append("</channel></rss>").ToString();
        }

        /// <summary>A home of its own, with an xdg-open that writes the link it is given there.</summary>
        public string NewHome()
        {
            // The GUID keeps concurrent homes apart. The tmp folder becomes TMPDIR, which is where
            // the second-copy fact looks for the instance lock.
            string home = Path.Combine(Path.GetTempPath(), "times-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "tmp"));
            Opener(home);
            mHomes.Add(home);
            return home;
        }

        /// <summary>The desktop's opener: an xdg-open in home/bin that writes what it is given to home/opened.txt; answers home/bin.</summary>
        public static string Opener(string home)
        {
            string bin = Path.Combine(home, "bin"), open = Path.Combine(bin, "xdg-open");
            Directory.CreateDirectory(bin);
            // The script overwrites opened.txt on each call, so only the last link opened is kept.
            File.WriteAllText(open, "#!/bin/sh\necho \"$1\" > \"" + Path.Combine(home, "opened.txt") + "\"\n");
            // Waiting for chmod ensures the script is executable before any process that might
            // call it is launched.
            Process.Start("chmod", "+x \"" + open + "\"").WaitForExit();
            return bin;
        }

        public Process Launch(string exe, string args, string home)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args);
            psi.WorkingDirectory = Bin;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            // HOME and TMPDIR give each run its own settings and temporary files.
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["TMPDIR"] = Path.Combine(home, "tmp");
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            psi.EnvironmentVariables["http_proxy"] = Url;
            psi.EnvironmentVariables["no_proxy"] = "127.0.0.1";
            // home/bin comes first, so the fake xdg-open is found before the system's.
            psi.EnvironmentVariables["PATH"] = Path.Combine(home, "bin") + ":" + Environment.GetEnvironmentVariable("PATH");
            return Process.Start(psi);
        }

        /// <summary>Runs the driver in the given mode; its report, and the wizard steps it saw in order.</summary>
        public Dictionary<string, string> Drive(string mode, string home, List<string> steps)
        {
            lock (CompileLock)
                if (!sCompiled)
                {
                    Compile();
                    sCompiled = true;
                }
            Dictionary<string, string> report = new Dictionary<string, string>();
            // The driver gets the mode and the first feed's URL. The timer kills the process after
            // 180000 ms, so a window that never closes cannot hang the test. Kill errors, for a
            // process that has already exited, are ignored.
            using (Process p = Launch("TimesDriver.exe", mode + " " + Url + "feed.xml", home))
            using (new Timer(delegate { try { p.Kill(); } catch { } }, null, 180000, Timeout.Infinite))
            {
                string line;
                // This reads until the driver's output closes, which normally happens when it
                // exits.
                while ((line = p.StandardOutput.ReadLine()) != null)
                {
                    int eq = line.IndexOf('=');
                    // Output lines with no '=' are not part of the report.
                    if (eq < 0)
                        continue;
                    // The steps are also kept as a list in order, because the dictionary keeps
                    // only the last wizard.step.
                    if (steps != null && line.StartsWith("wizard.step="))
                        steps.Add(line.Substring(eq + 1));
                    report[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
                // This waits for full exit before the Process is disposed.
                p.WaitForExit();
            }
            return report;
        }

        static void Compile()
        {
            string source;
            // The source is read from a manifest resource that must be named exactly
            // "TimesDriver.cs".
            using (StreamReader r = new StreamReader(typeof(TimesRun).Assembly.GetManifestResourceStream("TimesDriver.cs")))
                source = r.ReadToEnd();
            CompilerParameters cp = new CompilerParameters();
            cp.GenerateExecutable = true;
            // The driver is written into Bin, next to the assemblies it loads from there.
            cp.OutputAssembly = Path.Combine(Bin, "TimesDriver.exe");
            cp.ReferencedAssemblies.AddRange(new string[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll" });
            foreach (string dll in new string[] { "RALVOVIA.Databases", "RALVOVIA.Books", "RALVOVIA.Times.Books", "RALVOVIA.Times.Engine" })
                cp.ReferencedAssemblies.Add(Path.Combine(Bin, dll + ".dll"));
            CompilerResults results = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(cp, source);
            // Only the first compile error is reported, as the exception message.
            if (results.Errors.HasErrors)
                throw new InvalidOperationException(results.Errors[0].ToString());
        }

        public void Dispose()
        {
            // Stopping the listener also ends the Serve loop.
            mListener.Stop();
            foreach (string home in mHomes)
                try { Directory.Delete(home, true); } catch { }
        }
    }

    /// <summary>
    /// Test classes in the same xUnit collection do not run in parallel with each other.
    /// </summary>
    [Collection("Times processes")]
    public class TimesStartTests : IClassFixture<TimesRun>
    {
        readonly TimesRun mRun;

        public TimesStartTests(TimesRun run)
        {
            mRun = run;
        }

        /// <summary>
        /// This fails with the driver's error text if the run crashed, and otherwise names the key
        /// if it was never reported.
        /// </summary>
        string At(string key)
        {
            string value;
            Assert.False(mRun.Start.ContainsKey("error"), mRun.Start.ContainsKey("error") ? mRun.Start["error"] : "");
            Assert.True(mRun.Start.TryGetValue(key, out value), "no " + key);
            return value;
        }

        [Fact]
        public void FirstStartOffersTheTrialThenTheWizardBuildsTheNewspaperFromUpdatesXml()
        {
            Assert.Contains("15", At("licence.status"));
            Assert.Equal("Evaluate", At("licence.button"));
            // Activate: no licence service is reached (the test's server answers 404 to the SOAP call, sent
            // through http_proxy), so the activation fails and the local trial goes on.
            Assert.Equal("Product Activation: The activation failed.", At("messagebox"));
            Assert.Equal(At("licence.status"), At("activate.status"));
            Assert.Equal("Evaluate", At("activate.button"));
            // Each step appears once, in the order the driver saw each visible step change while
            // clicking Next.
            Assert.Equal(new[] { "StartupConfigWelcomeStep", "ChooseLanguagesStep", "AutomaticRefreshStep", "ProxySetupStep",
                "InternetCheckStep", "DatabaseLocationStep" }, mRun.Steps);
            // updates.xml's English sections, and its channels
            XmlDocument updates = new XmlDocument();
            updates.Load(Path.Combine(TimesRun.Bin, "updates.xml"));
            // The counts are compared as text, because the report holds the driver's printed
            // values.
            Assert.Equal(updates.SelectNodes("//section-add[@lang='en']").Count.ToString(), At("sections"));
            Assert.Equal(updates.SelectNodes("//channel-add").Count.ToString(), At("channels"));
            Assert.Equal("FrontPageBook", At("book.start"));
            // 6 is two feeds times three items each.
            Assert.Equal("6", At("news"));
        }

        [Fact]
        public void GotoMenuShowsItsBooks()
        {
            Assert.Matches("^FrontPageBook:(Story|Note) [123]$", At("goto.frontpage"));
            Assert.Equal("SectionGuideBook", At("goto.guide"));
            Assert.Equal("AboutBook", At("goto.about"));
            Assert.Equal("True", At("headlines.enabled"));
            Assert.Equal("SectionBook", At("goto.headlines"));
        }

        [Fact]
        public void RefreshWithNothingRefreshableRefreshesAllOnTheSectionGuide()
        {
            Assert.Equal("SectionGuideBook", At("refresh.book"));
            Assert.Equal("True", At("refresh.progress"));
        }

        [Fact]
        public void NewsMenuMarksBookmarksAndOpensTheSelectedNews()
        {
            Assert.Equal("True", At("markasread.enabled"));
            // The count must be nonzero before, so that reaching zero shows the menu item marked
            // the channel read.
            Assert.NotEqual("0", At("markasread.before"));
            Assert.Equal("0", At("markasread.after"));
            Assert.Equal("1", At("frontpage.bookmark.on"));
            Assert.Equal("0", At("frontpage.bookmark.off"));
            Assert.Equal("1", At("bookmark.on"));
            Assert.Equal("Unbookmark", At("bookmark.menu"));
            Assert.Equal("0", At("bookmark.off"));
            // Reading online opens the link through the fake xdg-open, so the file must hold
            // exactly that news link.
            Assert.Equal(At("readonline.link"), mRun.Opened);
        }

        [Fact]
        public void SettingsToggleFullScreenAndBrowsedNews()
        {
            // The values are Options.FullScreen and then whether the window menu is null on, or
            // present off.
            Assert.Equal("True:True", At("fullscreen.on"));
            Assert.Equal("False:True", At("fullscreen.off"));
            Assert.Equal("True", At("browsednews.toggled"));
        }

        [Fact]
        public void KeysGotoMarkAndToggle()
        {
            Assert.Equal("FrontPageBook", At("key.1"));
            Assert.Equal("SectionGuideBook", At("key.2"));
            Assert.Equal("SectionBook", At("key.3"));
            Assert.NotEqual("0", At("key.0.before"));
            Assert.Equal("0", At("key.0.after"));
            Assert.Equal("True:True", At("key.F9"));
            Assert.Equal("True", At("key.F1"));
            Assert.Equal("True", At("key.F8"));
        }

        [Fact]
        public void ExitClosesTheReaderAndEndsTheProgram()
        {
            Assert.Equal("True", At("exit.disposed"));
            Assert.Equal("returned", At("main"));
        }

        [Fact]
        public void LeavingTheLicenceDialogEndsTheProgramWithoutTheReader()
        {
            // A new home makes this a first start again. Passing null steps skips collecting
            // wizard steps.
            Dictionary<string, string> report = mRun.Drive("close", mRun.NewHome(), null);
            Assert.True(report.ContainsKey("licence.status"));
            Assert.False(report.ContainsKey("error"), report.ContainsKey("error") ? report["error"] : "");
            // Closing the licence dialog must end the program before any wizard step shows.
            Assert.False(report.ContainsKey("wizard.step"));
            Assert.Equal("returned", report["main"]);
        }

        [Fact]
        public void SecondCopyExitsWhileTheFirstRuns()
        {
            string home = mRun.NewHome();
            using (Process first = mRun.Launch("RALVOVIA.Times.exe", "", home))
            {
                try
                {
                    // The lock is looked for under TMPDIR. The loop waits at most 300 × 100 ms =
                    // 30 s for the first copy to create it, and goes on even if it never appears.
                    string lockFile = Path.Combine(home, "tmp", "RALVOVIA.Times.instance.lock");
                    for (int i = 0; i < 300 && !File.Exists(lockFile); i++)
                        Thread.Sleep(100);
                    using (Process second = mRun.Launch("RALVOVIA.Times.exe", "", home))
                    {
                        // The second copy must exit within 60 s with code 0 while sharing the
                        // first's home.
                        Assert.True(second.WaitForExit(60000));
                        Assert.Equal(0, second.ExitCode);
                    }
                    Assert.False(first.HasExited);
                }
                finally
                {
                    // The first copy is killed in every case, so it never outlives the test.
                    first.Kill();
                    first.WaitForExit();
                }
            }
        }
    }
}
