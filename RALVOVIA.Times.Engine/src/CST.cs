namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Defines constants specific to the engine.
    /// </summary>
    public static class CST
    {
        /// <summary>
        /// Null integer value.
        /// </summary>
        public const int NULL_ID = -1;
        /// <summary>
        /// Null value of an index.
        /// </summary>
        public const int NULL_INDEX = -1;
        /// <summary>
        /// Product-specific. Prefix of all pre-configured sections id.
        /// </summary>
        public const string PRODUCT_ID = "timesPPC_";

        /// <summary>
        /// The default maximum enclosure size in MB.
        /// </summary>
        public const int DEFAULT_MAX_ENCLOSURE_SIZE = 10;

        /// <summary>
        /// Constant value representing a number for an undefinded numeric value.
        /// </summary>
        public const int UNDEFINDED_VALUE = -1;
    }
}
