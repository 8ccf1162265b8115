/*
 * Defines a nine-position Alignment with two horizontal-only aliases, and an internal enum for
 * horizontal or vertical gradient fill direction.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.Versioning;

namespace RALVOVIA.Windows.Forms
{
	public enum Alignment
	{
		/// <summary>
		/// The values run top row, bottom row, then middle row, so numeric order is not vertical
		/// order.
		/// </summary>
		TopLeft,
		TopCenter,
		TopRight,
		BottomLeft,
		BottomCenter,
		BottomRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		// Horizontal-only names, vertically centred like DrawString's StringAlignment overload.
		Left = MiddleLeft,
		Center = MiddleCenter,
	}

	internal enum GradientFillMode
	{
		RectangleHorizonal,
		RectangleVertical,
	}
}
