// Stand-in for Syndic8's XML-RPC feed directory (the engine's Syndic8Service): syndic8.FindFeeds answers the
// ids of the catalogue's feeds whose name, address or description hold every word of the pattern;
// syndic8.GetFeedInfo answers the asked fields of those feeds. The catalogue is <data>/feeds.txt:
// id TAB sitename TAB dataurl TAB description a line, '#' starts a comment line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace RemoteServices
{
    /// <summary>
    /// Unlike Syndic8's public directory, which offers more methods, this one answers only
    /// FindFeeds and GetFeedInfo and sends a fault with code 1 for any other call. It reads its
    /// whole catalogue file again on every call, so changes to the file apply to the next request
    /// without a restart.
    /// </summary>
    sealed class Syndic8
    {
        private static readonly string[] Fields = { "feedid", "sitename", "dataurl", "description" };
        private readonly string file;

        public Syndic8(string file)
        {
            this.file = file;
        }

        public void Answer(HttpListenerContext context)
        {
            XElement call = XDocument.Load(context.Request.InputStream).Root;
            string method = (string)call.Element("methodName");
            List<XElement> args = call.Elements("params").Elements("param").Select(p => p.Element("value")).ToList();
            List<string[]> feeds = Catalogue();
            XElement answer;
            if (method == "syndic8.FindFeeds" && args.Count > 0)
            {
                string[] words = Scalar(args[0]).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                int limit = args.Count > 2 ? int.Parse(Scalar(args[2])) : int.MaxValue;
                int start = args.Count > 3 ? int.Parse(Scalar(args[3])) : 0;
                answer = Array(feeds
                    .Where(f => words.Length > 0 && words.All(w => string.Join(" ", f, 1, 3).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                    .OrderBy(f => int.Parse(f[0])).Skip(start).Take(limit)
                    .Select(f => new XElement("value", new XElement("int", f[0]))));
            }
            else if (method == "syndic8.GetFeedInfo" && args.Count > 0)
            {
                List<string> ids = Items(args[0]).Select(Scalar).ToList();
                List<string> fields = args.Count > 1 ? Items(args[1]).Select(Scalar).ToList() : Fields.ToList();
                answer = Array(ids.Select(id => feeds.FirstOrDefault(f => f[0] == id)).Where(f => f != null)
                    .Select(f => new XElement("value", new XElement("struct", fields.Where(Fields.Contains).Select(n => Member(f, n))))));
            }
            else
            {
                Send(context, new XElement("fault", new XElement("value", new XElement("struct",
                    new XElement("member", new XElement("name", "faultCode"), new XElement("value", new XElement("int", 1))),
                    new XElement("member", new XElement("name", "faultString"), new XElement("value", new XElement("string", "Unknown method or arguments: " + method)))))));
                return;
            }
            Send(context, new XElement("params", new XElement("param", answer)));
        }

        private static XElement Member(string[] feed, string field)
        {
            XElement value = field == "feedid" ? new XElement("int", feed[0]) : new XElement("string", feed[System.Array.IndexOf(Fields, field)]);
            return new XElement("member", new XElement("name", field), new XElement("value", value));
        }

        private List<string[]> Catalogue()
        {
            List<string[]> feeds = new List<string[]>();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] f = line.Split('\t');
                    int id;
                    if (f.Length == 4 && !line.StartsWith("#") && int.TryParse(f[0], out id))
                        feeds.Add(f);
                }
            return feeds;
        }

        /// <summary>A scalar value's text: its type element's, or its own when untyped (a string).</summary>
        private static string Scalar(XElement value)
        {
            XElement typed = value.Elements().FirstOrDefault();
            return (typed ?? value).Value.Trim();
        }

        private static IEnumerable<XElement> Items(XElement value)
        {
            return value.Elements("array").Elements("data").Elements("value");
        }

        private static XElement Array(IEnumerable<XElement> values)
        {
            return new XElement("value", new XElement("array", new XElement("data", values)));
        }

        private static void Send(HttpListenerContext context, XElement content)
        {
            Server.Send(context, 200, "text/xml", "<?xml version=\"1.0\"?>" + new XElement("methodResponse", content).ToString(SaveOptions.DisableFormatting));
        }
    }
}
