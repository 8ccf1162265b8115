using System.Text;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	public static class Http
	{
		internal static System.Text.Encoding GetEncodingFromHttpHeader(string headerValue)
		{
			Encoding designatedEncoding = null;
			// A charset at position 0 is ignored, since a valid header must start with the media
			// type.
			int index = headerValue.IndexOf("charset=");
			if (index > 0)
			{
				// Everything after "charset=" is taken, so a trailing parameter or quotes make the
				// lookup fail and return null.
				string encodingText = headerValue.Substring(index + 8);
				try
				{
					designatedEncoding = System.Text.Encoding.GetEncoding(encodingText);
				}
				catch
				{
					// couldn't get encoding, try the others.
				}
			}
			return designatedEncoding;
		}
	}
}
