/*
 * Shows one enclosure as a blue text line and, when clicked, reloads it from the database and
 * opens it. Only the id and a kind tag are stored. The kind, chosen from the enclosure's runtime
 * type, tells DoClickAction which typed record to fetch. Link enclosures start their URL through
 * NetUtil; the others are activated as file-system enclosures.
 */
using System.Drawing;
using RALVOVIA.Times.Engine;
using RALVOVIA.Books;
using RALVOVIA.Net.Util;

namespace RALVOVIA.Times.Books
{
    public class EnclosureFragment : Html
    {
        private int mEnclosureId;

        /// <summary>
        /// Kind tag recorded at construction and used to pick the typed lookup on click.
        /// </summary>
        private enum EnclosureType { Image, AudioVideo, File, HyperLink };

        private EnclosureType mEnclosureType;

        public EnclosureFragment(MultiFragment container, Enclosure enclosure)
            : base(container, enclosure.Title, Fonts.NewsFontGroup, false, ParagraphAlignment.Left, Color.Blue)
        {
            mEnclosureId = enclosure.Id;

            // An enclosure of none of these four types leaves the field at its default value,
            // Image, the enum's first member.
            if (enclosure is ImageEnclosure)
                mEnclosureType = EnclosureType.Image;
            else if (enclosure is AudioVideoEnclosure)
                mEnclosureType = EnclosureType.AudioVideo;
            else if (enclosure is FileEnclosure)
                mEnclosureType = EnclosureType.File;
            else if (enclosure is HyperlinkEnclosure)
                mEnclosureType = EnclosureType.HyperLink;

            // Widens the fragment to the region's full text width.
            Rectangle r = Rectangle;
            r.Width = (int)(Book.Region.TextWidth);
            Rectangle = r;
        }

        public override bool Splittable
        {
            get { return true; }
        }

        public override bool Selectable
        {
            get { return true; }
        }

        public override void DoClickAction()
        {
            try
            {

                Enclosure enc;
                // Each kind is fetched through its own typed GetRecord call using the stored id.
                switch (mEnclosureType)
                {
                    case EnclosureType.AudioVideo:
                        enc = NewsSession.Database.GetRecord<AudioVideoEnclosure>(mEnclosureId);
                        break;
                    case EnclosureType.File:
                        enc = NewsSession.Database.GetRecord<FileEnclosure>(mEnclosureId);
                        break;
                    case EnclosureType.HyperLink:
                        enc = NewsSession.Database.GetRecord<HyperlinkEnclosure>(mEnclosureId);
                        break;
                    case EnclosureType.Image:
                        enc = NewsSession.Database.GetRecord<ImageEnclosure>(mEnclosureId);
                        break;
                    // Not reachable with the four enum members; it returns without acting.
                    default:
                        enc = null;
                        return;
                }

                // A link enclosure has no file: its URL opens in the browser.
                if (enc is HyperlinkEnclosure)
                    NetUtil.StartHyperlink(enc.Url);
                else
                    ((FileSystemBaseEnclosure)(object)enc).Activate();
            }
            catch
            {
                // Nothing
            }
        }
    }
}
