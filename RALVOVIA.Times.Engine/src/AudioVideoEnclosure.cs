/*
 * An enclosure whose FileName is the local downloaded file once its status is Downloaded, and the
 * remote url otherwise.
 */
using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
	public class AudioVideoEnclosure : FileSystemBaseEnclosure
	{
		public AudioVideoEnclosure(){}
		public AudioVideoEnclosure( int sectionId, int channelId, string title, string url, int length ) : base( sectionId, channelId, title, url, length ){}

		protected override short Signature{
			get{
				return 6;
			}
		}

		public override string FileName{
			get{
				if( OnlineStatus == DownloadedState.Downloaded ){
					return LocalFileName;
				}else{
					return mUrl;
				}
			}
		}

		/// <summary>
		/// Used for the local file name only when the url's path has no extension.
		/// </summary>
		public override string DefaultExtension{
			get{
				return ".wmv";
			}
		}
	}

}
