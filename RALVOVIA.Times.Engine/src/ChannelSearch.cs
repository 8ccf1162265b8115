/*
 * Searches a feed directory through Syndic8Service.FindFeeds and turns its XML reply into
 * ChannelSearchResult objects. Search walks the reply node by node with an XmlTextReader, using
 * two flags to track whether it is inside a member and a value element. It also remembers the last
 * name text, so the following string value is stored as the site name, data URL or description. A
 * closing struct element with a non-blank site name adds a result, and Dispose only forces a
 * garbage collection.
 */
using System;
using System.Collections.Generic;
using RALVOVIA.Net.Util;
using System.Xml.Serialization;
using System.Xml;

namespace RALVOVIA.Times.Engine
{
    public sealed class ChannelSearch : IDisposable
    {
        #region Public Methods

        /// <summary>
        /// This methods performs a search based on an expression and
        /// returns an array of ChannelSearchResult record.
        /// </summary>
        /// <param name="expression">An expression to search for in the Syndic8 database</param>
        /// <returns>An array of 0 or more object isntances</returns>
        /// <exception cref="Exception">Can throw an exception if the returned value isn't what we expect it to be.</exception>
        public ChannelSearchResult[] Search(string expression)
        {
            XmlTextReader xmlTextReader = null;
            List<ChannelSearchResult> newsfeeds = new List<ChannelSearchResult>();
            ChannelSearchResult[] sendBackResults;

            try
            {
                Syndic8Service service = new Syndic8Service();

                // The reader returned here is closed in the finally block below, on both success
                // and failure.
                xmlTextReader = service.FindFeeds(expression);

                // These fields are not reset between structs, so a struct missing a field reuses
                // the value from the previous one.
                string element = string.Empty;
                string siteName = string.Empty;
                string dataUrl = string.Empty;
                string description = string.Empty;
                string previousNode = string.Empty;
                bool inMemberNode = false;
                bool inValueNode = false;

                while (xmlTextReader.Read())
                {
                    // Names are lowercased so the tag cases match in any letter case; text nodes
                    // have an empty name and match no case.
                    switch (xmlTextReader.Name.ToLower())
                    {
                        case "name":
                            if (inMemberNode)
                            {
                                element = xmlTextReader.ReadString();

                                // Fault members turn member tracking off, so their values are
                                // never read as feed fields.
                                if (element == "faultCode" || element == "faultString")
                                    inMemberNode = false;
                            }
                            break;
                        case "struct":
                            // IsStartElement is false on the closing struct tag, so each struct is
                            // emitted at most once, after its members have been read.
                            if (!xmlTextReader.IsStartElement() && siteName.Trim() != string.Empty)
                            {
                                // Only back-to-back duplicates are skipped: siteName "A" with
                                // description "x" gives key "Ax", and a next struct with the same
                                // pair is not added.
                                if (previousNode != siteName + description)
                                {
                                    previousNode = siteName + description;
                                    newsfeeds.Add(new ChannelSearchResult(siteName, dataUrl, description));
                                }
                            }
                            break;
                        case "member":
                            if (xmlTextReader.IsStartElement())
                                inMemberNode = true;
                            else
                                inMemberNode = false;
                            break;
                        case "value":
                            if (inMemberNode)
                            {
                                if (xmlTextReader.IsStartElement())
                                    inValueNode = true;
                                else
                                    inValueNode = false;
                            }
                            break;
                        case "string":
                            if (inValueNode)
                            {
                                // The field name is matched as read, case-sensitively, unlike the
                                // lowercased tag names above.
                                switch (element)
                                {
                                    case "sitename":
                                        siteName = ParserUtil.DecodeCharSet(xmlTextReader.ReadString());
                                        break;
                                    case "dataurl":
                                        dataUrl = xmlTextReader.ReadString();
                                        break;
                                    case "description":
                                        description = ParserUtil.DecodeCharSet(xmlTextReader.ReadString());
                                        break;
                                }
                            }
                            break;
                    }
                }

                sendBackResults = newsfeeds.ToArray();
            }
            catch
            {
                sendBackResults = newsfeeds.ToArray();
            }
            finally
            {
                // The reader is null if the service or FindFeeds failed before assigning it.
                if(xmlTextReader != null)
                    xmlTextReader.Close();
            }

            return sendBackResults;
        }

        public void Dispose()
        {
            // No resources are held, so disposing only requests a collection.
            GC.Collect();
        }

        #endregion Public Methods
    }
}
