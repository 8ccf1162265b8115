using System.Drawing;
using RALVOVIA.Books;
using RALVOVIA.Times.Engine;

namespace RALVOVIA.Times.Books
{
    /// <summary>
    /// One row of the bookmarks book: the bookmarked news title, its date and original channel, and
    /// the bookmark's note when Options.DisplayBookmarkNote is set. The bookmark keeps its own copy
    /// of the title, so the row stays readable after the news is gone.
    /// </summary>
    public class BookmarkFragment : MultiFragment
    {
        Bookmark mBookmark;

        public BookmarkFragment(MultiFragment container, Bookmark bookmark)
            : base(container)
        {
            this.mBookmark = bookmark;

            Book book = this.Book;

            new Html(this, bookmark.Title.Trim() == "" ? Resources.NoTitle : bookmark.Title, Fonts.NewsFontGroup, true, ParagraphAlignment.Left);
            new NewsDateAuthorFragment(this, bookmark.CreationDate, bookmark.OriginalChannelName, ParagraphAlignment.Left);
            if (Options.DisplayBookmarkNote && bookmark.Note.Trim() != "")
                new Html(this, bookmark.Note, Fonts.NewsFontGroup, false, ParagraphAlignment.Left);

            // Widened to the full page so the whole row reacts to a click.
            Rectangle r = this.Rectangle;
            r.X = book.PageRectangle.X;
            r.Width = book.PageRectangle.Width;
            this.Rectangle = r;

            book.Region.AddVerticalSpace(book.Region.PageHeight * 4 / 294);
        }

        public Bookmark Bookmark
        {
            get { return mBookmark; }
        }

        public override bool Selectable
        {
            get { return true; }
        }

        public override bool Splittable
        {
            get { return false; }
        }
    }
}
