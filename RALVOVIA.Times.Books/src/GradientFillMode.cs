namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Modes de remplissage dégradés supportés.
	/// </summary>
	internal enum GradientFillMode
	{
		/// <summary>
		/// RectangleHorizonal is 0, so it is the default for an unset field.
		/// </summary>
		RectangleHorizonal,
		RectangleVertical
	}
}
