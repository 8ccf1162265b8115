using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using RALVOVIA.Times.Engine;
using Xunit;

namespace RALVOVIA.Tests.Engine
{
    /// <summary>NewsSession and Options are static: tests that start a session run one at a time.</summary>
    [CollectionDefinition("NewsSession", DisableParallelization = true)]
    public class NewsSessionCollection { }

    /// <summary>
    /// A NewsSession over a temporary folder (Options.Alien6Root). The engine's registry keys are
    /// put back as they were when the session ends, and requests to hosts other than this machine
    /// go to a closed local port, so nothing leaves the machine.
    /// </summary>
    public sealed class EngineSession : IDisposable
    {
        private static readonly string[] Keys = { @"Software\Ixtemex\Times", @"Software\Ixtemex\ApplicationOptions" };
        private readonly Dictionary<string, Dictionary<string, object>> mSaved = new Dictionary<string, Dictionary<string, object>>();
        public readonly string Root;

        public EngineSession()
        {
            foreach (string key in Keys)
            {
                var values = new Dictionary<string, object>();
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(key))
                    foreach (string name in rk.GetValueNames())
                        values[name] = rk.GetValue(name);
                mSaved[key] = values;
            }
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9/", true);
            Root = Path.Combine(Path.GetTempPath(), "times-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(Root);
            Options.Alien6Root = Root;
            NewsSession.Initialize();
            Assert.NotNull(NewsSession.Database);
        }

        /// <summary>Ends the session and starts a new one over the same folder, as a restart would.</summary>
        public void Restart()
        {
            NewsSession.Dispose();
            NewsSession.Initialize();
        }

        public void Dispose()
        {
            NewsSession.Dispose();
            foreach (string key in Keys)
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(key))
                {
                    foreach (string name in rk.GetValueNames())
                        if (!mSaved[key].ContainsKey(name))
                            rk.DeleteValue(name);
                    foreach (KeyValuePair<string, object> v in mSaved[key])
                        rk.SetValue(v.Key, v.Value);
                }
            try { Directory.Delete(Root, true); } catch { }
        }

        /// <summary>Waits until the condition holds, failing after 60 seconds.</summary>
        public static void WaitFor(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting at line " + line);
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits for the channel's refresh under way (or the next one) to be stored.</summary>
        public static NewsChannel WaitRefreshed(int channelId, DateTime after, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            NewsChannel c = null;
            WaitFor(() => (c = NewsSession.Database.GetRecord<NewsChannel>(channelId)).LastUpdated > after, line);
            return c;
        }
    }

    /// <summary>HttpListener on 127.0.0.1 serving what the test puts in Files (path -> content).</summary>
    public sealed class FeedServer : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly List<string> Requests = new List<string>();
        /// <summary>Paths sent slowly, 8 KB every 50 ms.</summary>
        public readonly HashSet<string> Slow = new HashSet<string>();
        public readonly string BaseUrl;
        /// <summary>When set, requests must carry these basic-auth credentials ("user:password").</summary>
        public string Credentials;

        /// <param name="anyHost">Also answers requests sent through it as a proxy (listens on every address).</param>
        public FeedServer(bool anyHost = false)
        {
            for (int port = 18700 + new Random().Next(800); ; port++)
            {
                try
                {
                    mListener.Prefixes.Clear();
                    mListener.Prefixes.Add((anyHost ? "http://*:" : "http://127.0.0.1:") + port + "/");
                    mListener.Start();
                    BaseUrl = "http://127.0.0.1:" + port + "/";
                    Port = port;
                    break;
                }
                catch (Exception) when (port < 19600) { }
            }
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public void Put(string path, string text)
        {
            lock (Files) Files[path] = Encoding.UTF8.GetBytes(text);
        }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext c;
                try { c = mListener.GetContext(); } catch { return; }
                new Thread(() => Answer(c)) { IsBackground = true }.Start();
            }
        }

        private void Answer(HttpListenerContext c)
        {
            {
                string path = c.Request.Url.AbsolutePath.TrimStart('/');
                byte[] body;
                lock (Files)
                {
                    Requests.Add(c.Request.Url.Host + "/" + path);
                    Files.TryGetValue(path, out body);
                }
                string auth = c.Request.Headers["Authorization"];
                if (Credentials != null && auth != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Credentials)))
                {
                    c.Response.StatusCode = 401;
                    c.Response.AddHeader("WWW-Authenticate", "Basic realm=\"test\"");
                }
                else if (body == null)
                    c.Response.StatusCode = 404;
                else
                {
                    c.Response.ContentType = path.EndsWith(".png") ? "image/png" : path.EndsWith(".html") ? "text/html" : "text/xml; charset=utf-8";
                    c.Response.ContentLength64 = body.Length;
                    try
                    {
                        for (int i = 0; i < body.Length; i += 8192)
                        {
                            c.Response.OutputStream.Write(body, i, Math.Min(8192, body.Length - i));
                            if (Slow.Contains(path)) Thread.Sleep(50);
                        }
                    }
                    catch { }
                }
                try { c.Response.Close(); } catch { }
            }
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
