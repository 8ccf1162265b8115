using System;
using System.Collections.Generic;
using System.Xml;
using RALVOVIA.Databases;
using System.IO;

namespace RALVOVIA.Times.Engine
{
	public abstract class WebContentSyndicationParser
	{
		protected NewsChannel mChannel;
		protected Dictionary<string, News> mNewsGuid;
		protected bool mChangesOccured = false;
		protected List<string> mNewNewsGuid = new List<string>();
		protected int mRefreshId = DateTime.Now.GetHashCode();
		protected bool mFrontPageSearchable = true;

		private int mMaxEnclosureSize;

		protected List<Enclosure> mImagesEnclosures = new List<Enclosure>();
		protected List<Enclosure> mFilesEnclosures = new List<Enclosure>();
		private int mTotalBytesToDownloadFiles = 0;
		private int mTotalBytesToDownloadImages = 0;

		public WebContentSyndicationParser( NewsChannel channel )
		{
			mChannel = channel;
			// In long, then capped: the options' "no limit" is int.MaxValue megabytes.
			mMaxEnclosureSize = (int)Math.Min( (long)Options.MaxEnclosureSize * 1048576, int.MaxValue );
		}

		/// <summary>
		/// Called to start the refreshing process. This call can run in a thread other than the main thread.
		/// A failure goes to the caller, which then does not stamp the channel as refreshed.
		/// </summary>
		internal void Refresh( XmlReader reader ){
			mTotalBytesToDownloadFiles = 0;
			mTotalBytesToDownloadImages = 0;

			try{
				mNewsGuid = new Dictionary<string, News>();
				RecordList<News> newsList = mChannel.Database.Records<News>( News.IDX_CHANNEL_ID, mChannel.Id );
				foreach( News news in newsList ){
					mNewsGuid[ news.Guid ] = news;
				}


				RefreshContent( reader );
				// A feed cut short leaves the reader in error, also where a parser skipped the item it
				// broke in; the news it did not reach are then not deleted below.
				if( reader.ReadState == ReadState.Error )
					throw new XmlException( "The feed ends before its document does." );
				ProcessEnclosures();

				NewsSession.ThreadPoolRefresh.Signal( mChannel.Id, mChannel.NewsSectionId );
				mChannel.Signaled = true;

				// If there are any news that where NOT updated,
				// we should remove them because we assume they are no longer applicable to this channel.
				if( mNewsGuid.Count > 0 ){
					foreach( KeyValuePair<string, News> item in mNewsGuid ){
						item.Value.Delete();
					}
				}
			}finally{
				GC.Collect();
			}
		}


		/// <summary>
		/// This method should be implemented by derived classes to do the parsing
		/// of the XML content returned from Web request.
		/// </summary>
		protected abstract void RefreshContent( XmlReader reader );

		#region Image Extracting

		protected void VerifyIfNewsHasImages( string content, List<Enclosure> enclosures ){
			// Skip whole process if image fecth from content is disabled
			try{
				if( ( mChannel.OverridesRefreshOptions && !mChannel.DownloadsImages ) ||
					( !mChannel.OverridesRefreshOptions && !Options.DownloadNewsImages  ) )
					return;
				
				int pos = 0;
				int nextBracket = 0;
				while( pos >= 0 ){
					pos = content.IndexOf( "<img", pos );
					if( pos >= 0 ){
						nextBracket = content.IndexOf( ">", pos );
						if( nextBracket > 0 ){
							string imgUrl = ExtractUrlFromFragment( content.Substring( pos, nextBracket - pos + 1 ) );
							if( imgUrl.Length > 0 )
								enclosures.Add( new EmbeddedImageEnclosure( mChannel.NewsSectionId, mChannel.Id, string.Empty, imgUrl, 0 ) );
						}
						pos++;
					}
				}
			}catch{
			}
		}

		#endregion

		/// <summary>
		/// Called from derived classes when a parsed news must be added to NewsDatabase
		/// </summary>
		protected bool ProcessParsedNews( News news, List<Enclosure> enclosures ){
			if( news.Title == string.Empty )
				return false;

			if( news.Guid == null || news.Guid == string.Empty ){
				news.Guid = news.Title + news.Link + news.Description.GetHashCode().ToString();
			}

			if( mNewsGuid.Count > 0 && mNewsGuid.ContainsKey( news.Guid ) ){
				enclosures.Clear();
				enclosures.TrimExcess();
				mNewsGuid.Remove( news.Guid );
				return false;
			}

			mNewNewsGuid.Add( news.Guid );
			news.State = NewsState.New;
			news.Create( mChannel.Database );
			mChangesOccured = true;

			foreach( Enclosure record in enclosures ){
				record.NewsId = news.Id;
				record.Create( mChannel.Database );

				if( record is EmbeddedImageEnclosure ){
					mImagesEnclosures.Add( record );
					mTotalBytesToDownloadImages+= record.Length;
				}else{
					if( ( mChannel.OverridesRefreshOptions && ( ( (long)mChannel.MaxEnclosureSize * 1048576 ) > record.Length ) ) ||
						(!mChannel.OverridesRefreshOptions && ( mMaxEnclosureSize > record.Length ) )){
						if( !( record is HyperlinkEnclosure ) ){
							mFilesEnclosures.Add( record );
							mTotalBytesToDownloadFiles += record.Length;
						}
					}
				}	
			}

			enclosures.Clear();
			enclosures.TrimExcess();

			return true;
		}

		private void ProcessEnclosures(){
			if( mImagesEnclosures.Count > 0 ){
				NewsSession.ThreadPoolImagesDownload.AddBatch( mImagesEnclosures, mTotalBytesToDownloadImages );
				mImagesEnclosures.Clear();
				mImagesEnclosures.TrimExcess();
			}

			if( mFilesEnclosures.Count > 0 ){
				NewsSession.ThreadPoolFilesDownload.AddBatch( mFilesEnclosures, mTotalBytesToDownloadFiles );
				mFilesEnclosures.Clear();
				mFilesEnclosures.TrimExcess();
			}
		}

		protected void RefreshWithFullContent( News news ){
		}

		private string ExtractUrlFromFragment( string fragment ){
			// move to src=" (there's no way to find an attribute src that doesnt contain this
			// pattern, since src is usually the first attribute declared
			int startPos = 0;
			int endPos = 0;
			startPos = fragment.IndexOf( "src" );
			if( startPos == -1 )
				return string.Empty;

			startPos = fragment.IndexOf( "\"", startPos );
			if( startPos > 0 ){
				endPos = fragment.IndexOf( "\"", startPos + 1 );
				fragment = fragment.Substring( startPos + 1, endPos - startPos - 1 );

				if( fragment.StartsWith( "/" ) ){
					return mChannel.Url.Substring( 0, mChannel.Url.IndexOf( "/", mChannel.Url.IndexOf( "://" ) + 3 ) ) + fragment;
				}else if( fragment.StartsWith( "http://" ) || fragment.StartsWith( "https://" ) ){
					return fragment;
				}else{
					return mChannel.Url.Substring( 0, mChannel.Url.LastIndexOf( "/" ) + 1 ) + fragment;
				}
			}

			return string.Empty;
		}
	}
}
