/*
 * Enclosure is an abstract, persisted record for a file, media item, image or link attached to a
 * news item. Create picks the concrete subclass from the part of a MIME type before its first
 * slash, and DetermineTypeFromFileName yields such a string from a file extension. DownloadFile
 * streams the enclosure's URL to a local file in 100 KB chunks, reporting each chunk to the files
 * download pool. mDownloadedBytes and mOnlineStatus are volatile so other threads can read
 * progress while a download runs. Read and Write store the fields in one fixed order that both
 * must keep.
 */
using System;
using System.IO;
using System.Drawing;
using System.Net;
using RALVOVIA.Databases;


namespace RALVOVIA.Times.Engine
{
	public abstract class Enclosure : Record
	{
		public const int IDX_NEWS_ID = 0;
		private const int MAX_CHARS_FILENAME = 20;
		/// <summary>
		/// Size of each read buffer in bytes; each chunk read, including the final empty read,
		/// produces one progress milestone.
		/// </summary>
		private const int BYTES_MILESTONES = 102400;

		/// <summary>
		/// These ids stay -1 until the constructor, Read or a property setter assigns them.
		/// </summary>
		protected int mSectionId = -1;
		protected int mChannelId = -1;
		protected int mNewsId = -1;
		protected string mTitle = string.Empty;
		protected string mUrl = string.Empty;
		
		#region Constructors

		public Enclosure()
		{
		}

		protected Enclosure( int sectionId, int channelId, string title, string url, int length )
		{
			mSectionId = sectionId;
			mChannelId = channelId;
			mTitle = title;
			mUrl = url;
			mLength = length;
		}

		#endregion

		#region Download

		protected volatile DownloadedState mOnlineStatus;
		public DownloadedState OnlineStatus{
			get{
				return mOnlineStatus;
			}
		}

		/// <summary>
		/// Downloads this enclosure and stores it at the user Options folder.
		/// </summary>
		public abstract void Download();

		internal abstract void DownloadThread();


		/// <summary>
		/// Returns without creating a file when mUrl is empty. An output name without an extension
		/// gets defaultExtension appended, so "episode" with ".mp3" becomes "episode.mp3".
		/// Exceptions from the request or the stream propagate after cleanup.
		/// </summary>
		protected virtual void DownloadFile( string outputFile, string defaultExtension, int fileLengthBytes ){
			HttpWebRequest request = null;
			HttpWebResponse response = null;
			Stream stream = null;
			string localFile = null;
			bool completed = false;
			try{
				if( mUrl == string.Empty )
					return;

				bool fileChanged = false;
				localFile = outputFile;
				if( Path.GetExtension( localFile).Length == 0 )
					localFile += defaultExtension;
				
				request = WebContentPreParser.CreateWebRequest( mUrl, false, string.Empty, string.Empty );
				response = (HttpWebResponse) request.GetResponse();
				stream = response.GetResponseStream();

				using( FileStream fs = new FileStream( localFile, FileMode.Create ) )
				{
					int read = 0;
					int total = 0;
					byte[] chunk = new byte[ BYTES_MILESTONES ];
					do{
						read = stream.Read( chunk, 0, chunk.Length );
						total+=read;

						// The percentage is a fraction, not 0 to 100: with fileLengthBytes 204800
						// and total 102400 it is 0.5. It is -1 when the length is unknown, and it
						// can go above 1 if the server sends more than announced.
						float percentage;
						if( fileLengthBytes > 0 )
							percentage = (float)(total) / (float)fileLengthBytes;
						else
							percentage = -1F;
						NewsSession.ThreadPoolFilesDownload.SignalMilesStone(
							Id,
							mSectionId,
							read,
							percentage						
						);
						
						// If, for any reason, the length of the file being downloaded is two times greater then we registered, we should delete
						// this file and pretend this content is not downloaded. This is to protect from Request Denial and other DDOS attacks
						// against user devices.
						if( ( fileLengthBytes > 0 ) && ( total > ( fileLengthBytes * 2 ) ) ){
							// The chunk that crosses the limit is not written. For example, with
							// fileLengthBytes 1000, the loop stops once total passes 2000. It then
							// leaves normally, and the file is deleted by the fileChanged branch
							// below rather than by the finally block.
							fileChanged = true;
							break;
						}

						fs.Write( chunk, 0, read );
						mDownloadedBytes = total;
					}while( read != 0 );
				}
				// This is set only after the using block has closed the file, so the finally block
				// deletes the file only when an exception interrupted the download.
				completed = true;

				if( fileChanged ){
					mDownloadedBytes = 0;
					try{
						if( File.Exists( localFile ) )
							File.Delete( localFile );
					}catch{ ;}
				}
			}finally{
				try{
					if( stream != null )
						stream.Close();
					if( response != null )
						response.Close();
				}catch{ ;}
				// A download that failed or was aborted leaves no partial file behind; the failure
				// goes on to the caller, which marks the enclosure not downloaded.
				if( !completed && localFile != null ){
					mDownloadedBytes = 0;
					try{
						if( File.Exists( localFile ) )
							File.Delete( localFile );
					}catch{ ;}
				}
			}
		}

		private delegate void UpdateDownloadProgessDelegate( int bytes );

		#endregion

		#region Downloaded bytes watcher

		/// <summary>
		/// Updated after each written chunk and reset to 0 whenever the downloaded file is deleted.
		/// </summary>
		protected volatile int mDownloadedBytes = 0;
		public int DownloadedBytes{
			get{
				return mDownloadedBytes;
			}
		}

		#endregion

		#region Enclosure class Creator

		/// <summary>
		/// Only the major type is used, so "audio/mpeg" becomes "audio" and yields an
		/// AudioVideoEnclosure. The match is case-sensitive, and unknown values fall to
		/// FileEnclosure. "text" yields a HyperlinkEnclosure, which is given no length.
		/// </summary>
		public static Enclosure Create( int sectionId, int channelId, string title, string url, string type, int length )
		{
			// If type contains slashes I need to extract only the first part
			int sep = type.IndexOf( "/" );
			if( sep != -1 )
				type = type.Substring( 0, sep );

			switch( type ){
				case "application":
					return new FileEnclosure( sectionId, channelId, title, url, length );

				case "audio":
					return new AudioVideoEnclosure( sectionId, channelId, title, url, length );

				case "image":
					return new ImageEnclosure( sectionId, channelId, title, url, length );
					
				case "message":
					return new FileEnclosure( sectionId, channelId, title, url, length );

				case "model":
					return new FileEnclosure( sectionId, channelId, title, url, length );

				case "multipart":
					return new FileEnclosure( sectionId, channelId, title, url, length );

				case "text":
					return new HyperlinkEnclosure( sectionId, channelId, title, url );

				case "video":
					return new AudioVideoEnclosure( sectionId, channelId, title, url, length );

				default:
					return new FileEnclosure( sectionId, channelId, title, url, length );
			}
		}

		/// <summary>
		/// The extension is lowercased before matching, so "clip.MOV" gives "video". A name with no
		/// extension, or an unlisted extension, gives "text", which Create turns into a
		/// HyperlinkEnclosure. Note that ".mp4" is classed as audio here.
		/// </summary>
		internal static string DetermineTypeFromFileName( string fileName )
		{
			switch( Path.GetExtension( fileName ).ToLower() ){
				// Audio extensions
				case ".mp3":
				case ".wma":
				case ".aac":
				case ".aif":
				case ".aiff":
				case ".mpa":
				case ".mp1":
				case ".mp2":
				case ".mp4":
				case ".ogg":
				case ".ram":
					return "audio";

				
				// Video extensions
				case ".wmv":
				case ".mpg":
				case ".mpeg":
				case ".avi":
				case ".asf":
				case ".divx":
				case ".mov":
				case ".moov":
				case ".ogm":
				case ".qt":
				case ".rm":
					return "video";


				// Image extensions
				case ".jpg":
				case ".jpeg":
				case ".tiff":
				case ".png":
				case ".bmp":
				case ".dib":
				case ".jpe":
				case ".gif":
					return "image";
				

				// Any other extension
				default:
					return "text";
			}
		}

		#endregion

		#region Public Properties

		public int SectionId{
			get{
				return mSectionId;
			}
			internal set{
				mSectionId = value;
			}
		}

		public int ChannelId{
			get{
				return mChannelId;
			}
			internal set{
				mChannelId = value;
			}
		}

		public int NewsId{
			get{
				return mNewsId;
			}
			set{
				mNewsId = value;
			}
		}

		public string Title{
			get{
				return mTitle;
			}
			set{
				mTitle = value;
			}
		}

		public string Url{
			get{
				return mUrl;
			}
			set{
				// Null is stored as empty so that DownloadFile's empty-URL check covers it.
				mUrl = ( value == null ) ? string.Empty : value;
			}
		}

		protected int mLength;
		public int Length{
			get{
				return mLength;
			}
			internal set{
				mLength = value;
			}
		}

		protected bool mProtected;
		public bool Protected{
			get{
				return mProtected;
			}
			set{
				mProtected = value;
			}
		}

		#endregion

		#region Overrides

		protected override int IndexQty{
			get{
				return 2; // NewsId || Type
			}
		}

		/// <summary>
		/// The field order must match Write exactly. The id and status are stored as Int64 and
		/// narrowed to int. Any read error is swallowed, so the fields after the failing one keep
		/// their previous values.
		/// </summary>
		protected override void Read( System.IO.BinaryReader r )
		{
			try{
				mNewsId			= (int)r.ReadInt64();
				mOnlineStatus	= (DownloadedState)(int)r.ReadInt64();
				mSectionId		= r.ReadInt32();
				mChannelId		= r.ReadInt32();
				mTitle			= r.ReadString();
				mUrl			= r.ReadString();
				mProtected		= r.ReadBoolean();
				mLength			= r.ReadInt32();
			}catch{ ;}
		}

		protected override void Write( System.IO.BinaryWriter w )
		{
			// The id and status are widened to long to match the ReadInt64 calls in Read.
			w.Write( (long)mNewsId );
			w.Write( (long)mOnlineStatus );
			w.Write( mSectionId );
			w.Write( mChannelId );
			w.Write( mTitle );
			w.Write( mUrl );
			w.Write( mProtected );
			w.Write( mLength );
		}

		#endregion
	}
}
