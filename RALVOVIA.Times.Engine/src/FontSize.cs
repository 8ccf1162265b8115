namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Represents possible font size for the text to display.
    /// </summary>
    public enum FontSize
    {
        /// <summary>
        /// The smallest font size.
        /// </summary>
        Smallest,
        /// <summary>
        /// A smaller font size.
        /// </summary>
        Smaller,
        /// <summary>
        /// The normal font size.
        /// </summary>
        Normal,
        /// <summary>
        /// A bigger font.
        /// </summary>
        Bigger,
        /// <summary>
        /// The biggest font.
        /// </summary>
        Biggest
    }
}
