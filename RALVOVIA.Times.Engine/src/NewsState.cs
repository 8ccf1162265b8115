namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Enumeration describing the state of a news regarding the user.
    /// </summary>
    public enum NewsState
    {
        /// <summary>
        /// New news.
        /// </summary>
        New,
        /// <summary>
        /// News already browsed.
        /// </summary>
        Browsed
    }
}
