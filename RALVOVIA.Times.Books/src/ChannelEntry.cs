/*
 * Lays out one row per news channel: the channel title wraps in a narrowed column, and the total
 * and unread counts are drawn at the right edge at paint time. The title is laid out once in the
 * constructor. The counts are read again from the database by channel id on every Draw, so they
 * follow changes without a rebuild. A click either jumps within a merged section book or opens a
 * ChannelBook for the channel. Mark-as-read and refresh act on the stored channel record.
 */
using System.Drawing;
using RALVOVIA.Databases;
using RALVOVIA.Times.Engine;
using RALVOVIA.Books;

namespace RALVOVIA.Times.Books
{
    /// <summary>
    /// Entry of a news channel, with its news and unread counts.
    /// </summary>
    public class ChannelEntry : MultiFragment, IMarkAsRead, IRefresh, IMenuAction
    {
        /// <summary>
        /// Red used only for the unread count label.
        /// </summary>
        static readonly Color HILITE_COLOR = Color.FromArgb(220, 50, 40);
        /// <summary>
        /// Widths of the count labels measured with "999", so the reserved space fits three-digit
        /// counts in the regular news font.
        /// </summary>
        readonly float QTY_WIDTH;
        readonly float NEW_QTY_WIDTH;
        
        /// <summary>
        /// Only the id is kept; the channel record is fetched again whenever it is needed.
        /// </summary>
        private int mChannelId;

        public ChannelEntry(MultiFragment container, NewsChannel channel)
            : base(container)
        {
            mChannelId = channel.Id;

            Book book = this.Book;

            QTY_WIDTH = book.GraphicsForMeasurements.MeasureString(" 999 " + Resources.News, Fonts.NewsFontGroup.Regular).Width;
            NEW_QTY_WIDTH = book.GraphicsForMeasurements.MeasureString("999 " + Resources.Unread, Fonts.NewsFontGroup.Regular).Width;

            // The right indent is widened only while the title Html is built, so the title wraps
            // before the count columns. It is then restored so that later fragments get the book's
            // normal indent, and the two steps must stay paired.
            book.Region.RightIndent += NEW_QTY_WIDTH + QTY_WIDTH;
            new Html(this, channel.Title, Fonts.NewsFontGroup, false, ParagraphAlignment.Justify);
            book.Region.RightIndent -= (NEW_QTY_WIDTH + QTY_WIDTH);

            // Stretches the entry across the full page width so that the TopRight-aligned counts
            // in Draw land at the page's right edge rather than at the end of the title column.
            Rectangle r = this.Rectangle;
            r.X = book.PageRectangle.X;
            r.Width = book.PageRectangle.Width;
            this.Rectangle = r;
        }

        public int ChannelId { get { return mChannelId; } }

        public override void Draw(Graphics g, Rectangle clipRect, int verticalOffset)
        {
            base.Draw(g, clipRect, verticalOffset);

            Rectangle newsRect = this.Rectangle;
            newsRect.Offset(0, verticalOffset);

            NewsChannel channel = this.Channel;
            // If the lookup failed, the total draws as 0 and the unread label is skipped.
            int news = (channel == null) ? 0 : channel.NewsQty;
            int notRead = (channel == null) ? 0 : channel.NewNewsQty;

            Utils.DrawString(g, news + " " + Resources.News, Fonts.NewsFontGroup.Regular, Color.Black, newsRect, Alignment.TopRight, false);
            if (notRead != 0)
            {
                // Moves the unread label left by the width reserved for the total label. For
                // example, with QTY_WIDTH at 60, its right edge sits 60 px left of the page edge.
                newsRect.X -= (int)QTY_WIDTH;
                Utils.DrawString(g, notRead.ToString() + " " + Resources.Unread, Fonts.NewsFontGroup.Regular, HILITE_COLOR, newsRect, Alignment.TopRight, false);
            }
        }

        public override void DoClickAction()
        {
            // With merged headlines, the current book must be a SectionBook for this cast to
            // succeed; otherwise a new ChannelBook replaces the current book.
            if (Options.MergeSectionHeadlines)
                ((SectionBook)NewspaperControl.Singleton.Book).GotoChannelEntry(this.mChannelId);
            else
                NewspaperControl.Singleton.Book = new ChannelBook(this.mChannelId);

        }

        public override bool Selectable
        {
            get { return true; }
        }

        public override bool Splittable
        {
            get { return false; }
        }

        /// <summary>
        /// Any failure in the lookup is caught and turned into null, so Draw and MarkAsRead can
        /// just skip a missing channel.
        /// </summary>
        private NewsChannel Channel
        {
            get
            {
                try
                {
                    return NewsSession.Database.GetRecord<NewsChannel>(mChannelId);
                }
                catch
                {
                    return null;
                }
            }
        }

        #region IMarkAsRead Members

        void IMarkAsRead.MarkAsRead()
        {
            NewsChannel channel = this.Channel;
            if (channel != null) channel.MarkAsRead();
        }

        string IMarkAsRead.MenuText
        {
            get { return Resources.MarkChannelAsRead; }
        }

        #endregion



        #region IRefresh Members

        void IRefresh.Refresh()
        {
            // Looks the record up directly rather than through Channel, so a failed lookup reaches
            // the caller instead of becoming null.
            NewsChannel channel = NewsSession.Database.GetRecord<NewsChannel>(mChannelId);
            channel.RefreshPrioritized();
            // After asking the channel to refresh, the control returns to the section guide.
            NewspaperControl.Singleton.GotoSectionGuide(false);
        }

        string IRefresh.MenuText
        {
            get { return Resources.RefreshChannel; }
        }

        #endregion
    }
}
