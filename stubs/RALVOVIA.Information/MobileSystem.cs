// Stand-in for the maker's device information library RALVOVIA.Information (not in the repo):
// this machine stands in for the device, reporting a Windows Mobile (Pocket PC) platform with
// OS major version 5.
using System;
using System.Net.NetworkInformation;

namespace RALVOVIA.Information
{
    public enum Platform
    {
        Unknown,
        MobileWindows,
        Smartphone,
    }

    public static class MobileSystem
    {
        private static readonly OperatingSystem mOperatingSystem =
            new OperatingSystem(PlatformID.WinCE, new Version(5, 1, 0, 0));

        public static OperatingSystem OperatingSystem
        {
            get { return mOperatingSystem; }
        }

        public static Platform GetPlatform()
        {
            return Platform.MobileWindows;
        }

        /// <summary>A stable id for this machine: the first network adapter's address, else the host name.</summary>
        public static string GetDeviceID()
        {
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    string mac = ni.GetPhysicalAddress().ToString();
                    if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac.Length > 0 && mac.Trim('0').Length > 0)
                        return mac;
                }
            }
            catch
            {
            }
            return Environment.MachineName;
        }
    }
}
