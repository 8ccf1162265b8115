/*
 * Book listing media enclosures, one EnclosureManagerFragment each, showing either only the
 * downloaded ones or all of them depending on an option. Every Build subscribes to
 * NewsSession.NewsSectionRefreshed, and Dispose unsubscribes. On each refresh the book pushes the
 * download progress of enclosures on its current page to their fragments. An enclosure whose
 * fragment fails to build is left out, and an empty result shows a no-enclosures message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RALVOVIA.Times.Engine;
using RALVOVIA.Books;

namespace RALVOVIA.Times.Books
{
    public class EnclosureManagerBook : Book
    {
        protected override void Build()
        {
            List<FileSystemBaseEnclosure> enclosures;
            if (Options.MediaManagerShowDownloadedOnly)
                enclosures = NewsSession.GetDownloadedEnclosures();
            else
                enclosures = NewsSession.GetAllEnclosures();

            // Exceptions are caught per enclosure, so one failing fragment does not stop the rest
            // of the list.
            foreach (FileSystemBaseEnclosure enclosure in enclosures)
            {
                try
                {
                    new EnclosureManagerFragment(this, enclosure);
                }
                catch(Exception){
                }
            }

            // Checked after the loop, so the message also appears when every fragment failed to
            // build.
            if (Fragments.Count == 0)
            {
                new Html(this, Resources.NoEnclosures, Fonts.NewsFontGroup, false, ParagraphAlignment.Center);
            }
            // Removed first, so a rebuild keeps one handler.
            NewsSession.NewsSectionRefreshed -= new NewsSectionEventDelegate(NewsSession_NewsSectionRefreshed);
            NewsSession.NewsSectionRefreshed += new NewsSectionEventDelegate(NewsSession_NewsSectionRefreshed);
        }

        protected override Rectangle GetPageRect(Rectangle bookRect)
        {
            // Returns page rectangle. Modifies a little to account for the whitespace left out around pages.
            int marginWidth = (int)(4.0f * this.GraphicsForMeasurements.DpiY / 96.0f);
            // Margins scale with DPI. At 96 DPI both are 4 px; at 192 DPI the side margin is 8 px
            // and the top/bottom margin is 2 + 3 = 5 px.
            int marginHeight = (int)((1.0f * this.GraphicsForMeasurements.DpiY / 96.0f) + 3);
            // Each margin is taken from both sides. For example, a 240x320 book rectangle at 96
            // DPI becomes 232x312, offset by 4 px each way.
            return new Rectangle(bookRect.X + marginWidth, bookRect.Y + marginHeight, bookRect.Width - (2 * marginWidth), bookRect.Height - (2 * marginHeight));
        }
        
        void NewsSession_NewsSectionRefreshed(NewsSection sender, float newProgress, float imageProgress, float filesProgress)
        {
            // Changes enclosure progress.
            foreach (object item in Fragments)
            {
                EnclosureManagerFragment fragment = item as EnclosureManagerFragment;
                // Only fragments on the book's current page are updated, so work per refresh is
                // limited to that page.
                if (fragment != null && fragment.PageNumber == this.PageNumber)
                {
                    float progress = NewsSession.ThreadPoolFilesDownload.GetEnclosureProgress(fragment.Enclosure.Id);
                    // A progress of zero or less leaves the fragment unchanged.
                    if (progress > 0)
                    {
                        fragment.UpdateDownloadProgress(progress);
                    }
                }
            }
        }


        /// <summary>
        /// The book control disposes the book it lets go (its dialog closed, or a new book): the
        /// book stops following the refreshes, whose progress would reach fragments of media
        /// deleted since.
        /// </summary>
        public override void Dispose()
        {
            // A newly created delegate removes the handler because delegates compare equal by
            // target and method.
            NewsSession.NewsSectionRefreshed -= new NewsSectionEventDelegate(NewsSession_NewsSectionRefreshed);
            base.Dispose();
        }

        public void ResetDownloadProgressForSelectedMedia()
        {
            // Does nothing unless the selected fragment is an enclosure fragment.
            EnclosureManagerFragment frag = this.Book.SelectedFragment as EnclosureManagerFragment;
            if (frag != null)
            {
                frag.ResetDownloadProgress();
            }
        
        }
    }

}
