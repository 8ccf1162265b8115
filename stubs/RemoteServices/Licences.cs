// Stand-in for the licence and information SOAP service (the engine's LanraRiaComm.ServerCommunications,
// document/literal at http://tempuri.org/). It always refuses: ActivateProduct never activates;
// GetNewLicense (a new licence guid each call) and GetLicenseInfo answer NotActivated with no evaluation day
// left and a creation date of 0 ticks, so a program that reaches it sees an expired trial;
// GetTimesInformationEx answers no update. Nothing is kept.
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace RemoteServices
{
    sealed class Licences
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        public void Answer(HttpListenerContext context)
        {
            XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
            string method = call.Name.LocalName;
            switch (method)
            {
                case "GetNewLicense":
                    Reply(context, method, new XElement(Tempuri + "guid", Guid.NewGuid().ToString()), NotActivated("status"),
                        new XElement(Tempuri + "daysLeft", 0), new XElement(Tempuri + "creationDate", 0));
                    break;
                case "GetLicenseInfo":
                    Reply(context, method, NotActivated("status"),
                        new XElement(Tempuri + "daysLeft", 0), new XElement(Tempuri + "creationDate", 0));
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
