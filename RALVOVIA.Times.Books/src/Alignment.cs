/*
 * Lists nine placements, pairing top, middle or bottom with left, center or right.
 */
namespace RALVOVIA.Times.Books
{
	/// <summary>
	/// Alignement
	/// </summary>
	public enum Alignment
	{
		TopLeft,
		TopCenter,
		TopRight,

		BottomLeft,
		BottomCenter,
		BottomRight,

		MiddleLeft,
		MiddleCenter,
		MiddleRight
	}
}
