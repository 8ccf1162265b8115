using System.IO;
using RALVOVIA.Databases;

namespace RALVOVIA.Times.Engine
{
	/// <summary>
	/// An enclosure of any other kind (application, message, model, multipart...), downloaded to
	/// the enclosures folder like the audio and video ones.
	/// </summary>
	public class FileEnclosure : FileSystemBaseEnclosure
	{
		public FileEnclosure(){}
		public FileEnclosure( int sectionId, int channelId, string title, string url, int length ) : base( sectionId, channelId, title, url, length ){}

		protected override short Signature{
			get{
				return 7;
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

		public override string DefaultExtension{
			get{
				return ".bin";
			}
		}
	}
}
