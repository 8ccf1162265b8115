// Stand-in for the maker's shared library RALVOVIA.CoreLib (not in the repo): the network settings
// the programs share (request timeout and proxy), kept in the registry like the engine's Options
// (HKCU\Software\Ixtemex\ApplicationOptions).
using System;
using Microsoft.Win32;

namespace RALVOVIA.CoreLib
{
    public static class ApplicationOptions
    {
        private const string Key = @"Software\Ixtemex\ApplicationOptions";

        /// <summary>Milliseconds a web request may take.</summary>
        public static int HttpWebRequestTimeout
        {
            get { return Convert.ToInt32(GetOption("HttpWebRequestTimeout", 60000)); }
            set { SetOption("HttpWebRequestTimeout", value); }
        }

        public static bool UseProxy
        {
            get { return Convert.ToBoolean(GetOption("UseProxy", false)); }
            set { SetOption("UseProxy", value); }
        }

        public static string ProxyUrl
        {
            get { return Convert.ToString(GetOption("ProxyUrl", String.Empty)); }
            set { SetOption("ProxyUrl", value ?? String.Empty); }
        }

        public static int ProxyPort
        {
            get { return Convert.ToInt32(GetOption("ProxyPort", 80)); }
            set { SetOption("ProxyPort", value); }
        }

        public static string ProxyUserId
        {
            get { return Convert.ToString(GetOption("ProxyUserId", String.Empty)); }
            set { SetOption("ProxyUserId", value ?? String.Empty); }
        }

        public static string ProxyPassword
        {
            get { return Convert.ToString(GetOption("ProxyPassword", String.Empty)); }
            set { SetOption("ProxyPassword", value ?? String.Empty); }
        }

        public static string ProxyDomain
        {
            get { return Convert.ToString(GetOption("ProxyDomain", String.Empty)); }
            set { SetOption("ProxyDomain", value ?? String.Empty); }
        }

        private static object GetOption(string key, object defaultValue)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key))
                return rk.GetValue(key, defaultValue);
        }

        private static void SetOption(string key, object value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key))
                rk.SetValue(key, value);
        }
    }
}
