/*
 * Nine named positions combining a vertical band (top, bottom, middle) with horizontal placement.
 */
namespace RALVOVIA.Times
{
    public enum Alignment
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomCenter = 4,
        BottomRight = 5,
        MiddleLeft = 6,
        MiddleCenter = 7,
        MiddleRight = 8
    }
}
