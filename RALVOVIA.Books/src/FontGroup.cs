/*
 * Holds one font family and size and creates each style variant (regular, bold, italic, bold
 * italic) the first time it is asked for, reusing it afterwards. Font(bold, italic) chooses among
 * the four variants, and Dispose releases only those that were created.
 */
using System;
using System.Drawing;

namespace RALVOVIA.Books
{
    public class FontGroup : IDisposable
    {
        private string mFamilyName;
        private float mSize;
        private Font mRegular;
        private Font mBold;
        private Font mItalic;
        private Font mBoldItalic;

        /// <summary>
        /// Keeps only the family's name, so the FontFamily object is neither stored nor disposed
        /// here.
        /// </summary>
        public FontGroup(FontFamily family, float size)
            : this(family.Name, size)
        {
        }

        public FontGroup(string family, float size)
        {
            mFamilyName = family;
            mSize = size;
        }

        /// <summary>
        /// The first get creates the Font and later gets return the same instance, so callers
        /// should not dispose it; this group's Dispose does.
        /// </summary>
        public Font Regular
        {
            get
            {
                if (mRegular == null)
                    mRegular = new Font(mFamilyName, mSize, FontStyle.Regular);
                return mRegular;
            }
        }

        public Font Bold
        {
            get
            {
                if (mBold == null)
                    mBold = new Font(mFamilyName, mSize, FontStyle.Bold);
                return mBold;
            }
        }

        public Font Italic
        {
            get
            {
                if (mItalic == null)
                    mItalic = new Font(mFamilyName, mSize, FontStyle.Italic);
                return mItalic;
            }
        }

        public Font BoldItalic
        {
            get
            {
                if (mBoldItalic == null)
                    mBoldItalic = new Font(mFamilyName, mSize, FontStyle.Bold | FontStyle.Italic);
                return mBoldItalic;
            }
        }

        /// <summary>
        /// Maps the two flags to a variant, e.g. bold true and italic false returns Bold.
        /// </summary>
        public Font Font(bool bold, bool italic)
        {
            if (bold)
                return italic ? BoldItalic : Bold;
            else
                return italic ? Italic : Regular;
        }

        /// <summary>
        /// Disposes only the variants created so far; a group whose fonts were never requested
        /// holds nothing to release.
        /// </summary>
        public void Dispose()
        {
            if (mRegular != null)
                mRegular.Dispose();
            if (mBold != null)
                mBold.Dispose();
            if (mItalic != null)
                mItalic.Dispose();
            if (mBoldItalic != null)
                mBoldItalic.Dispose();
        }
    }
}
