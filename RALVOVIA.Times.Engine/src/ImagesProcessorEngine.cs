using System;
using System.IO;
using System.Drawing;
using System.Net;

namespace RALVOVIA.Times.Engine
{
	/// <summary>
	/// Fetches the images the engine shows: channel logos and images embedded in the news.
	/// </summary>
	public static class ImagesProcessorEngine
	{
		private const int BUFFER_SIZE = 4096;

		/// <summary>
		/// Downloads the image at the given url and decodes it; null when it cannot be fetched or
		/// is no image.
		/// </summary>
		public static Image AcquireImage( string url )
		{
			if( url == null || url.Trim().Length == 0 )
				return null;

			HttpWebResponse response = null;
			try{
				HttpWebRequest request = WebContentPreParser.CreateWebRequest( url.Trim(), false, string.Empty, string.Empty );
				response = (HttpWebResponse)request.GetResponse();
				MemoryStream data = new MemoryStream();
				using( Stream stream = response.GetResponseStream() ){
					byte[] chunk = new byte[ BUFFER_SIZE ];
					int read;
					while( ( read = stream.Read( chunk, 0, chunk.Length ) ) > 0 )
						data.Write( chunk, 0, read );
				}
				data.Position = 0;
				// The bitmap keeps its stream, so the memory stream is left open with it.
				return new Bitmap( data );
			}catch{
				return null;
			}finally{
				if( response != null )
					response.Close();
			}
		}
	}
}
