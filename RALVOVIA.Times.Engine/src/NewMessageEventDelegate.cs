using System;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Delegate type representing an event that occurs when an update of the database has received a new message.
    /// </summary>
    public delegate void NewMessageEventDelegate(string message);
}
