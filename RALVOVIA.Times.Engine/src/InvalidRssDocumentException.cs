/*
 * Exception that carries, beside its message and optional inner exception, the ChannelType given
 * at construction, readable through ChannelType.
 */
using System;

namespace RALVOVIA.Times.Engine
{
    public class InvalidRssDocumentException : Exception
    {
        private ChannelType mChannelType;
        
        public InvalidRssDocumentException(ChannelType channelType, string message) : base(message)
        {
            mChannelType = channelType;
        }

        public InvalidRssDocumentException(ChannelType channelType, string message, Exception ex) : base(message, ex)
        {
            mChannelType = channelType;
        }

        public ChannelType ChannelType
        {
            get { return (mChannelType); }
        }
    }
}
