/*
 * Reports a syndication format that isn't supported and keeps its ChannelType for callers; the
 * one-argument constructor builds its message by appending the type's name.
 */
using System;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	public class SyndicationFormatNotSupportedException : Exception
	{
		private ChannelType mChannelType;

		public SyndicationFormatNotSupportedException(ChannelType type) : 
			base ("The following web syndication format is not supported:" + type.ToString())
		{
			
			this.mChannelType = type;
		}

		public SyndicationFormatNotSupportedException(ChannelType type, string message) : 
			base(message)
		{
			mChannelType = type;
		}

		public ChannelType ChannelType 
		{
			get { return mChannelType; }
		}
	}
}
