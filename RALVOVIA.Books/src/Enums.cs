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
		Left, Center, Justified, Right,
		Justify = Justified
	}

    /// <summary>
    /// Document word traits
    /// </summary>
	public enum WordTrait
	{
		/// <summary>
		/// Flag values, so traits may be combined.
		/// </summary>
		Normal = 0, Join = 0x1,
		/// <summary>
		/// A word that starts a new token: a Normal word, as Word's constructor names it.
		/// </summary>
		first = Normal
	}
}
