/*
 * Holds one channel search hit as a read-only name, URL and description. The public constructor
 * leaves all three empty, and ToString returns the name.
 */
namespace RALVOVIA.NewsAgent.NewsEngine
{
	public class ChannelSearchResult
	{
		private string mName = string.Empty;
		private string mUrl = string.Empty;
		private string mDescription = string.Empty;
		
		public ChannelSearchResult ()
		{
			
		}
		
		internal ChannelSearchResult (string name, string url, string description)
		{
			mName = name;
			mUrl = url;
			mDescription = description;
		}

		public string Name 
		{
			get {return mName;}
		}
		public string Url 
		{
			get {return mUrl;}
		}
		public string Description 
		{
			get {return mDescription;}
		}

		public override string ToString ()
		{
			return mName;
		}
	}

}
