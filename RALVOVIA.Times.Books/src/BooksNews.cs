/*
 * Lays out news for the newspaper view. A full item shows an image, title, date and author,
 * description and enclosures. A headline is a single bulleted line. An enclosure row shows a file
 * icon, size and download progress, and two books host a single news item or all bookmarks. The
 * news fragments keep only the news id and reload the record from NewsSession.Database when they
 * need current state, so drawing reflects read and bookmark changes made elsewhere. The "new"
 * badge clears and the record is saved as browsed once drawing has seen both edges of a full item,
 * or when a headline's badge strip is clicked. FrontPageInfo walks the sorted news as a circular
 * pointer that favours unread items and keeps a bounded history for going back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using RALVOVIA.Times.Engine;
using RALVOVIA.Books;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Books
{
    /// <summary>
    /// Full news item; its children are laid out in the constructor through the book's shared
    /// region, in the order they appear on the page.
    /// </summary>
    public class NewsFragment : MultiFragment,
                                IMarkAsRead,
                                IBookmarkable,
                                IEmailable,
                                IMenuAction
    {
        int mNewsId;
        /// <summary>
        /// Width of a right-aligned image, so the badges are drawn to its left instead of over it.
        /// </summary>
        int mNewIconRightOffset = 0;
        bool mDrawNewIcon;
        /// <summary>
        /// This flag and the next record whether the item's top and bottom edges have each fallen
        /// inside a drawn clip rectangle; both start true when the news is already browsed.
        /// </summary>
        bool mNewsTopIsBrowsed;
        bool mNewsEndIsBrowsed;
        bool mDrawBookmark;

        public NewsFragment(MultiFragment container, News news)
            : base(container)
        {
            this.mNewsId = news.Id;
            this.mNewsTopIsBrowsed = mNewsEndIsBrowsed = news.Browsed;
            // The new badge shows only for unread news without a bookmark; the bookmark takes its
            // place.
            this.mDrawNewIcon = news.Bookmarked==0 && !news.Browsed;
            this.mDrawBookmark = news.Bookmarked > 0;

            Book book = this.Book;
            BookRegion region = book.Region;
            region.GotoClearLine();

            EmbeddedImageEnclosure e1 = news.FirstImage;
            if (e1 != null && e1.Image != null)
            {
                ImageFragment imgframe = new NewsImage(this, e1.Image, book.ImageAlignment, e1.Url);
                if (book.ImageAlignment == ImageAlignment.Right)
                    this.mNewIconRightOffset = imgframe.Rectangle.Width;
                    
                // Each item with an image flips the book's ImageAlignment, so successive items
                // alternate sides; items without an image leave it unchanged.
                book.ImageAlignment = (book.ImageAlignment == ImageAlignment.Left)  //  Alternate image side
                        ? ImageAlignment.Right : ImageAlignment.Left;
            }
                    
            new NewsTitleFragment(this, news, Fonts.NewsTitleFontGroup);
            // The author is passed as empty text when Options.ShowNewsAuthors is off.
            new NewsDateAuthorFragment(this, news.PubDate, Options.ShowNewsAuthors ? news.Author : "", ParagraphAlignment.Left);
            new Html(this, news.Description, Fonts.NewsFontGroup);

            List<Enclosure> enclosures = news.Enclosures;
            if(enclosures.Count > 0)
            {
                // Three quarters of the regular news font size, scaled from 96 dpi: a size of 12
                // at 192 dpi gives 18 above and below the enclosures heading.
                float offset = Fonts.NewsFontGroup.Regular.Size * 3f / 4f
                                        * book.GraphicsForMeasurements.DpiX / 96f;
                
                region.AddVerticalSpace(offset);
                new Html(this, Resources.Enclosures, Fonts.NewsFontGroup, true, ParagraphAlignment.Right);
                region.AddVerticalSpace(offset);

                foreach (Enclosure enclosure in enclosures)
                    new EnclosureFragment(this, enclosure);
            }
        }

        public int NewsId
        {
            get
            {
                return this.mNewsId;
            }
        }

        public override void Draw(Graphics g, System.Drawing.Rectangle clipRect,
                                  int verticalOffset)
        {
            // Rechecks the record before drawing, so news marked read elsewhere loses its badge;
            // once false the flag is not reloaded.
            if (this.mDrawNewIcon)
            {
                News news = this.News;
                this.mDrawNewIcon = news != null && !news.Browsed;
            }

            if (this.mDrawNewIcon)
            {
                // Low-resolution image up to 144 dpi, VGA image above.
                Image newsBig = (g.DpiY <= 144) ? Medias.BigNew
                                                : Medias.BigNewVga;
                System.Drawing.Rectangle r1 = this.Rectangle;
                    r1.Offset(0, verticalOffset);
                // The badge sits at the top-right corner, left of any right-aligned image.
                g.DrawImage(newsBig,
                                    r1.Left + r1.Width - newsBig.Width - this.mNewIconRightOffset - 1,
                                    r1.Top);
            }

            if(this.mDrawBookmark)
            {
                Image bmp = (g.DpiY <= 144) ? Resources.Bookmark
                                            : Resources.BookmarkVGA;
                System.Drawing.Rectangle r1 = this.Rectangle;
                r1.Offset(0, verticalOffset);
                // Drawn at the same spot as the new badge; the constructor and the Bookmarked
                // setter keep the two flags from both being true.
                g.DrawImage(bmp,
                                    r1.Left + r1.Width - bmp.Width - this.mNewIconRightOffset - 1,
                                    r1.Top);
            }

            base.Draw(g, clipRect, verticalOffset);

            // The read test compares the stored Rectangle with clipRect: an item with top 100 and
            // bottom 900 counts as read after one or more draws whose clips contained 100 and 900.
            // Exceptions here are swallowed so drawing still completes.
            try
            {
                if (this.mDrawNewIcon)
                {
                    if (this.Rectangle.Top >= clipRect.Top && this.Rectangle.Top <= clipRect.Bottom)
                        this.mNewsTopIsBrowsed = true;

                    if (this.Rectangle.Bottom >= clipRect.Top && this.Rectangle.Bottom <= clipRect.Bottom)
                        this.mNewsEndIsBrowsed = true;

                    if (this.mNewsTopIsBrowsed && this.mNewsEndIsBrowsed)
                        this.MarkAsRead();
                }
            }
            catch
            {
            }
        }

        public override bool Splittable
        {
            get
            {
                // A page break may fall inside the item unless it has at most one child or ends
                // with an image, title, date/author line or one-fragment Html; ending with an
                // enclosure allows it.
                if (this.Fragments.Count <= 1)
                    return false;

                Fragment lastFragment = this.Fragments[this.Fragments.Count - 1];
                
                if (lastFragment is ImageFragment)
                    return false;
                else if (lastFragment is NewsTitleFragment)
                    return false;
                else if (lastFragment is NewsDateAuthorFragment)
                    return false;
                else if (lastFragment is EnclosureFragment)
                    return true;
                else if (lastFragment is Html && (lastFragment as Html).Fragments.Count == 1)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Selecting the item selects only its first NewsTitleFragment child.
        /// </summary>
        public override void Select()
        {
            //  Select title only
            foreach (Fragment f in this.Fragments)
            {
                if (f is NewsTitleFragment)
                {
                    f.Select();
                    break;
                }
            }
        }

        public News News
        {
            get
            {
                try
                {
                    // Loads the record on every access; any exception gives null.
                    return NewsSession.Database.GetRecord<News>(mNewsId);
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Runs only while the badge shows, and clears the flag first so repeated calls are no-ops;
        /// then sets Browsed and saves with Update.
        /// </summary>
        void MarkAsRead()
        {
            if (!mDrawNewIcon)
                return;

            mDrawNewIcon = false;
            News news = News;
            if (news == null)
                return;

            news.Browsed = true;
            news.Update();
        }

        void IMarkAsRead.MarkAsRead()
        {
            MarkAsRead();
        }

        string IMarkAsRead.MenuText
        {
            get
            {
                return Resources.MarkNewsAsRead;
            }
        }

        public bool Bookmarked
        {
            get
            {
                return this.News.Bookmarked > 0;
            }

            // Writes 1 or 0 into the loaded record and updates the drawing flags; bookmarking
            // hides the new badge.
            set
            {
                this.News.Bookmarked = value ? (byte)1 : (byte)0;
                this.mDrawBookmark = value;
                if (value)
                    this.mDrawNewIcon = false;
            }
        }
    }

    /// <summary>
    /// One-line headline: a bullet, the news title, and a small bookmark or new badge at the right
    /// edge.
    /// </summary>
    public class NewsHeadline : MultiFragment,
                                IMarkAsRead,
                                IBookmarkable,
                                IEmailable,
                                IMenuAction
    {
        /// <summary>
        /// Width of "● " in the regular news font; the title is indented by it so the bullet drawn
        /// in Draw fits at its left.
        /// </summary>
        float mBigDotIndent;
        int mNewsId;
        bool mDrawNewIcon;
        bool mDrawBookmarkIcon;

        public NewsHeadline(MultiFragment container, News news)
            : base(container)
        {
            this.mNewsId = news.Id;
            this.mDrawBookmarkIcon = news.Bookmarked > 0;
            this.mDrawNewIcon = !news.Browsed && !this.mDrawBookmarkIcon;

            Book book = this.Book;
            
            this.mBigDotIndent = book.GraphicsForMeasurements.MeasureString(
                                                "● ", Fonts.NewsFontGroup.Regular)
                                                    .Width;
            //  Bullet width with padding

            BookRegion region = book.Region;
            // The shared LeftIndent is raised for the title and lowered by the same amount
            // afterwards.
            region.LeftIndent += this.mBigDotIndent;

            new Html(this, news.Title, Fonts.NewsFontGroup,
                     false, ParagraphAlignment.Left);
                
            region.LeftIndent -= this.mBigDotIndent;
                    
            //  Reassign right border
            Rectangle newsRect = this.Rectangle;
            // Full page width, so the badge strip at the right edge falls inside this fragment.
            newsRect.X = book.PageRectangle.X;
            newsRect.Width = book.PageRectangle.Width;
            this.Rectangle = newsRect;
        }

        public int NewsId
        {
            get
            {
                return this.mNewsId;
            }
        }

        public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
        {
            Rectangle r = this.Rectangle;
            r.Offset(0, verticalOffset);

            // The flags only turn from true to false here, based on a freshly loaded record; a
            // missing record clears both. The bookmark takes priority over the new badge.
            News news = this.News;
            if (this.mDrawBookmarkIcon)
                this.mDrawBookmarkIcon = news != null && news.Bookmarked > 0;

            if (this.mDrawNewIcon)
                this.mDrawNewIcon = news != null && !news.Browsed && !this.mDrawBookmarkIcon;
            
            if (this.mDrawBookmarkIcon)
            {
                Image bookmarkSmall = (g.DpiY <= 144) ? Medias.SmallBookmark
                                                      : Medias.SmallBookmarkVga;
                Rectangle bookmarkRect = r;
                bookmarkRect.X = bookmarkRect.Right - bookmarkSmall.Width;
                bookmarkRect.Width = bookmarkSmall.Width;
                bookmarkRect.Height = bookmarkSmall.Height;
                Utils.DrawImage(g, bookmarkSmall, bookmarkRect);
            }

            if (this.mDrawNewIcon)
            {
                Image newIconSmall = (g.DpiY <= 144) ? Medias.SmallNew
                                                     : Medias.SmallNewVga;
                Rectangle newRect = r;
                newRect.X = newRect.Right - newIconSmall.Width;
                newRect.Width = newIconSmall.Width;
                newRect.Height = newIconSmall.Height;
                // The new badge is raised 2 pixels above the row top.
                newRect.Y -= 2;
                Utils.DrawImage(g, newIconSmall, newRect);
            }

            // The bullet fills the space reserved by mBigDotIndent at the row's top-left.
            using (SolidBrush sb = new SolidBrush(Color.Black))
                g.DrawString("●", Fonts.NewsFontGroup.Regular, sb, r.X, r.Y);

            base.Draw(g, clipRect, verticalOffset);
        }

        public override void  Click(int x, int y)
        {
 	        // Clicks in a right-hand strip as wide as Medias.SmallNew mark the news read; clicks
 	        // elsewhere go to the base handling.
 	        if (x < (this.Rectangle.Right - Medias.SmallNew.Width))
            {
                base.Click(x, y);
                return;
            }

            this.MarkAsRead();
        }

        public override void DoClickAction()
        {
            // Opening a headline replaces the control's current book with a ChannelBook for this
            // news.
            NewspaperControl.Singleton.Book = new ChannelBook(NewsSession.Database.GetRecord<News>(this.mNewsId));
        }

        public override bool Selectable
        {
            get
            {
                return true;
            }
        }
        public override bool Splittable
        {
            get
            {
                return false;
            }
        }

        public News News
        {
            get
            {
                try
                {
                    return NewsSession.Database.GetRecord<News>(mNewsId);
                }
                catch
                {
                }
                
                return null;
            }
        }

        /// <summary>
        /// Same rule as the full item: acts only while the new badge shows, and saves Browsed with
        /// Update.
        /// </summary>
        void MarkAsRead()
        {
            if (!mDrawNewIcon)
                return;

            mDrawNewIcon = false;
            News news = this.News;
            if (news == null)
                return;

            news.Browsed = true;
            news.Update();
        }

        void IMarkAsRead.MarkAsRead()
        {
            this.MarkAsRead();
        }

        string IMarkAsRead.MenuText
        {
            get
            {
                return Resources.MarkNewsAsRead;
            }
        }

        public bool Bookmarked
        {
            get
            {
                return this.News.Bookmarked > 0;
            }

            set
            {
                this.News.Bookmarked = value ? (byte)1 : (byte)0;
                this.mDrawBookmarkIcon = value;
                if (value)
                    this.mDrawNewIcon = false;
            }
        }
    }

    /// <summary>
    /// Row for one downloadable enclosure: the title with its size at the right, then channel and
    /// news info, with a file icon and status marks drawn at the left.
    /// </summary>
    public class EnclosureManagerFragment : MultiFragment
    {
        FileSystemBaseEnclosure mEnclosure;

        public EnclosureManagerFragment(MultiFragment container, FileSystemBaseEnclosure enclosure)
            : base(container)
        {
            this.mEnclosure = enclosure;

            // Only downloaded enclosures read their progress from the download pool; others keep
            // the initial 1, which shows no percentage.
            if (enclosure.OnlineStatus == DownloadedState.Downloaded)
                this.mMediaDownloadProgress = NewsSession.ThreadPoolFilesDownload.GetEnclosureProgress(enclosure.Id);

            Book book = this.Book;
            BookRegion region = book.Region;
            // Sets an absolute indent of 20 pixels at 96 dpi (40 at 192) for the text, leaving
            // room for the icon; it is set back to 0 afterwards.
            region.LeftIndent = 20f * book.GraphicsForMeasurements.DpiY / 96f;

            string size = SizeString();

            Html title = new Html(this, this.TitleString() + " " + size, Fonts.NewsFontGroup, true, ParagraphAlignment.Left);

            // When a size is shown, the last laid-out piece of the title, which ends with the
            // size, is moved flush to the page's right edge.
            if (size.Length > 0)
            {
                Fragment lastTitleFragment = title.Fragments[title.Fragments.Count - 1];
                Rectangle rect = lastTitleFragment.Rectangle;
                rect.X = book.PageRectangle.Right - rect.Width;
                lastTitleFragment.Rectangle = rect;
            }

            new Html(this, this.InfoString(), Fonts.NewsFontGroup, false, ParagraphAlignment.Right);
            region.LeftIndent = 0;

            float hOffset = 0;

            // Pads the row to a minimum height of 48 pixels up to 144 dpi or 96 above: a row 30
            // pixels high at 96 dpi gets 18 pixels added to both the region and its rectangle.
            if (base.Book.GraphicsForMeasurements.DpiY <= 144)
            {
                hOffset = this.Rectangle.Height < 48 ? (48 - this.Rectangle.Height) : 0;
            }
            else
            {
                hOffset = this.Rectangle.Height < 96 ? (96 - this.Rectangle.Height) : 0;
            }

            region.AddVerticalSpace(hOffset);

            Rectangle r = this.Rectangle;
            r.X = base.Book.PageRectangle.X;
            r.Width = base.Book.PageRectangle.Width;
            r.Height += (int)hOffset;
            this.Rectangle = r;
        }

        public override void Draw(Graphics g, System.Drawing.Rectangle clipRect,
                                  int verticalOffset)
        {
            base.Draw(g, clipRect, verticalOffset);

            Rectangle rect = this.Rectangle;

            // The icon is drawn at the left, 3 pixels (scaled from 96 dpi) below the top. Beneath
            // it comes a padlock for protected files, which pushes later marks down by its height
            // plus 3. Then come the percentage while progress is between 0 and 1, and the
            // attachment mark once downloaded.
            using (Icon icon = GetIcon(this.Enclosure.FileName,
                   (base.Book.GraphicsForMeasurements.DpiY <= 144)))
            {
                rect.Y += (int) (3 * base.Book.GraphicsForMeasurements.DpiY / 96);
                g.DrawIcon(icon,
                                   rect.X,
                                   rect.Y + verticalOffset);

                if (this.Enclosure.Protected)
                {
                    using (Bitmap bmp = base.Book.GraphicsForMeasurements.DpiY <= 144 ?
                                    Resources.padlock : Resources.padlockVGA)
                    {
                        int x = rect.X;
                        int y = rect.Y + icon.Height + verticalOffset;
                        g.DrawImage(bmp, x, y);
                        verticalOffset += bmp.Height + 3;
                    }
                }

                if (this.mMediaDownloadProgress < 1 && this.mMediaDownloadProgress > 0)
                {
                    // A progress of 0.456 is shown as "46%".
                    g.DrawString(Convert.ToString(Math.Round((decimal)(this.mMediaDownloadProgress * 100), 0)) + "%",
                                      Fonts.Tahoma8.Regular,
                                      new SolidBrush(Color.DarkBlue),
                                      rect.X, rect.Y + icon.Height + verticalOffset);

                }

                if (this.Enclosure.OnlineStatus == DownloadedState.Downloaded)
                {
                    using (Bitmap bmp = base.Book.GraphicsForMeasurements.DpiY <= 144 ?
                                    Resources.Attachment : Resources.AttachmentVGA)
                    {
                        int x = rect.X;
                        int y = rect.Y + icon.Height + verticalOffset;
                        g.DrawImage(bmp, x, y);
                    }
                }
            }
        }

        /// <summary>
        /// Negative values count as finished (1), which hides the percentage; every call repaints.
        /// </summary>
        public void UpdateDownloadProgress(float value)
        {
            if (value < 0)
                value = 1;

            mMediaDownloadProgress = value;

            this.Invalidate();
        }

        /// <summary>
        /// Bold text of everything after the URL's last slash; a URL with no slash yields the whole
        /// URL.
        /// </summary>
        string TitleString()
        {
            string fileName = this.Enclosure.Url;
            int lastIndexSlash = fileName.LastIndexOf('/');

            return "<b>" + fileName.Substring(lastIndexSlash + 1) + "</b>";
        }

        /// <summary>
        /// Gives "channel title, &lt;i&gt;news title&lt;/i&gt;" followed by three line breaks; a
        /// lookup that throws is replaced by placeholder text.
        /// </summary>
        string InfoString()
        {
            string str = "";

            try
            {
                str = NewsSession.Database.GetRecord<NewsChannel>(this.Enclosure.ChannelId).Title;
            }
            catch
            {
                str = "Unknown newsfeed<br/><br/><br/>";
            }

            try
            {
                str += ", <i>" + NewsSession.Database.GetRecord<News>(this.Enclosure.NewsId).Title + "</i><br/><br/><br/>";
            }
            catch
            {
                str += ", <i>Unknown news</i><br/><br/><br/>";
            }

            return str;
        }

        /// <summary>
        /// Whole kilobytes, from Enclosure.Length when it is nonzero, otherwise from the downloaded
        /// file. For example, 5000 bytes gives "4" followed by Resources.Kb. Anything under 1024
        /// bytes gives an empty string, so no size is shown.
        /// </summary>
        string SizeString()
        {
            var str = "";

            int size = 0;

            if (this.Enclosure.Length != 0)
                size = this.Enclosure.Length / 1024;
            else if(this.Enclosure.OnlineStatus == DownloadedState.Downloaded)
            {
                FileInfo info = new FileInfo(Enclosure.FileName);
                if (info != null)
                    size = (int)(info.Length / 1024);
            }

            if (size != 0)
                str = size.ToString() + Resources.Kb;

            return str;
        }

        public RALVOVIA.Times.Engine.FileSystemBaseEnclosure Enclosure
        {
            get { return mEnclosure; }
        }

        public override bool Splittable
        {
            get
            {
                return false;
            }
        }

        public override bool Selectable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 1 means no progress text is drawn; ResetDownloadProgress returns to that state.
        /// </summary>
        float mMediaDownloadProgress = 1;
        internal void ResetDownloadProgress()
        {
            mMediaDownloadProgress = 1;
        }

        #region GetIcon

        /// <summary>
        /// Shell functions from coredll.dll, the Windows CE system library.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "SHGetFileInfo", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        static extern bool DestroyIcon(IntPtr hIcon);

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szDisplayName;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szTypeName;

            /// <summary>
            /// The argument is ignored; the constructor only gives every field an initial value
            /// before the structure is passed by ref.
            /// </summary>
            public SHFILEINFO(bool b)
            {
                hIcon = IntPtr.Zero; iIcon = 0; dwAttributes = 0; szDisplayName = ""; szTypeName = "";
            }
        }
        [Flags]
        enum SHGFI : int
        {
            Icon = 0x000000100,     // get icon
            DisplayName = 0x000000200,     // get display name
            TypeName = 0x000000400,     // get type name
            Attributes = 0x000000800,     // get attributes
            IconLocation = 0x000001000,     // get icon location
            ExeType = 0x000002000,     // return exe type
            SysIconIndex = 0x000004000,     // get system icon index
            LinkOverlay = 0x000008000,     // put a link overlay on icon
            Selected = 0x000010000,     // show icon in selected state
            Attr_Specified = 0x000020000,     // get only specified attributes
            LargeIcon = 0x000000000,     // get large icon
            SmallIcon = 0x000000001,     // get small icon
            OpenIcon = 0x000000002,     // get open icon
            ShellIconSize = 0x000000004,     // get shell size icon
            PIDL = 0x000000008,     // pszPath is a pidl
            UseFileAttributes = 0x000000010,     // use passed dwFileAttribute
            AddOverlays = 0x000000020,     // apply the appropriate overlays
            OverlayIndex = 0x000000040,     // Get the index of the overlay
        }

        /// <summary>
        /// On an OS major version of 4 or lower, returns a bundled unknown-file icon in small or
        /// VGA size. Otherwise it asks the shell for the icon by path with UseFileAttributes, so
        /// the file need not exist. The shell handle is cloned and then destroyed, and the caller
        /// owns the returned copy, which Draw disposes.
        /// </summary>
        static System.Drawing.Icon GetIcon(string strPath, bool bSmall)
        {
            if (RALVOVIA.Information.MobileSystem.OperatingSystem.Version.Major <= 4)
            {
                string filename = bSmall ? "UnknownFile.ico"
                                  : "UnknownFileVga.ico";
                return Medias.GetIcon(filename);
            }

            SHFILEINFO info = new SHFILEINFO(true);
            int cbFileInfo = System.Runtime.InteropServices.Marshal.SizeOf(info);
            SHGFI flags;
            if (bSmall)
                flags = SHGFI.Icon | SHGFI.SmallIcon | SHGFI.UseFileAttributes;
            else
                flags = SHGFI.Icon | SHGFI.UseFileAttributes;

            SHGetFileInfo(strPath, 256, ref info, (uint)cbFileInfo, (uint)flags);

            using (System.Drawing.Icon shellIcon = System.Drawing.Icon.FromHandle(info.hIcon))
            {
                System.Drawing.Icon copy = (System.Drawing.Icon)shellIcon.Clone();
                DestroyIcon(info.hIcon);
                return copy;
            }
        }

        #endregion
    }

    /// <summary>
    /// Book showing a single news item in full.
    /// </summary>
    public class NewsViewerBook : Book
    {
        News mNews;

        public NewsViewerBook(News news)
        {
            this.mNews = news;
        }

        /// <summary>
        /// Exceptions while laying out the news are swallowed; if the book has no fragments
        /// afterwards, a centred error message is shown instead.
        /// </summary>
        protected override void Build()
        {
            try
            {
                new NewsFragment(this, this.mNews);
            }
            catch
            {
            }

            if (this.Fragments.Count == 0)
                new Html(this, Resources.NewsViewerError , Fonts.NewsFontGroup, false, ParagraphAlignment.Center);
        }

        /// <summary>
        /// Margins scale with dpi: at 192 dpi, 8 pixels each side horizontally and 2+3 = 5
        /// vertically, so the page is 16 narrower and 10 shorter.
        /// </summary>
        protected override Rectangle GetPageRect(Rectangle bookRect)
        {
            int xOffSet = (int)(4 * base.GraphicsForMeasurements.DpiY / 96);
            int yOffSet = (int)(1 * base.GraphicsForMeasurements.DpiY / 96) + 3;

            return new Rectangle(bookRect.X + xOffSet, bookRect.Y + yOffSet,
                                 bookRect.Width - 2 * xOffSet, bookRect.Height - 2 * yOffSet);
        }
    }

    /// <summary>
    /// Handles news status.
    /// </summary>
    public static class FrontPageInfo
    {
        /// <summary>
        /// Ids of news returned by GetNextFrontPageNews, oldest first, with at most MAX_HISTORY_QTY
        /// entries.
        /// </summary>
        static List<int> mHistory = new List<int>();
        const int MAX_HISTORY_QTY = 32;
        /// <summary>
        /// Current index in news table.
        /// </summary>
        static int mLastNewsIndex = -1;
        /// <summary>
        /// Position in mHistory while going back; GetNextFrontPageNews increments it before
        /// reading.
        /// </summary>
        static int mLastHistoryNewsIndex = -1;
        static bool mBrowsingHistory = false;
        /// <summary>
        /// Number of currently displayed news. Used to reset mLastNewsIndex
        /// when news turn over (by deleting older news, or by compacting
        /// database).
        /// </summary>
        static int mLastCount = -1;

        /// <summary>
        /// Get front news on various news criterion.
        /// </summary>
        public static News GetNextFrontPageNews()
        {
            RecordList<News> newsList = NewsSession.Database.Records<News>();
            if (newsList.Count == 0)
                return null;

            // Sort direction follows Options.NewsSortOrder: Ascending for NewestFirst, Descending
            // otherwise.
            newsList.Sort(
                2,
                Options.NewsSortOrder == Times.Engine.NewsSortOrder.NewestFirst
                                                ? ListSortDirection.Ascending
                                                : ListSortDirection.Descending);

            News n0 = null;

            // In history mode each call steps one entry forward; past the end it leaves history
            // mode and falls through to the normal pointer. Replayed ids are not added to the
            // history again.
            if (mBrowsingHistory)
            {
                mLastHistoryNewsIndex++;
                if (mLastHistoryNewsIndex >= mHistory.Count)
                    mBrowsingHistory = false;
                else
                    return NewsSession.Database.GetRecord<News>(
                                mHistory[mLastHistoryNewsIndex]);
            }

            //  Implements a circular news pointer
            if (newsList.Count != mLastCount)
            {
                mLastNewsIndex = 0;
                mLastCount = newsList.Count;
            }
            else
            {
                mLastNewsIndex++;
                if (mLastNewsIndex >= newsList.Count)  //  Point to first news
                    mLastNewsIndex = 0;
            }

            bool unRead = false;
            // Searches for the first unread item from the pointer to the end without wrapping.
            // With 5 items, pointer 3, and items 3 and 4 read, item 3 is returned even if item 0
            // is unread.
            for (int i = mLastNewsIndex; i < newsList.Count; i++)
            {
                n0 = newsList[i];

                if (!n0.Browsed)
                {
                    unRead = true;
                    mLastNewsIndex = i;
                    break;
                }
            }

            if (!unRead)
                n0 = newsList[mLastNewsIndex];

            // Every result from the normal path is recorded, and the oldest id is dropped beyond
            // 32.
            mHistory.Add(n0.Id);

            if (mHistory.Count > MAX_HISTORY_QTY)
                mHistory.RemoveAt(0);

            return n0;
        }

        public static void GoBack()
        {
            if (!mBrowsingHistory)
            {
                mBrowsingHistory = true;

                // With ids [a,b,c,d,e] and e on screen, the index becomes 2, so the next call
                // increments to 3 and returns d, the news before e.
                mLastHistoryNewsIndex = mHistory.Count - 3;
                if (mLastHistoryNewsIndex < -1)
                    mLastHistoryNewsIndex = -1;
            }
            else
            {
                // Moving back two means the next call's increment lands one entry earlier than the
                // last replayed id: 3 becomes 1, and the next call returns c.
                mLastHistoryNewsIndex--;

                mLastHistoryNewsIndex--;

                // Clamping at -1 makes the next call return the oldest entry.
                if (mLastHistoryNewsIndex < -1)
                    mLastHistoryNewsIndex = -1;
            }
        }
    }

    /// <summary>
    /// Book listing all bookmarks; a bookmark whose fragment throws is skipped, and the NoBookmark
    /// message shows when none were added.
    /// </summary>
    public class BookmarksBook : Book
    {
        protected override void Build()
        {
            foreach(Bookmark bm in NewsSession.Database.Records<Bookmark>())
            {
                try
                {
                    new BookmarkFragment(this, bm);
                }
                catch
                {
                }
            }

            if (this.Fragments.Count == 0)
                new Html(this, Resources.NoBookmark, Fonts.NewsFontGroup, false, ParagraphAlignment.Center);
        }

        /// <summary>
        /// Same dpi-scaled margins as NewsViewerBook.
        /// </summary>
        protected override Rectangle GetPageRect(Rectangle bookRect)
        {
            var xOffSet = (int)(4 * base.GraphicsForMeasurements.DpiY / 96);
            var yOffSet = (int)(1 * base.GraphicsForMeasurements.DpiY / 96) + 3;

            return new Rectangle(bookRect.X + xOffSet, bookRect.Y + yOffSet,
                                 bookRect.Width - 2 * xOffSet, bookRect.Height - 2 * yOffSet);
        }
    }
}
