/*
 * Static cache of images for news markers and bookmarks, each in a normal and a VGA variant. Each
 * property loads its image on first access, either from Resources or from an embedded stream under
 * the root prefix. It then returns the same instance on later calls. GetBitmap and GetIcon create
 * a new object on every call and cache nothing themselves.
 */
using System.Drawing;
using System.Reflection;

namespace RALVOVIA.Times.Books
{
    public class Medias
    {
        /// <summary>
        /// Embedded resource names are this prefix followed by the file name, for example root +
        /// "newSmall.bmp".
        /// </summary>
        const string root = "A6.Times.Books.Medias.";
        
        #region Caches

        /// <summary>
        /// Cached images stay for the life of the process; no member here disposes them.
        /// </summary>
        static Bitmap mBigNew;
        static Bitmap mBigNewVga;
        
        static Bitmap mSmallNew;
        static Bitmap mSmallNewVga;

        
        static Image mSmallBookmark;
        static Image mSmallBookmarkVga;
        #endregion

        public static Image BigNew
        {
            get
            {
                if (mBigNew == null)
                {
                    mBigNew = Resources.ImgNewNews;
                }
                return mBigNew;
            }

        }

        public static Image BigNewVga
        {
            get
            {
                if (mBigNewVga == null)
                {
                    mBigNewVga = Resources.ImgNewNewsVga;
                }
                return mBigNewVga;
            }
        }

        public static Image SmallNew
        {
            get
            {
                if (mSmallNew == null)
                {
                    mSmallNew = GetBitmap("newSmall.bmp");
                }
                return mSmallNew;
            }
        }

        public static Image SmallNewVga
        {
            get
            {
                if (mSmallNewVga == null)
                {
                    mSmallNewVga = GetBitmap("newSmallVga.bmp");
                }
                return mSmallNewVga;
            }
        }

        public static Image SmallBookmark
        {
            get
            {
                if (mSmallBookmark == null)
                {
                    mSmallBookmark = GetBitmap("BookmarkSmall.gif");
                }
                return mSmallBookmark;
            }
        }

        public static Image SmallBookmarkVga
        {
            get
            {
                if (mSmallBookmarkVga == null)
                {
                    mSmallBookmarkVga = GetBitmap("BookmarkSmallVGA.gif");
                }
                return mSmallBookmarkVga;
            }
        }

        public static Bitmap GetImageGeneric()
        {
            // Not cached here; it returns the Resources property directly on every call.
            return Resources.ImgGeneSM;
        }

        public static Bitmap GetBitmap(string resName)
        {
            Assembly a = Assembly.GetExecutingAssembly();
            // If no resource has that name, GetManifestResourceStream returns null and the Bitmap
            // constructor then fails.
            return new Bitmap(a.GetManifestResourceStream(root + resName));
        }

        public static Icon GetIcon(string resName)
        {
            Assembly a = Assembly.GetExecutingAssembly();
            // Same lookup as GetBitmap, but it builds an Icon from the stream.
            return new Icon(a.GetManifestResourceStream(root + resName));
        }
    }
}
