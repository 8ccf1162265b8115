using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Represents an image enclosure.
    /// </summary>
    public class ImageEnclosure : FileSystemBaseEnclosure
    {
        #region ===  Private Fields ===

        private Image mImage;

        #endregion

        #region ===   Constructor ===
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEnclosure"/> class.
        /// </summary>
        public ImageEnclosure()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageEnclosure"/> class.
        /// </summary>
        /// <param name="sectionId">The id of the section the image enclosure belongs to.</param>
        /// <param name="channelId">The id of the channel the image enclosure belongs to.</param>
        /// <param name="title">The title of the image enclosure.</param>
        /// <param name="url">The url of the image enclosure.</param>
        /// <param name="length">The length of the image enclosure.</param>
        public ImageEnclosure(
            int sectionId, int channelId, string title, string url, int length)
            : base(sectionId, channelId, title, url, length)
        {
        }

        #endregion

        #region ===  Public Properties ===

        /// <summary>
        /// Gets the Image object representing the image enclosure.
        /// </summary>
        /// <value>The image.</value>
        public Image Image
        {
            get
            {
                return mImage;
            }
        }

        #region A2PublicProperties File Name
        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public override string FileName
        {
            get
            {
                // Only a downloaded enclosure maps to a local file; until then the name is the
                // remote url.
                if (OnlineStatus == DownloadedState.Downloaded)
                {
                    return LocalFileName;
                }
                else
                {
                    return mUrl;
                }
            }
        }

        #endregion

        #endregion

        #region ===   Object load/save ===
        /// <summary>
        /// Gets the signature.
        /// </summary>
        /// <value>The signature.</value>
        protected override short Signature
        {
            // The signature value identifies this record type when stored, and it must differ from
            // the other enclosure types.
            get { return 4; }
        }

        /// <summary>
        /// Reads the current object from input database.
        /// </summary>
        /// <param name="r">The r.</param>
        protected override void Read(BinaryReader r)
        {
            // Get the basics.
            try
            {
                base.Read(r);
                // The stored layout is a 32-bit length followed by that many image bytes; a length
                // of zero or less means no image was saved and leaves mImage null.
                Int32 streamLength = r.ReadInt32();
                if (streamLength > 0)
                {
                    using (MemoryStream inputStream = new MemoryStream(r.ReadBytes(streamLength)))
                    {
                        // The bitmap is built from a memory stream that is disposed straight
                        // after, so the image must not depend on the stream staying open.
                        using (Bitmap loaded = new Bitmap(inputStream))
                        {
                            mImage = new Bitmap(loaded);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the current object to input database.
        /// </summary>
        /// <param name="w">Object to write the data to.</param>
        protected override void Write(BinaryWriter w)
        {
            // First, write the base class values.
            base.Write(w);
            if (mImage != null)
            {
                // On OS major version 5 the image is stored as PNG, otherwise as BMP; Read accepts
                // either because Bitmap detects the format from the bytes.
                System.Drawing.Imaging.ImageFormat format =
                    Environment.OSVersion.Version.Major == 5
                    ? System.Drawing.Imaging.ImageFormat.Png
                    : System.Drawing.Imaging.ImageFormat.Bmp;

                using (MemoryStream io = new MemoryStream())
                {
                    Image.Save(io, format);
                    // GetBuffer returns the whole internal buffer, which can be longer than the
                    // data written, so the stored length may include trailing unused bytes.
                    byte[] b = io.GetBuffer();
                    w.Write((Int32)b.Length);
                    w.Write(b);
                }
            }
            else
            {
                // Writing a zero length keeps the record layout matching what Read expects when
                // there is no image.
                w.Write((Int32)0);
            }

        }
        #endregion

        #region ===   Overrides ===

        #region A2OverridesDefault Extension Property

        /// <summary>
        /// Gets the default extension of the enclosure.
        /// </summary>
        /// <value>The default extension of the enclosure.</value>
        public override string DefaultExtension
        {
            get
            {
                return ".jpg";
            }
        }

        #endregion

        #endregion

    }
}
