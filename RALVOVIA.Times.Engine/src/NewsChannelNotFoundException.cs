/*
 * Exception that keeps the URL it was built with, readable through Url; the two-argument form also
 * sets a fixed message and the inner exception.
 */
using System;

namespace RALVOVIA.Times.Engine
{
    public class NewsChannelNotFoundException : Exception
    {
        string mUrl;

        public NewsChannelNotFoundException(string url)
        {
            mUrl = url;
        }

        public NewsChannelNotFoundException(string url, Exception innerException)
            : base("Problem with this NewsChannel.", innerException)
        {
            mUrl = url;
        }

        public string Url
        {
            get { return (mUrl); }
        }
    }
}
