using System;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Delegate type representing a serious problem that occurs.
    /// </summary>
    public delegate void SeriousProblemDelegate();
}
