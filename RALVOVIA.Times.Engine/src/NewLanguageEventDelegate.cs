using System;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Delegate type representing an event that occurs when a new language has been added to the database.
    /// </summary>
    /// <param name="code">Language 2 -character ISO code.</param>
    /// <param name="description">Language description.</param>
    public delegate void NewLanguageEventDelegate(string code, string description);
}
