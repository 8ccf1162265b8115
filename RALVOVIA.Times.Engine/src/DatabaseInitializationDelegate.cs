using System;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Delegate type representing a routine to call to report the progress of a task.
    /// </summary>
    public delegate void DatabaseInitializationDelegate(float progress);
}
