// Stand-in for the licence and information SOAP service (the engine's LanraRiaComm.ServerCommunications,
// document/literal at http://tempuri.org/). It always refuses: ActivateProduct never activates;
// GetNewLicense and GetLicenseInfo answer NotActivated with the evaluation days left, counted from the
// device's first query (kept in <data>/licences.txt: device id TAB licence guid TAB first query ticks);
// GetTimesInformationEx answers no update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace RemoteServices
{
    sealed class Licences
    {
        private const int EvaluationDays = 30;
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";
        private readonly string file;
        private readonly Dictionary<string, string[]> devices = new Dictionary<string, string[]>();

        public Licences(string file)
        {
            this.file = file;
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] f = line.Split('\t');
                    if (f.Length == 3)
                        devices[f[0]] = f;
                }
        }

        public void Answer(HttpListenerContext context)
        {
            XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
            string method = call.Name.LocalName;
            string[] device;
            switch (method)
            {
                case "GetNewLicense":
                    device = Device((string)call.Element(Tempuri + "deviceId"));
                    Reply(context, method, new XElement(Tempuri + "guid", device[1]), NotActivated("status"),
                        new XElement(Tempuri + "daysLeft", DaysLeft(device)), new XElement(Tempuri + "creationDate", device[2]));
                    break;
                case "GetLicenseInfo":
                    device = Device((string)call.Element(Tempuri + "deviceId"));
                    Reply(context, method, NotActivated("status"),
                        new XElement(Tempuri + "daysLeft", DaysLeft(device)), new XElement(Tempuri + "creationDate", device[2]));
                    break;
                case "ActivateProduct":
                    Reply(context, method, NotActivated("ActivateProductResult"));
                    break;
                case "GetTimesInformationEx":
                    Reply(context, method);  // no GetTimesInformationExResult: the client reads null, no update
                    break;
                default:
                    Server.Send(context, 500, "text/xml; charset=utf-8", Envelope(new XElement(Soap + "Fault",
                        new XElement("faultcode", "soap:Client"), new XElement("faultstring", "Unknown method " + method))));
                    break;
            }
        }

        private static XElement NotActivated(string name)
        {
            return new XElement(Tempuri + name, "NotActivated");
        }

        private static int DaysLeft(string[] device)
        {
            double used = (DateTime.Now - new DateTime(long.Parse(device[2]))).TotalDays;
            return Math.Max(0, EvaluationDays - (int)used);
        }

        /// <summary>The device's record, made on its first query.</summary>
        private string[] Device(string deviceId)
        {
            deviceId = (deviceId ?? "").Replace('\t', ' ').Replace('\n', ' ');
            lock (devices)
            {
                string[] device;
                if (!devices.TryGetValue(deviceId, out device))
                {
                    device = new[] { deviceId, Guid.NewGuid().ToString(), DateTime.Now.Ticks.ToString() };
                    devices[deviceId] = device;
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.AppendAllText(file, string.Join("\t", device) + "\n");
                }
                return device;
            }
        }

        private static void Reply(HttpListenerContext context, string method, params XElement[] values)
        {
            Server.Send(context, 200, "text/xml; charset=utf-8", Envelope(new XElement(Tempuri + (method + "Response"), values)));
        }

        private static string Envelope(XElement body)
        {
            XElement envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting);
        }
    }
}
