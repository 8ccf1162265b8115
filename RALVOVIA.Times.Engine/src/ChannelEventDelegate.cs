using System;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Delegate type representing an event that occurs when the currently viewed channel has changed.
    /// </summary>
    public delegate void ChannelEventDelegate(NewsChannel sender, bool changed);
}
