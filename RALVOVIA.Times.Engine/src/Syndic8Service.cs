/*
 * Searches the Syndic8 XML-RPC service for feeds matching a text pattern, one page at a time.
 * FindFeeds resets the offset and stores the pattern, FindFeedsNext reuses them, and both call
 * FindFeedsInternal, which fetches up to 125 feed ids from the current offset, advances the offset
 * by the number returned and passes the ids to GetFeedInfo for site name, data URL and
 * description. The public methods catch every exception and return null, so a network failure and
 * a FindFeedsNext before any FindFeeds look the same to the caller.
 */
using System;
using System.Collections.Generic;
using XmlTextReader = System.Xml.XmlTextReader;
using System.IO;
using MemoryStream = System.IO.MemoryStream;

namespace RALVOVIA.Times.Engine
{
    public class Syndic8Service
    {
        /// <summary>
        /// Pattern and result offset of the current search, shared by FindFeeds and FindFeedsNext.
        /// </summary>
        private string mCurrentFindFeedsPattern = string.Empty;
        private int mCurrentStartResults = 0;
        private object mServiceLock = new object();
        /// <summary>
        /// Page size, kept as a string because ScalarIntParam is built from text.
        /// </summary>
        private const string MAX_RESULTS = "125";

        public Syndic8Service()
        { 
        }

        public XmlTextReader FindFeeds(string pattern)
        {
            try
            {
                // A new search starts again from the first result.
                mCurrentStartResults = 0;
                mCurrentFindFeedsPattern = pattern;
                return (FindFeedsInternal(pattern));
            }
            catch
            {
                return null;
            }
        }

        public XmlTextReader FindFeedsNext()
        {
            try
            {
                // An empty pattern counts as no search, so after FindFeeds("") this also returns
                // null.
                if (mCurrentFindFeedsPattern.Length == 0)
                    throw new ApplicationException(
                        "FindFeedsNext called without a first call to FindFeeds."
                        );

                return (FindFeedsInternal(mCurrentFindFeedsPattern));
            }
            catch
            {
                return null;
            }
        }

        private XmlTextReader FindFeedsInternal(string pattern)
        {
            // The lock serializes the fetch and the offset update made after it.
            lock (mServiceLock)
            {
                List<string> ids = new List<string>();

                using (XmlRpcRequest request =
                    new XmlRpcRequest("http://www.syndic8.com/xmlrpc.php"
                    , "syndic8.FindFeeds")
                    )
                {
                    // Parameters go in this order: pattern, the field name "feedid", the page size
                    // and the start offset.
                    request.AddParameter(new ScalarStringParam(pattern));
                    request.AddParameter(new ScalarStringParam("feedid"));
                    request.AddParameter(new ScalarIntParam(MAX_RESULTS));
                    request.AddParameter(new ScalarIntParam(
                        mCurrentStartResults.ToString())
                        );

                    XmlTextReader reader = null;

                    try
                    {
                        // The StreamReader detects the response encoding; with XmlResolver null no
                        // external resources are resolved while reading.
                        reader = new XmlTextReader(new StreamReader((request.GetResponse()), true));
                        reader.XmlResolver = null;

                        while (reader.Read())
                        {
                            // The text of every int element in the response is taken as a feed id.
                            if (reader.Name == "int")
                            {
                                ids.Add(reader.ReadString());
                            }
                        }
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();
                    }
                }

                // The offset advances by this page's count. For example, after a first page of
                // 125 ids the next start is 125.
                mCurrentStartResults += ids.Count;
                // The ids go straight to a second request; an empty page sends an empty id array.
                return (GetFeedInfo(ids));
            }
        }


        /// <summary>
        /// Returns a reader over the feed details for the given ids, or null on any failure; the
        /// caller owns the reader and must close it.
        /// </summary>
        public XmlTextReader GetFeedInfo(List<string> ids)
        {
            try
            {
                XmlTextReader reader = null;

                using (XmlRpcRequest request =
                    new XmlRpcRequest("http://www.syndic8.com/xmlrpc.php"
                    , "syndic8.GetFeedInfo")
                    )
                {
                    ArrayParam param1 = new ArrayParam();
                    foreach (string s in ids)
                    {
                        // Each id string is sent as an integer parameter.
                        param1.AddElementArray(new ScalarIntParam(s));
                    }

                    // Field names requested for each feed.
                    ArrayParam param2 = new ArrayParam();
                    param2.AddElementArray(new ScalarStringParam("sitename"));
                    param2.AddElementArray(new ScalarStringParam("dataurl"));
                    param2.AddElementArray(new ScalarStringParam("description"));

                    request.AddParameter(param1);
                    request.AddParameter(param2);

                    System.IO.Stream stream = request.GetResponse();

                    // The response is copied into memory so the returned reader stays usable after
                    // the request is disposed at the end of the using block.
                    MemoryStream ms = new MemoryStream();
                    StreamUtil.CopyStream(stream, ms);
                    stream.Close(); 

                    // The copy leaves the position at the end; it is rewound so the reader starts
                    // at the beginning.
                    ms.Position = 0;
                    reader = new XmlTextReader(ms);
                    reader.XmlResolver = null;
                }

                return (reader);
            }
            catch
            { return null; }
        }

        /// <summary>
        /// Returns the text of every string element in the field-list response, or null on any
        /// failure.
        /// </summary>
        public List<string> GetFeedFields()
        {
            try
            {
                using (XmlRpcRequest request =
                    new XmlRpcRequest("http://www.syndic8.com/xmlrpc.php"
                    , "syndic8.GetFeedFields")
                    )
                {
                    System.IO.Stream stream = null;
                    XmlTextReader reader = null;

                    try
                    {
                        stream = request.GetResponse();
                        reader = new XmlTextReader(stream);
                        reader.XmlResolver = null;

                        List<string> result = new List<string>();

                        while (reader.Read())
                        {
                            if (reader.Name == "string")
                            {
                                result.Add(reader.ReadString());
                            }
                        }

                        return (result);
                    }
                    finally
                    {
                        // The stream and the reader are both closed whether the read succeeds or
                        // throws.
                        if (stream != null)
                            stream.Close();

                        if (reader != null)
                            reader.Close();
                    }
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
