/*
 * Holds a channel id and a section id, which are fixed once constructed, plus an optional thread
 * that can be given to the constructor or set later through the Thread property.
 */
using System.Threading;
namespace RALVOVIA.Times.Engine
{
	public class PendingChannel
	{
		private int mChannelId;
		private int mSectionId;
		private Thread mThread;

		public PendingChannel(int channelId, int sectionId)
		{
			mChannelId = channelId;
			mSectionId = sectionId;
		}

		public PendingChannel(int channelId, int sectionId, Thread t)
		{
			mChannelId = channelId;
			mSectionId = sectionId;
			mThread = t;
		}
    
		public int ChannelId
		{
			get
			{
				return mChannelId;
			}
		}
    
		public int SectionId
		{
			get
			{
				return mSectionId;
			}
		}

		public Thread Thread
		{
			get
			{
				return mThread;
			}
			set
			{
				mThread = value;
			}
		}
	}
}
