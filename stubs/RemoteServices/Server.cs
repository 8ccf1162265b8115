// Stand-in server for the remote services the Times engine calls. The programs reach it through their proxy
// setting, so requests come in proxy form (absolute URI); the path picks the service, whatever the host:
//   .../ServerCommunications.asmx  licence and information SOAP service (Licences.cs)
//   /xmlrpc.php                    Syndic8 XML-RPC feed search (Syndic8.cs)
//   /listsubs                      Bloglines subscriptions: <data>/bloglines/<e-mail>.opml, Basic auth checked
//                                  against <data>/bloglines/users.txt (e-mail TAB password a line)
//   /timesData/...                 section header images: the PNG files under <data>/timesData/
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace RemoteServices
{
    /// <summary>
    /// Unlike the public services, each on its own host and open to remote clients, this one server
    /// answers all of them on a single port and picks the service by the request path alone,
    /// whatever host a proxy-form request names. It sends 403 to any caller that is not on this
    /// machine. It reads the Bloglines users, the OPML files and the header PNGs from files under
    /// the data folder each time a request asks for them.
    /// </summary>
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Licences licences;
        private readonly Syndic8 syndic8;
        public readonly string DataFolder;

        public Server(int port, string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            licences = new Licences();
            syndic8 = new Syndic8(Path.Combine(DataFolder, "feeds.txt"));
            // Mono's listener only takes a proxy-form request whose host matches a prefix, so the prefix is the
            // wildcard one (it listens on every interface); Answer serves callers on this machine only.
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Name = "RemoteServices";
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }  // closed
                ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                HttpListenerRequest request = context.Request;
                if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address))
                {
                    Send(context, 403, "text/plain", "This machine only.");
                    return;
                }
                Uri uri = request.RawUrl.StartsWith("/") ? new Uri("http://" + request.Headers["Host"] + request.RawUrl) : new Uri(request.RawUrl);
                Console.WriteLine(request.HttpMethod + " " + uri);
                string path = Uri.UnescapeDataString(uri.AbsolutePath);
                if (path.EndsWith("/ServerCommunications.asmx", StringComparison.OrdinalIgnoreCase))
                    licences.Answer(context);
                else if (path == "/xmlrpc.php")
                    syndic8.Answer(context);
                else if (path == "/listsubs")
                    Bloglines(context);
                else if (path.StartsWith("/timesData/"))
                    Image(context, path.Substring("/timesData/".Length));
                else
                    Send(context, 404, "text/plain", "Not found.");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                try { Send(context, 500, "text/plain", e.Message); }
                catch (Exception) { }
            }
        }

        private void Bloglines(HttpListenerContext context)
        {
            string user = null, password = null;
            string authorization = context.Request.Headers["Authorization"];
            if (authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                int colon = pair.IndexOf(':');
                if (colon > 0)
                {
                    user = pair.Substring(0, colon);
                    password = pair.Substring(colon + 1);
                }
            }
            string folder = Path.Combine(DataFolder, "bloglines");
            string known;
            if (user == null || user.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || user.Contains("..")
                || !Users(Path.Combine(folder, "users.txt")).TryGetValue(user, out known) || known != password
                || !File.Exists(Path.Combine(folder, user + ".opml")))
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Bloglines RPC\"");
                Send(context, 401, "text/plain", "Wrong e-mail or password.");
                return;
            }
            Send(context, 200, "text/xml; charset=utf-8", File.ReadAllBytes(Path.Combine(folder, user + ".opml")));
        }

        private static Dictionary<string, string> Users(string file)
        {
            Dictionary<string, string> users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] f = line.Split('\t');
                    if (f.Length == 2 && !line.StartsWith("#"))
                        users[f[0]] = f[1];
                }
            return users;
        }

        private void Image(HttpListenerContext context, string name)
        {
            string root = Path.Combine(DataFolder, "timesData") + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(root + name.Replace('/', Path.DirectorySeparatorChar));
            if (file.StartsWith(root) && file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) && File.Exists(file))
                Send(context, 200, "image/png", File.ReadAllBytes(file));
            else
                Send(context, 404, "text/plain", "Not found.");
        }

        internal static void Send(HttpListenerContext context, int status, string contentType, string body)
        {
            Send(context, status, contentType, new UTF8Encoding(false).GetBytes(body));
        }

        internal static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
