namespace RALVOVIA.Books 
{
    /// <summary>
    /// Document alignment
    /// </summary>
	public enum ImageAlignment
	{
		Left, Center, Right
	}

    /// <summary>
    /// Document paragraph alignment
    /// </summary>
	public enum ParagraphAlignment
	{
		Left, Center, Justified
	}

    /// <summary>
    /// Document word traits
    /// </summary>
	public enum WordTrait
	{
		/// <summary>
		/// Flag values, so traits may be combined.
		/// </summary>
		None = 0, GluedToPreviousWord = 0x1
	}
}
