namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Represents the current state of an enclosure that can be online.
    /// </summary>
    public enum DownloadedState
    {
        /// <summary>
        /// The enclosure has not been downloaded.
        /// </summary>
        NotDownloaded,
        /// <summary>
        /// The enclosure is currently being downloaded.
        /// </summary>
        Downloading,
        /// <summary>
        /// The enclosure is downloaded.
        /// </summary>
        Downloaded
    }

}
