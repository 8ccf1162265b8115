namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Enumeration describing various type of channel.
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// Unknown channel.
        /// </summary>
        Unknown,
        /// <summary>
        /// RSS channel.
        /// </summary>
        RSS,
        /// <summary>
        /// Atom channel.
        /// </summary>
        Atom,
        /// <summary>
        /// RDF channel.
        /// </summary>
        RDF
    }
}
