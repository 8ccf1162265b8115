using System;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	/// <summary>
	/// Summary description for OfflineException.
	/// </summary>
	public class OfflineException : Exception
	{
		/// <summary>
		/// No message is supplied; the base exception's default message is used.
		/// </summary>
		public OfflineException()
		{
		}
		
		public OfflineException(string message) : 
			base(message)
		{
		}
	}
}
