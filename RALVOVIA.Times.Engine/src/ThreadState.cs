namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Represents the different state of a Thread too.
    /// </summary>
    public enum ThreadState
    {
        /// <summary>
        /// Aborted thread.
        /// </summary>
        Aborted,
        /// <summary>
        /// Runnning thread.
        /// </summary>
        Running,
        /// <summary>
        /// Stopped thread.
        /// </summary>
        Stopped,
        /// <summary>
        /// Suspended thread.
        /// </summary>
        Suspended,
        /// <summary>
        /// Thread that is gonna start
        /// </summary>
        Unstarted,
    }
}
