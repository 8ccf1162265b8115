// RALVOVIA.Net.Util.Http: the older engine's (RALVOVIA.NewsAgent.NewsEngine) Http helper, moved into this stand-in of the
// maker's network library; GetHttpWebRequest applies the proxy settings of ApplicationOptions and
// leaves the request's default proxy (WebRequest.DefaultWebProxy, http_proxy under Mono) when
// none is set.
using System.Text;
using System;
using System.Net;
using RALVOVIA.CoreLib;

namespace RALVOVIA.Net.Util
{
	public static class Http
	{
		public static HttpWebRequest GetHttpWebRequest(string url)
		{
			return GetHttpWebRequest(new Uri(url.Trim()));
		}

		public static HttpWebRequest GetHttpWebRequest(Uri uri)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			if (ApplicationOptions.UseProxy && ApplicationOptions.ProxyUrl.Length > 0)
			{
				string proxyUrl = ApplicationOptions.ProxyUrl;
				if (proxyUrl.IndexOf("://") < 0)
					proxyUrl = "http://" + proxyUrl;
				WebProxy proxy = new WebProxy(new UriBuilder(proxyUrl) { Port = ApplicationOptions.ProxyPort }.Uri);
				if (ApplicationOptions.ProxyUserId.Length > 0)
					proxy.Credentials = new NetworkCredential(ApplicationOptions.ProxyUserId, ApplicationOptions.ProxyPassword, ApplicationOptions.ProxyDomain);
				request.Proxy = proxy;
			}
			return request;
		}

		public static System.Text.Encoding GetEncodingFromHttpHeader(string headerValue)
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
