using RALVOVIA.Times;
using System.Windows.Forms;

namespace RALVOVIA.Times
{
    /// <summary>
    /// GradientFillMode specifies the orientation of the Gradient.
    /// </summary>
    internal enum GradientFillMode
    {
        // Horizontal Gradient.
        RectangleHorizonal = 0,

        // Vertical Gradient.
        RectangleVertical = 1
    }
}
