using System;
using System.Collections.Generic;
using System.Xml;

namespace RALVOVIA.NewsAgent.NewsEngine
{
    /// <summary>
    /// Provides Search operations for the News Agent
    /// The seach web services used is Syndic8.
    /// </summary>
    public sealed class ChannelSearch : IDisposable
    {
        /// <summary>
        /// Constructs a new ChannelSearch object.
        /// </summary>
        public ChannelSearch()
        {
        }

        /// <summary>
        /// Search for channels with a given search expression.
        /// </summary>
        /// <param name="expression">The search expression.</param>
        /// <returns>A list of channel matching the search expression or empty if nothing was found.</returns>
        public List<ChannelSearchResult> Search(string expression)
        {
            // used to stream channel returned by syndic8.
            XmlTextReader reader = null; 
            
            // The reulst of the syndic8 search.
            List<ChannelSearchResult> results = new List<ChannelSearchResult>();                         
    
            try
            {
                // Open the Syndic8 service and send the request
                Syndic8Service syndic8 = new Syndic8Service();
                // A failure anywhere from here on, including the network call, is swallowed by the
                // catch below, and whatever was collected so far is returned.
                reader = syndic8.FindFeeds(expression);      
                
                // Temporary variables used to fill in wanted the fields.
                string lastItemName = string.Empty;
                string sitename = string.Empty;
                string dataurl = string.Empty;
                string description = string.Empty;  
                string buffer = string.Empty;
                bool inMemberTag = false;
                bool inValueTag = false;

                // The response is read as a flat stream of nodes, so the two flags below track
                // whether the reader is inside a member element and its value element.
                while (reader.Read())
                {                    
                    // Start and end tags share a name, so each case uses IsStartElement to tell
                    // which one it has reached.
                    switch (reader.Name.ToLower()) 
                    {                          
                        case "struct":
                            // Create a channel element from the attributes we found in the previous
                            // items.  If it was already added with the same name, do not add it again.
                            if (!reader.IsStartElement() && sitename.Trim() != string.Empty && buffer != sitename + description)
                            {
                                buffer = sitename + description;
                                results.Add(new ChannelSearchResult(sitename, dataurl, description));
                            }
                            break;
                        case "member":
                            if (reader.IsStartElement()) inMemberTag = true;
                            else inMemberTag = false;
                            break;
                        case "name":
                            if(inMemberTag)
                            {
                                lastItemName = reader.ReadString();
                                // Inside a fault struct the member flag is cleared, so fault
                                // fields are never read as channel data.
                                if(lastItemName == "faultCode" || lastItemName == "faultString") inMemberTag = false;
                            }
                            break;
                        case "value":
                            if (inMemberTag)
                            {
                                if (reader.IsStartElement()) inValueTag = true;
                                else inValueTag = false;
                            }
                            break;
                        case "string":
                            if (inValueTag)
                            {
                                // Only the three fields asked for in GetFeedInfo are kept; any
                                // other member name is ignored.
                                switch (lastItemName)
                                {
                                    case "sitename":
                                        sitename = reader.ReadString();
                                        break;
                                    case "dataurl":
                                        dataurl = reader.ReadString();
                                        break;
                                    case "description":
                                        description = reader.ReadString();
                                        break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                return results;
            }
            catch
            {
                // An empty or partial list means either that nothing was found or that the request
                // failed; callers cannot tell which.
                return results;
            }
            finally
            {
                // Close the resources.
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Implements IDisposable.Dispose() by force a garbage collect.
        /// </summary>
        public void Dispose()
        {
            // Dispose holds no resources of its own; it only forces a garbage collection.
            GC.Collect();
        }
    }


}
