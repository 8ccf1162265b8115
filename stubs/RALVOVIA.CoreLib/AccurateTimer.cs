// Stand-in for the maker's shared library RALVOVIA.CoreLib (not in the repo): a timer the engine
// starts and stops around the database opening; it measures the elapsed time.
using System.Diagnostics;

namespace RALVOVIA.CoreLib
{
    public static class AccurateTimer
    {
        private static readonly Stopwatch mWatch = new Stopwatch();

        public static void Start()
        {
            mWatch.Reset();
            mWatch.Start();
        }

        public static void Stop()
        {
            mWatch.Stop();
            Debug.WriteLine("AccurateTimer: " + mWatch.ElapsedMilliseconds + " ms");
        }
    }
}
