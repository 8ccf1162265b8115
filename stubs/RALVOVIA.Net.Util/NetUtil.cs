// Stand-in for the maker's network helper library (RALVOVIA.Net.Util), which is not in the repo:
// the members the project calls, written from their callers, for a desktop under Mono.
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace RALVOVIA.Net.Util
{
    public static class NetUtil
    {
        /// <summary>Opens the link, or a file (its device path's backslashes made the desktop's slashes), with the desktop's opener.</summary>
        public static void StartHyperlink(string url)
        {
            if (url.IndexOf("://") < 0)
                url = url.Replace('\\', '/');
            Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
        }

        /// <summary>True when a network interface with an address is up (the loopback one serves local servers).</summary>
        public static bool IsNetworked()
        {
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus == OperationalStatus.Down || ni.OperationalStatus == OperationalStatus.NotPresent)
                        continue;
                    if (ni.GetIPProperties().UnicastAddresses.Count > 0)
                        return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>A desktop has no ActiveSync cradle: never connected through it.</summary>
        public static bool IsActiveSyncConnection()
        {
            return false;
        }
    }
}
