// Stand-in for the maker's network helper library (RALVOVIA.Net.Util), which is not in the repo:
// the members the project calls, written from their callers, for a desktop under Mono.
using System.Diagnostics;

namespace RALVOVIA.Net.Util
{
    public static class NetUtil
    {
        /// <summary>Opens the link with the desktop's URL handler.</summary>
        public static void StartHyperlink(string url)
        {
            Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
        }
    }
}
