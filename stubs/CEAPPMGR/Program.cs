// Stand-in for ActiveSync's application manager (CEAPPMGR.EXE), the host the Times installer starts with
// /SilentInstall "<settings file>" to put the program's CABs on the device. There is no device here: it
// appends the settings file it was started with to CEAPPMGR.log beside itself and exits.
using System;
using System.IO;

namespace CEAPPMGR
{
    static class Program
    {
        static int Main(string[] args)
        {
            int i = Array.FindIndex(args, a => string.Equals(a, "/SilentInstall", StringComparison.OrdinalIgnoreCase));
            if (i < 0 || i + 1 >= args.Length)
            {
                Console.Error.WriteLine("usage: CEAPPMGR /SilentInstall <settings file>");
                return 1;
            }
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CEAPPMGR.log");
            File.AppendAllText(log, "SilentInstall " + args[i + 1] + Environment.NewLine);
            Console.WriteLine("SilentInstall " + args[i + 1]);
            return 0;
        }
    }
}
