/*
 * Groups front-page description text with an optional image: if one is given, it is added first,
 * right-aligned with its URL, and the Html text follows it.
 */
using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
    public class FrontpageNewsFragment : MultiFragment
    {
        public FrontpageNewsFragment(MultiFragment container, string text, Image image, string imageUrl, FontGroup fontGroup)
            : base(container)
        {
            if (image != null)
            {
                new NewsImage(this, image, ImageAlignment.Right, imageUrl);
            }
            new Html(this, text, fontGroup);
        }
    }
}
