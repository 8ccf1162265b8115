namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Represents a news sort order.
    /// </summary>
    public enum NewsSortOrder
    {
        /// <summary>
        /// News are displayed in a chronological (recent to former/email) order.
        /// </summary>
        NewestFirst,
        /// <summary>
        /// News are displayed in reserve order (former to recent/news paper) order.
        /// </summary>
        OldestFirst
    }
}
