/*
 * Holds an image fetched from the enclosure's URL and stores it inside the enclosure's binary
 * record. Download only queues the object on the session's image download pool. DownloadThread
 * fetches the image, calls Update, disposes the image and then signals the pool. Read and Write
 * extend the base record with an Int32 length followed by the encoded image bytes, where a zero
 * length means there is no image.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace RALVOVIA.Times.Engine
{
	public class EmbeddedImageEnclosure: Enclosure
	{
		private Image mImage;

		#region constructors
		public EmbeddedImageEnclosure():base()
		{
		}

		public EmbeddedImageEnclosure(int sectionId, int channelId, string title, string url, int length): 
			base(sectionId, channelId, title, url, length){}
		#endregion

		#region properties

		public Image Image
		{
			get
			{
				return mImage;
			}
		}

		#endregion

		#region public

		public override void Download()
		{
			NewsSession.ThreadPoolImagesDownload.Add(this);
		}

		internal override void DownloadThread()
		{
			// An empty URL returns before the try block, so the pool receives no Signal for this
			// enclosure.
			if(mUrl.Length==0)
				return ;

			try
			{
				mImage = ImagesProcessorEngine.AcquireImage(mUrl);
				Update();
				if(mImage !=null)
					mImage.Dispose();
			}
			catch{}
			finally
			{
				NewsSession.ThreadPoolImagesDownload.Signal(Id, mSectionId);
			}
		}
		
		#endregion

		protected override short Signature
		{
			get{return 9;}
		}

		#region Stream Serialization support

		protected override void Read(BinaryReader r)
		{
			try
			{
				base.Read(r);
				
				Int32 imageLength = r.ReadInt32();
				
				if(imageLength > 0)
				{
					using(MemoryStream imageStream = new MemoryStream(r.ReadBytes(imageLength)))
					using(Bitmap streamImage = new Bitmap(imageStream))
					{
						// The image is copied into a fresh Bitmap so it no longer depends on the
						// memory stream, which is disposed when this block ends.
						mImage = new Bitmap(streamImage);
					}
				}
			}
			catch
			{
			}
		}

		protected override void Write(BinaryWriter w)
		{
			base.Write (w);

			if(mImage!=null)
			{
				ImageFormat imageFormat = (Environment.OSVersion.Version.Major == 5)
					? ImageFormat.Png // OS5 ok
					: ImageFormat.Bmp; // OS4 ok
			    
				using(MemoryStream imageStream = new MemoryStream())
				{
					Image.Save(imageStream, imageFormat);

					// Stream encapsulation
					Byte[] content = imageStream.GetBuffer();
					w.Write(content.Length);
					w.Write(content);
					
				}
			}
			else
			{
				// Writing a zero length keeps the record readable, because Read always expects the
				// Int32 prefix.
				w.Write(0);
			}
		}

		#endregion
	}
}
