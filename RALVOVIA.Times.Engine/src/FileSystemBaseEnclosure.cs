using System.IO;
using RALVOVIA.Databases;
using System.Windows.Forms;
using RALVOVIA.Times.Engine.Properties;

namespace RALVOVIA.Times.Engine
{
	public abstract class FileSystemBaseEnclosure : Enclosure
	{
		public FileSystemBaseEnclosure(){}
		public FileSystemBaseEnclosure( int sectionId, int channelId, string title, string url, int length ) : base( sectionId, channelId, title, url, length ){}

		/// <summary>
		/// Only queues the enclosure. The pool later runs DownloadThread on its own thread.
		/// </summary>
		public override void Download()
		{
			NewsSession.ThreadPoolFilesDownload.Add( this );
		}

		/// <summary>
		/// The pool is always signalled in the finally block, even when the download fails, so it
		/// can move on.
		/// </summary>
		internal override void DownloadThread(){
			try{
				try{
					mOnlineStatus = DownloadedState.Downloading;

					string localPath = LocalFileName;

					NewsChannel channel = Database.GetRecord<NewsChannel>( mChannelId );

					mOnlineStatus = DownloadedState.Downloading;

					DownloadFile( localPath, DefaultExtension, mLength );

					// Updating status
					if( mDownloadedBytes > 0 ){
						// The stored length becomes the real byte count, replacing the length the
						// feed declared.
						mLength = mDownloadedBytes;
						mOnlineStatus = DownloadedState.Downloaded;
						Update();
					}
				}catch{
					try{
						mOnlineStatus = DownloadedState.NotDownloaded;
						Update();
					}catch{ ;}
				}
			}finally{
				NewsSession.ThreadPoolFilesDownload.Signal( Id, SectionId );
			}
		}

		/// <summary>
		/// Force the enclosure to be open in whatever program has the right to open that file
		/// </summary>
		public void Activate(){
			try{
				RALVOVIA.Net.Util.NetUtil.StartHyperlink( FileName );
			}catch{
				MessageBox.Show(
					Resources.EnclosureStartProblem,
					Resources.EnclosureActivateTitle,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation,
					MessageBoxDefaultButton.Button1
				);
			}
		}
		
		public abstract string FileName{ get; }

		/// <summary>
		/// The file a download goes to: the record id (so two enclosures with the same url get
		/// distinct files) and the extension of the url's path, without its query or fragment, or
		/// DefaultExtension when the path has none.
		/// </summary>
		protected string LocalFileName{
			get{
				// Query and fragment are cut first, e.g. "clip.mp3?x=1#t" gives ".mp3", so with Id
				// 42 the file is "42.mp3".
				string ext = Path.GetExtension( mUrl.Split( '?', '#' )[0] );
				if( ext == string.Empty )
					ext = DefaultExtension;

				return Options.EnclosuresLocation + Id.ToString() + ext;
			}
		}

		public abstract string DefaultExtension{ get; }

		#region Delete methods

		public override void Delete()
		{
			// Only a downloaded enclosure has a local file; otherwise FileName is the remote url.
			// File errors are ignored so the record is still deleted.
			try{
				if( OnlineStatus == DownloadedState.Downloaded && File.Exists( FileName ) )
					File.Delete( FileName );
			}catch{ ;}
					
			base.Delete();
		}

		public void DeleteFile()
		{
			try{
				if( OnlineStatus == DownloadedState.Downloaded && File.Exists( FileName ) )
					File.Delete( FileName );
			}catch{ ;}
		}

		#endregion
	}
}
