using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RALVOVIA.NewsAgent.NewsEngine
{
    /// <summary>
    /// Serves as a pararellel between the Syndic8Web service and the 
    /// RALVOVIA.NewsAgent.NewsEngine.Syndic8Service.  
    /// 
    /// It is used to use the find feeds service, get the feed information, 
    /// get the list of available feed fields and keep the track of the end of
    /// results.
    /// </summary>
    public class Syndic8Service
    {
        /// <summary>
        /// This const is used to define how many search results are retrieved each method call.
        /// </summary>
        private const string MAX_RESULTS = "100";

        /// <summary>
        /// This tracks the starting position of results for the find feeds methods.
        /// </summary>
        private int mCurrentStartResults = 0;

        /// <summary>
        /// This tracks the lastest search pattern issued to the find feeds service.
        /// </summary>
        private string mCurrentFindFeedsPattern = string.Empty;

        /// <summary>
        /// Lock used within the service to ensure threads do not cross on service calls.
        /// </summary>
        private object mServiceLock = new object();

        /// <summary>
        /// Simple parameterless default constructor.
        /// </summary>
        public Syndic8Service()
        {
        }

        /// <summary>
        /// Find feeds using one or more feed fields.
        /// 
        /// See the syndic 8 documentation for more info. (http://www.syndic8.com/)
        /// </summary>
        /// <param name="pattern">A search pattern, for example use 'MEDIA:Beers' to search for channel about Beer,
        /// or use 'Humor' to search for channel about humor.</param>
        /// <returns>An XmlReader pointing to the root of the find feed search result.</returns>
        public XmlTextReader FindFeeds(string pattern)
        {
            // A new search starts again at the first result and replaces the pattern that
            // FindFeedsNext reuses.
            mCurrentStartResults = 0;
            mCurrentFindFeedsPattern = pattern;            
            return FindFeedsInternal(pattern);            
        }

        /// <summary>
        /// Allows to retrieve next results after an initial call to the FindFeeds(pattern).
        /// </summary>
        /// <returns>An XmlReader pointing to the root of the find feed search result.</returns>
        /// <exception cref="ApplicationException">When there is no pattern that could be found from a previous search.</exception>
        public XmlTextReader FindFeedsNext()
        {
            // The pattern is empty only until FindFeeds has been called, assuming it was not
            // called with an empty pattern.
            if (mCurrentFindFeedsPattern.Length == 0)
            {
                throw new ApplicationException("FindFeedsNext called without a first call to FindFeeds.");
            }            
            return FindFeedsInternal(mCurrentFindFeedsPattern);
        }

        /// <summary>
        /// Used internally to perform the actual search process between the initia search results and the 
        /// next results.
        /// </summary>
        /// <param name="pattern">The search pattern.  Usually MEDIA:blabla.</param>
        /// <returns>The same XmlReader as for the FindFeeds(pattern) method.</returns>
        private XmlTextReader FindFeedsInternal(string pattern)
        {
            // The lock keeps the read and update of the start position in step when threads share
            // one service instance.
            lock(mServiceLock)
            {
                List<string> ids = new List<string>();
                                
                // We use the service instance to issue the request, then
                // as described in http://www.syndic8/help/ws-docs/find_feeds.txt,
                // Perform the request again to get the actual feed.
                using (XmlRpcRequest request = new XmlRpcRequest("http://www.syndic8.com/xmlrpc.php", "syndic8.FindFeeds"))
                {
                    request.AddParameter(new ScalarStringParam(pattern));
                    request.AddParameter(new ScalarStringParam("feedid"));
                    request.AddParameter(new ScalarIntParam(MAX_RESULTS));
                    request.AddParameter(new ScalarIntParam(mCurrentStartResults.ToString()));
                    XmlTextReader reader = null;

                    // stream the response of the Find Feeds method.
                    try
                    {
                        // The first call returns only feed ids; each int element in the response
                        // is taken as one id.
                        reader = new XmlTextReader(new StreamReader(request.GetResponse(), true));
                        while (reader.Read())
                        {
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

                // keep the ids in the end.
                mCurrentStartResults += ids.Count;

		        // Get the feed information.
                return GetFeedInfo(ids);
            }
        }

        /// <summary>
        /// Queries the subscribing ids with the "sitename", "dataurl" and "description" fields.
        /// See the documentation in http://www.syndic8.com/help/ws-docs/find_feeds.txt for more information.
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public XmlTextReader GetFeedInfo(List<string> ids)
        {
            XmlTextReader reader = null;
            using (XmlRpcRequest request = new XmlRpcRequest("http://www.syndic8.com/xmlrpc.php", "syndic8.GetFeedInfo"))
            {
                // first pararmeter is the array of ids to query.
                ArrayParam feedIds = new ArrayParam();
                foreach (string id in ids)
                {
                    feedIds.AddElementArray(new ScalarIntParam(id));
                }

                // second parameter is the list of parameters to return.
                ArrayParam parameters = new ArrayParam();
                parameters.AddElementArray(new ScalarStringParam("sitename"));
                parameters.AddElementArray(new ScalarStringParam("dataurl"));
                parameters.AddElementArray(new ScalarStringParam("description"));

                // arguments are added.
                request.AddParameter(feedIds);
                request.AddParameter(parameters);
                // The whole response is buffered in memory so the network stream can be closed
                // before the request is disposed. The returned reader reads from that buffer.
                Stream response = request.GetResponse();
                MemoryStream transfer = new MemoryStream();
                StreamUtil.CopyStream(response, transfer);
                response.Close();
                transfer.Position = 0;
                reader = new XmlTextReader(transfer);
            }
            return reader;
        }

        /// <summary>
        /// This method ask the syndic 8 webservice to return the list of fields availables.
        /// </summary>
        /// <returns>The feeds inforamtion</returns>
        public List<string> GetFeedFields()
        {
            using (XmlRpcRequest request = new XmlRpcRequest("http://www.syndic8.com/xmlrpc.php", "syndic8.GetFeedFields"))
            {
                Stream st = null;
                XmlTextReader reader = null;
                try
                {
                    st = request.GetResponse();
                    reader = new XmlTextReader(st);
                    List<string> feed = new List<string>();
                    // Every string element is taken as a field name; any other content is skipped.
                    while (reader.Read())
                    {
                        if (reader.Name == "string")
                        {
                            feed.Add(reader.ReadString());
                        }
                    }
                    return feed;
                }
                finally
                {
                    if (st != null)
                        st.Close();
                    if (reader != null)
                        reader.Close();
                }
            }
        }
    }
}
