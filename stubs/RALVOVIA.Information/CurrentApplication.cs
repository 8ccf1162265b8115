// Stand-in for the maker's device information library RALVOVIA.Information (not in the repo):
// tells whether another copy of the running program is up. The first copy holds a lock on a file
// in the temp folder for as long as it runs; a later copy finds the lock taken.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace RALVOVIA.Information
{
    public static class CurrentApplication
    {
        private static FileStream mLock;

        public static bool IsInstanceRunning()
        {
            if (mLock != null)
                return false;

            Assembly entry = Assembly.GetEntryAssembly();
            string name = entry != null ? entry.GetName().Name : Process.GetCurrentProcess().ProcessName;
            string path = Path.Combine(Path.GetTempPath(), name + ".instance.lock");
            FileStream fs = null;
            try
            {
                fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                fs.Lock(0, 1);
                mLock = fs;
                return false;
            }
            catch (IOException)
            {
                if (fs != null)
                    fs.Dispose();
                return true;
            }
        }
    }
}
