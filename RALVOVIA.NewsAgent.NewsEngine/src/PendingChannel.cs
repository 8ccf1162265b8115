using System.Threading;

namespace RALVOVIA.NewsAgent.NewsEngine
{
    /// <summary>
    /// Represents information about a channel that is being looked up in an outside system
    /// such as the Syndic8 web service.  In case there is not a match directly found by the
    /// system, the web service will be used to look up channels related to the url or name. 
    /// </summary>
    public class PendingChannel
    {    
        /// <summary>
        /// These ids are set only in the constructors and are read-only afterwards.
        /// </summary>
        private int mChannelId;        
        private int mSectionId;
        private Thread mThread;

        /// <summary>
        /// Constructs a new PendingChannel.
        /// </summary>
        /// <param name="channelId">The id of the channel</param>
        /// <param name="sectionId">The id of the section.</param>
        public PendingChannel(int channelId, int sectionId)
        {            
            mChannelId = channelId;
            mSectionId = sectionId;
        }

        /// <summary>
        /// Constructs a new PendingChannel.
        /// </summary>
        /// <param name="channelId">The id of the channel</param>
        /// <param name="sectionId">The id of the section.</param>
        /// <param name="t">The thread serving the request.</param>
        public PendingChannel(int channelId, int sectionId, Thread t)
        {            
            mChannelId = channelId;
            mSectionId = sectionId;
            // May be null when the first constructor is used; the Thread setter can assign it
            // later.
            mThread = t;
        }

        /// <summary>
        /// The id of the channel.
        /// </summary>
        public int ChannelId
        {
            get
            {
                return mChannelId;
            }
        }

        /// <summary>
        /// The id of the section.
        /// </summary>
        public int SectionId
        {
            get
            {
                return mSectionId;
            }
        }

        /// <summary>
        /// The thread currently serving the request.
        /// </summary>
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
