using System.IO;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	/// <summary>
	/// Summary description for StreamUtil.
	/// </summary>
	public static class StreamUtil
	{
		/// <summary>
		/// Copies the contents of one stream to another
		/// </summary>
		/// <param name="src">Stream to read from</param>
		/// <param name="dst">Destination stream</param>
		public static void CopyStream(Stream src, Stream dst) {
			// Read may return fewer bytes than asked; only zero marks the end of the source, and
			// neither stream is closed here.
			byte[] buf = new byte[4096];
			while(true) {
				int amountRead = src.Read(buf, 0, 4096);
				if(amountRead == 0) return;
				dst.Write(buf, 0, amountRead);
			}
		}
	}
}
