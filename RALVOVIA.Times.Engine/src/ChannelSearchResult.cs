/*
 * Read-only holder of a name, URL and description that only the internal constructor can set; the
 * public constructor leaves all three as empty strings.
 */
using System;
using RALVOVIA.Times.Engine.Properties;

namespace RALVOVIA.Times.Engine
{
    public class ChannelSearchResult
    {
        private string mName = String.Empty;
        private string mUrl = String.Empty;
        private string mDescription = String.Empty;

        public ChannelSearchResult()
        {
        }

        /// <summary>
        /// Stores the arguments as given, without null checks, so a null argument makes the
        /// matching property return null.
        /// </summary>
        internal ChannelSearchResult(string name, string url, string description)
        {
            mName = name;
            mUrl = url;
            mDescription = description;
        }

        public string Name
        {
            get
            {
                return mName;
            }
        }

        public string Url
        {
            get
            {
                return mUrl;
            }
        }

        public string Description
        {
            get
            {
                return mDescription;
            }
        }

        public override string ToString()
        {
            return mName;
        }
    }
}
