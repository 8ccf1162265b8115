/*
 * Shared constants; -1 marks an absent index or id in both.
 */
namespace RALVOVIA.NewsAgent.NewsEngine {
	public static class CST {
		public const int NULL_INDEX = -1;
		public const int NULL_ID = -1;
		public const string PRODUCT_ID = "times2006";
	}
}
