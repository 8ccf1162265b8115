/*
 * Front page that shows one news item at a time in large format: title, date, the channel name in
 * italics, and the description with the item's first image. Build asks FrontPageInfo for the next
 * item, stores its id and preconfigured section id, and marks it browsed. If any of that fails,
 * the page falls back to a welcome text. GotoDown just rebuilds, which fetches again; GotoUp first
 * steps FrontPageInfo back. The stored ids later choose the header images and whether a bookmark
 * is drawn on the background.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using RALVOVIA.Times.Engine;
using RALVOVIA.Books;

namespace RALVOVIA.Times.Books
{
    public class FrontPageBook : NewspaperBook, IRefresh, IMenuAction
    {
        /// <summary>
        /// Holds the item's browsed flag as read before Build sets it to true.
        /// </summary>
        private bool mNewsBrowsed = false;
        /// <summary>
        /// -1 marks the welcome page; the News property then returns null.
        /// </summary>
        private int mNewsId = -1;
        /// <summary>
        /// Empty means no preconfigured section, so the small header falls back to the base image.
        /// </summary>
        private string mPreconfSectionId = "";

        public FrontPageBook()
        {
            this.Title = Resources.FrontPage;
            this.Subtitle = Resources.FrontNewsContd;
        }

        protected override void Build()
        {
            string title, description, source, imageUrl;
            Image image;
            DateTime pubDate;

            // Any exception in this block, from the lookup through Update, switches to the welcome
            // content, which overwrites every field set here.
            try{

                // Find first news and configure book    
                News news = FrontPageInfo.GetNextFrontPageNews();

                EmbeddedImageEnclosure enc = news.FirstImage;

                mNewsId = news.Id;
                title = news.Title;
                description = news.Description;
                pubDate = news.PubDate;
                mNewsBrowsed = news.Browsed;
                source = GetNewsSource(news);
                image = (enc == null) ? null : enc.Image;
                imageUrl = (enc == null) ? "" : enc.Url;

                // The item is marked browsed and saved before layout, so this holds even if the
                // layout below fails.
                news.Browsed = true;
                news.Update();

                // An item without a section gets an empty id, which selects the default headers.
                mPreconfSectionId = (news.NewsSection != null) ? news.NewsSection.PreConfiguredId : "";
            }
            catch
            {
                // Didn't find news... welcome message
                mNewsId = -1;
                title = Resources.welcomeTitle;
                description = Resources.welcomeText;
                pubDate = DateTime.Now;
                mNewsBrowsed = false;
                source = "";
                image = null;
                imageUrl = "";
                mPreconfSectionId = "";
            }

            try
            {
                // Spacing and title height are fractions of page height. For example, a page
                // height of 400 gives a 10-unit gap, a 100-unit title box and 5-unit gaps.
                Region.AddVerticalSpace(FIRST_PAGE_TOP_MARGIN);
                Region.AddVerticalSpace(Region.PageHeight * 0.025f);

                int titleHeight = (int)(Region.PageHeight * 0.25f);
                // A blank or whitespace-only title is replaced with the NoTitle text.
                new RALVOVIA.Books.Title(this, title.Trim() == "" ? Resources.NoTitle : title, titleHeight, Fonts.NewsFontGroup);
                Region.AddVerticalSpace(Region.PageHeight * 0.0125f);
            
                new NewsDateAuthorFragment(this, pubDate, "", ParagraphAlignment.Center);
            
                if (source != "") new RALVOVIA.Books.Html(this, source, Fonts.NewsFontGroup, false, ParagraphAlignment.Center);
                Region.AddVerticalSpace(Region.PageHeight * 0.0125f);

                // A whitespace-only description shows the NoDescription text instead of the news
                // fragment, so the image is not shown either.
                if (description.Trim() == "")
                    new RALVOVIA.Books.Html(this, Resources.NoDescription, Fonts.NewsFontGroup, false, ParagraphAlignment.Center);
                else
                    new FrontpageNewsFragment(this, description, image, imageUrl, Fonts.NewsFontGroup);
                    
            }
            catch (Exception)
            {
            }
        }

        public News News
        {
            get
            {
                // Fetched again on each call, so the bookmark check in DrawBackground sees the
                // record's current state.
                if (mNewsId == -1)
                    return null;
                else
                    return NewsSession.Database.GetRecord<News>(mNewsId);
            }
        }

        public override void GotoUp()
        {
            // Ignored while a build is running; otherwise FrontPageInfo is stepped back before the
            // rebuild that fetches from it.
            if (!Building)
            {
                FrontPageInfo.GoBack();
                Rebuild();
            }
        }

        public override void GotoDown()
        {
            if (!Building)
            {
                Rebuild();
            }
        }

        protected override Bitmap CreateHeaderImage()
        {
            return GetFrontpageHeader(mPreconfSectionId);
        }

        protected override Bitmap CreateSmallHeaderImage()
        {
            if (mPreconfSectionId!="")
                return GetSmallHeader(mPreconfSectionId);
            else
                return base.CreateSmallHeaderImage();
        }

        public override void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect)
        {
            base.Draw(g, clipRect);
            // Header bitmaps are released after every full draw.
            DisposeHeaders();
        }

        protected override void DrawBackground(Graphics g, Rectangle clipRect, bool isFirstPage)
        {
            base.DrawBackground(g, clipRect, isFirstPage);

            News news = News;
            // The bookmark is drawn only when the record's Bookmarked value is 1 or more.
            if (news != null && news.Bookmarked>=1)
            {
                // Bookmark...
                Image img = (g.DpiY <= 144) ? Resources.Bookmark : Resources.BookmarkVGA;
                
                ImageAttributes imgAttributes = new ImageAttributes();
                // The color key makes white pixels of the bookmark image transparent.
                imgAttributes.SetColorKey(Color.White, Color.White);
                
                int otherWidth = FIRST_PAGE_TOP_MARGIN;

                // Placed at x = 1 and y = twice FIRST_PAGE_TOP_MARGIN; for example, a margin of 20
                // puts the image at y = 40.
                Rectangle destRect = new Rectangle(1, FIRST_PAGE_TOP_MARGIN+otherWidth, img.Width, img.Height);
                g.DrawImage(img, destRect, 0, 0, img.Width, img.Height, System.Drawing.GraphicsUnit.Pixel, imgAttributes);
            }
        }

        private string GetNewsSource(News news)
        {
            try
            {
                string source = NewsSession.Database.GetRecord<NewsChannel>(news.ChannelId).Title; 

                // Italic tags are wrapped around the title, so the Html fragment in Build shows it
                // in italics.
                source = "<i>"+source+"</i>";
                return source;
            }
            catch
            {
                // Any lookup failure gives an empty source, and Build then skips that line.
                return "";
            }
        }


        void IRefresh.Refresh()
        {
            // Rebuilding fetches from FrontPageInfo again, the same as GotoDown.
            Rebuild();
        }

        string IRefresh.MenuText
        {
            get{ return Resources.RefreshFrontPage;}
        }
    }
}
