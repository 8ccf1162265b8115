/*
 * Exception carrying only an optional message and no further data of its own.
 */
using System;

namespace RALVOVIA.Times.Engine
{
	public class OfflineException: Exception
	{
		public OfflineException()
		{
		}

		public OfflineException(string message):base(message)
		{
		}
	}
}
