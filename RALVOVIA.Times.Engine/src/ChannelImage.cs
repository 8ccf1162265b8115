/*
 * Stores a channel's picture as a database record. Write emits the channel id as a 64-bit integer
 * followed by a length-prefixed encoded image, and Read parses the same layout back into a bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
	public class ChannelImage : Record
	{
		public const int IDX_CHANNELID = 0;

		private int mChannelId;
		private Image mImage;

		public ChannelImage()
		{
		}
		internal ChannelImage(int channelId, Image image)
		{
			mChannelId = channelId;
			mImage = image;
		}
		public int ChannelId
		{
			get { return mChannelId; }
			internal set { mChannelId = value; }
		}
		protected override int IndexQty
		{
			get { return 1; }
		}
		public Image Image
		{
			get { return mImage; }
			set { mImage = value; }
		}
		protected override short Signature
		{
			get { return 5; }
		}
		protected override void Read(BinaryReader r)
		{
			mChannelId = (int)r.ReadInt64();
			int bsize = r.ReadInt32();
			if (bsize > 0)
			{
				try
				{
					// The decoded bitmap is copied so the kept image no longer depends on the
					// memory stream, which is disposed here. Any decoding failure is swallowed and
					// leaves mImage as it was.
					using(MemoryStream ms =new MemoryStream(r.ReadBytes(bsize)))
					using(Bitmap decoded = new Bitmap(ms))
						mImage = new Bitmap(decoded);
				}
				catch{}
			}
		}
		protected override void Write(BinaryWriter w)
		{
			w.Write((long)mChannelId);
			// PNG is chosen when the OS major version is 5 and BMP otherwise; Read decodes either
			// format.
			ImageFormat imageFormat = System.Environment.OSVersion.Version.Major == 5 ? ImageFormat.Png : ImageFormat.Bmp;
			using(MemoryStream ms = new MemoryStream())
			{
				mImage.Save(ms, imageFormat);
				byte[] data = ms.GetBuffer();
				w.Write(data.Length);
				w.Write(data);
			}
		}
	}
}
