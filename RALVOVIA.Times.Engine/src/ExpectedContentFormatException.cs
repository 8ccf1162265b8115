/*
 * Exception that carries both the channel type a parser expected and the type it actually found;
 * only the expected type appears in the message text.
 */
using System;

namespace RALVOVIA.Times.Engine
{
	public class ExpectedContentFormatException: Exception
	{
		private ChannelType mExpectedChannelType;
		private ChannelType mCurrentChannelType;

		public ExpectedContentFormatException(ChannelType expected, ChannelType current):
			base("Expected channel type:"+expected.ToString())
		{
			mExpectedChannelType=expected;
			mCurrentChannelType=current;
		}
		
		#region properties

		public ChannelType ExpectedChannelType
		{
			get
			{
				return mExpectedChannelType;
			}
		}
        
		public ChannelType CurrentChannelType
		{
			get
			{
				return mCurrentChannelType;
			}
		}


		#endregion
	}
}
