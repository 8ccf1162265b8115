using System;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Delegate type representing an event that occurs when an update of the database has changed 
    /// one or many sections.
    /// </summary>
    public delegate void SectionListChangedDelegate();
}
