/*
 * Places an image in the book's layout region when it is constructed and draws it at its natural
 * size. The region provides a slot that includes margins, w on the right for left alignment or on
 * the left for right alignment and h above and below. Those margins are then removed so the
 * fragment's rectangle covers only the image.
 */
using System.Drawing;

namespace RALVOVIA.Books
{
    public class ImageFragment : Fragment
    {
        private Image mImage;

        public ImageFragment(MultiFragment container, Image image, ImageAlignment alignment)
            : base(container)
        {
            mImage = image;
            Book book = Book;
            // Margins scale with the page: w is 5/226 of the page width and h is 2/294 of its
            // height, e.g. a page 452 wide and 588 high gives w 10 and h 4.
            float w = book.Region.PageWidth * 5 / 226;
            float h = book.Region.PageHeight * 2 / 294;
            RectangleF rect;
            switch (alignment)
            {
                case ImageAlignment.Left:
                    rect = book.Region.GetLeftAlignedRectangle(mImage.Width + w, mImage.Height + 2.0f * h);
                    rect.Width -= w;
                    break;
                case ImageAlignment.Center:
                    rect = book.Region.GetTextRectangle(mImage.Height + 2.0f * h);
                    rect.X += (rect.Width - mImage.Width) / 2;
                    rect.Width = mImage.Width;
                    break;
                case ImageAlignment.Right:
                    rect = book.Region.GetRightAlignedRectangle(mImage.Width + w, mImage.Height + 2.0f * h);
                    rect.X += w;
                    rect.Width -= w;
                    break;
                // Any other alignment gets no slot from the region.
                default:
                    rect = Rectangle.Empty;
                    break;
            }
            rect.Y += h;
            rect.Height -= 2.0f * h;
            RectangleF = rect;
        }

        public override void Dispose()
        {
            if (mImage != null)
                mImage.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Drawn at the image's own size from the rectangle's top-left corner, after the base class
        /// has drawn any selection outline.
        /// </summary>
        public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
        {
            base.Draw(g, clipRect, verticalOffset);

            Rectangle rect = Rectangle;
            rect.Offset(0, verticalOffset);
            g.DrawImage(mImage, rect.X, rect.Y);
        }

        /// <summary>
        /// Returns 0 and leaves the image where it is.
        /// </summary>
        public override float PageOverflow(float newPageY)
        {
            return 0.0f;
        }

    }
}
