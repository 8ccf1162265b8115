/*
 * Exception naming a channel type whose syndication format cannot be handled. The type is kept for
 * callers. The one-argument constructor builds a message that names the type, and the other uses
 * the text it is given.
 */
using System;

namespace RALVOVIA.Times.Engine 
{
	public class SyndicationFormatNotSupportedException: Exception
	{
		private ChannelType mChannelType;

		#region constructors
		public SyndicationFormatNotSupportedException(ChannelType type)
			:base("The following web syndication format is not supported:"+type.ToString())
        {
			mChannelType = type;
        }
        
		public SyndicationFormatNotSupportedException(ChannelType type, string message):
			base(message)
        {
            mChannelType = type;
        }
		#endregion
        
		#region properties

		public ChannelType ChannelType
		{
			get
			{
				return mChannelType;
			}
		}
        

		#endregion
	}
}
