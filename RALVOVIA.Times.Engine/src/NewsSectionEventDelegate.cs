using System;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Delegate type representing an event that occurs when the content of a section has changed 
    /// (i.e an update has been performned on this section).
    /// </summary>
    /// <param name="sender">Section that actually changed.</param>
    /// <param name="newProgress">New progress status of the update mechanism.</param>
    /// <param name="imageProgress">New progress status of the image download.</param>
    /// <param name="filesProgress">New progress status of the enclosure download.</param>
    public delegate void NewsSectionEventDelegate(NewsSection sender, float newProgress, float imageProgress, float filesProgress);
}
