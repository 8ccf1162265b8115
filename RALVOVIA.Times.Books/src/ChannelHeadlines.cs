/*
 * Builds the block for one channel: a header (the channel image if it has one, else its title),
 * then one NewsHeadline per news item with small gaps, or a no-news message. Gaps are fractions of
 * page height, so spacing scales with the page. While headlines are added, the book's page moves
 * to the one holding the headline whose id equals focusNewsId. ShowNews does the same lookup
 * later. Selection goes past the first child, which is the header.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RALVOVIA.Times.Engine;
using RALVOVIA.Books;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Books
{
    /// <summary>
    /// Headlines of a news channel.
    /// </summary>
    public class ChannelHeadlines : MultiFragment, IMarkAsRead, IRefresh, IMenuAction
    {
        private int mChannelId;

        public ChannelHeadlines(MultiFragment container, NewsChannel channel, int focusNewsId)
            : base(container)
        {
            mChannelId = channel.Id;

            Book book = this.Book;

            Image img = channel.Image;
            if (img == null)
                new Html(this, channel.Title, Fonts.HeaderFontGroup, true, ParagraphAlignment.Center);
            else
                new ImageFragment(this, img, ImageAlignment.Center);
            // Gap after the header is 4/294 of page height; for example, a page height of 588
            // gives 8 units.
            this.Book.Region.AddVerticalSpace(this.Book.Region.PageHeight * 4 / 294);

            RecordList<News> newsList = channel.News;

            if (newsList.Count == 0)
            {
                AddNoNewsMessage(Fonts.NewsFontGroup);
            }
            else
            {
                foreach (News news in newsList)
                {
                    NewsHeadline newsHeadline = new NewsHeadline(this, news);

                    // PageNumber is read right after the headline is created, so it is the page
                    // layout placed it on. If no id matches, the book's page is left as it was.
                    if (news.Id == focusNewsId)
                        book.PageNumber = newsHeadline.PageNumber;

                    this.Book.Region.AddVerticalSpace(this.Book.Region.PageHeight * 2 / 294);
                }
            }
        }

        public int ChannelId { get { return mChannelId; } }

        public override bool Splittable
        {
            get
            {

                // A single child never splits and three or more always can. With exactly two,
                // splitting depends on whether the last child has a non-empty rectangle.
                if (Fragments.Count < 2)
                    return false;
                else if (Fragments.Count > 2)
                    return true;
                else
                {
                    Fragment f = Fragments[Fragments.Count - 1];
                    if (f.RectangleF.IsEmpty)
                        return false;
                    else
                        return true;
                }
            }
        }

        public override void Select()
        {
            // Selection goes to the child at index 1, skipping the header created first in the
            // constructor; with fewer than two children nothing is selected.
            if (Fragments.Count >= 2)
            {
                Fragments[1].Select();
            }
        }

        /// <summary>
        /// Linear scan over the children; non-headline children are skipped, the first matching id
        /// wins, and no match leaves the page unchanged.
        /// </summary>
        public void ShowNews(int newsId)
        {
            foreach (Fragment f in Fragments)
            {
                if (f is NewsHeadline && ((NewsHeadline)f).NewsId == newsId)
                {
                    Book.PageNumber = f.PageNumber;
                    break;
                }
            }
        }

        private void AddNoNewsMessage(FontGroup fontGroup)
        {
            new Html(this, Resources.NoNewsAtThisTime, Fonts.NewsFontGroup, false, ParagraphAlignment.Center);
        }

        #region IMarkAsRead implementation
        /// <summary>
        /// Marks the channel record first, then passes the call on to each child that implements
        /// IMarkAsRead.
        /// </summary>
        void IMarkAsRead.MarkAsRead()
        {
            NewsChannel channel = NewsSession.Database.GetRecord<NewsChannel>(mChannelId);
            channel.MarkAsRead();
            foreach (Fragment fr in Fragments)
            {
                if (fr is IMarkAsRead)
                {
                    ((IMarkAsRead)fr).MarkAsRead();
                }
            }
        }

        string IMarkAsRead.MenuText
        {
            get { return Resources.MarkChannelAsRead; }
        }
        #endregion

        void IRefresh.Refresh()
        {
            // Same as ChannelEntry's refresh: the record is looked up without a catch, refreshed,
            // and then the control goes back to the section guide.
            NewsChannel channel = NewsSession.Database.GetRecord<NewsChannel>(mChannelId);
            channel.RefreshPrioritized();
            NewspaperControl.Singleton.GotoSectionGuide(false);
        }

        string IRefresh.MenuText
        {
            get{ return Resources.RefreshChannel;}
        }

    }

}
