using System;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Represents a generic enclosure type.
    /// </summary>
    public class HyperlinkEnclosure : Enclosure
    {
        #region ===   Constructor ===
        
        /// <summary>
        /// Initializes a new instance of the <see cref="HyperlinkEnclosure"/> class.
        /// </summary>
        public HyperlinkEnclosure()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HyperlinkEnclosure"/> class.
        /// </summary>
        /// <param name="sectionId">The id of the section the application enclosure belongs to.</param>
        /// <param name="channelId">The id of the channel the application enclosure belongs to.</param>
        /// <param name="title">The title of the application enclosure.</param>
        /// <param name="url">The url of the application enclosure.</param>
        public HyperlinkEnclosure(
            int sectionId,
            int channelId,
            string title,
            string url
            )
            : base(sectionId, channelId, title, url, 0)
        {
        }
        #endregion

        #region ===  Stubs ===

        /// <summary>
        /// Downloads this instance enclosure. 
        /// </summary>
        public override void Download()
        {
        }

        /// <summary>
        /// Downloads this instance in a specific thread.
        /// </summary>
        internal override void DownloadThread()
        {
        }
        #endregion

        #region ===   Object load/save ===
        /// <summary>
        /// Gets the signature.
        /// </summary>
        /// <value>The signature.</value>
        protected override short Signature
        {
            // The signature value identifies hyperlink records when stored, and it must stay
            // distinct from other enclosure signatures such as the image value 4.
            get { return 8; }
        }

        #endregion

    }
}
