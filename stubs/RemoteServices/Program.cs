// Stand-in server for the remote services the Times engine calls (licence and information SOAP service,
// Syndic8 XML-RPC, Bloglines listsubs, section header images): RemoteServices <port> <data folder>.
// The programs reach it as their HTTP proxy; see Server.cs.
using System;
using System.Threading;

namespace RemoteServices
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: RemoteServices <port> <data folder>");
                return 1;
            }
            using (Server server = new Server(port, args[1]))
            {
                Console.WriteLine("RemoteServices: proxy 127.0.0.1:" + port + ", data " + server.DataFolder);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
