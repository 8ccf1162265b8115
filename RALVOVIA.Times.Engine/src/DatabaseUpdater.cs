/*
 * Rebuilds or incrementally updates the local news database from an update document holding
 * sections, channels, languages and messages. ProceedWithUpgrade wipes and recreates the data
 * folders and database, then calls UpdateInformation. UpdateInformation loads the document from a
 * bundled updates.xml or from the server, then hands each change element to a private handler by
 * element name while raising progress events. The handlers share a section-id cache that
 * UpdateInformation builds first and clears at the end, so they can only run inside that pass.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

using RALVOVIA.Databases;
using RALVOVIA.Times.Engine.LanraRiaComm;
using RALVOVIA.Information;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Provides routines to update the records of the database from a distance database.
    /// </summary>
    internal class DatabaseUpdater
    {
        #region ===  Private fields ===
        /// <summary>
        /// Maps each section's PreConfiguredId to its database Id; it is null outside
        /// UpdateInformation, so the section and channel handlers must only be called during that
        /// method.
        /// </summary>
        private Dictionary<string, int> mSectionsCodeCache; // Improves performance.
        #endregion

        #region ===  Public Methods ===

        /// <summary>
        /// Handles the upgrade of the database.
        /// </summary>
        public void ProceedWithUpgrade(int lastUpdateIdForSchema, int schemaVersion)
        {
            // A failed delete is ignored; the checks below still recreate any folder that is
            // missing.
            try
            {
                // Delete the old database, and recreate it.
                if (Directory.Exists(Options.A6TimesRoot))
                    Directory.Delete(Options.A6TimesRoot, true);
            }
            catch
            {
            }

            if (!Directory.Exists(Options.A6TimesRoot))
                Directory.CreateDirectory(Options.A6TimesRoot);
            if (!Directory.Exists(Options.EnclosuresLocation))
                Directory.CreateDirectory(Options.EnclosuresLocation);

            // lastUpdateIdForSchema =0 to avoid duplicate items
            lastUpdateIdForSchema = 0;


            // The new Database replaces the session's one, and LastUpdateId is reset with it, so
            // the next step fetches every update from the start.
            NewsSession.Database = new Database(Options.Database, schemaVersion, Options.FileThresholdInKBytes);
            Options.LastUpdateId = lastUpdateIdForSchema;

            // Repopulates the empty database, then RefreshAll lets the session reload from it.
            UpdateInformation();
            NewsSession.RefreshAll();
        }

        /// <summary> 
        /// Updates the sections and news channels. 
        /// </summary> 
        public void UpdateInformation()
        {
            try
            {
                // this is a little bit dirty.
                Options.InitialConfiguration = true;

                XmlDocument doc = new XmlDocument();
                string s = NewsSession.AppPath + "\\updates.xml";
                string m = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

                // The bundled file is used only when the database holds at most one record, i.e.
                // on a first fill; otherwise the server is asked for updates after LastUpdateId.
                if (File.Exists(s) && NewsSession.Database.RecordQty <= 1)
                {
                    doc.Load(s);
                }
                else
                {
                    using (ServerCommunications s1 = new ServerCommunications())
                    {
                        // Returning here still runs the finally block, so listeners get the final
                        // progress event although nothing was applied.
                        if (!Options.ActivationGuid.HasValue && !NewsSession.IsBetaSoftware())
                        {
                            // "ActivationStatus.NotActivated" or "ActivationStatus.DoesNotExist" happens when this 
                            // software is in beta test.
                            return;
                        }
                        XmlNode newDocument =
                            s1.GetTimesInformationEx(Options.LastUpdateId, m,
                            Options.ActivationGuid.Value.ToString(), /* Should never be null here. */
                            MobileSystem.GetDeviceID());

                        // A null reply means no update was available; LastUpdateId stays
                        // unchanged.
                        if (newDocument == null) // No update was available if newDocument is null.
                            return;
                        doc.LoadXml(newDocument.OuterXml);
                    }
                }

                int tempLastUpdateId = Options.LastUpdateId;

                NewsSession.RaiseDbInitializationChanged(0);

                // Ensure supported language.
                if (m != "en" && m != "fr")
                    m = "en";

                // For performance, we want to compute the complete count first.
                RecordList<NewsSection> rl = NewsSession.Database.Records<NewsSection>();
                // If two sections share a PreConfiguredId, the first one read is kept.
                mSectionsCodeCache = new Dictionary<string, int>(rl.Count);
                foreach (NewsSection ns in rl)
                {
                    if (!mSectionsCodeCache.ContainsKey(ns.PreConfiguredId))
                    {
                        mSectionsCodeCache.Add(ns.PreConfiguredId, ns.Id);
                    }
                }

                // Complete count.
                float totalUpdates = 0;
                // Every change element of every update item is counted, including items skipped
                // below for having an old id, so progress reaches 1 only when no item is skipped.
                foreach (XmlElement xeUpdateItem in doc.DocumentElement.ChildNodes)
                    foreach (XmlElement xeUpdateElement in xeUpdateItem.ChildNodes)
                        totalUpdates++;

                int updatesCount = 0;

                foreach (XmlElement xeUpdateItem in doc.DocumentElement.ChildNodes)
                {
                    // The id is taken from each item in document order, so LastUpdateId ends at
                    // the last item's id. Example: stored 5, items 4, 6, 7 gives 4 skipped, 6 and
                    // 7 applied, and 7 saved.
                    tempLastUpdateId = Convert.ToInt32(xeUpdateItem.Attributes["id"].Value);

                    if (Options.LastUpdateId < tempLastUpdateId)
                    {
                        foreach (XmlElement xeUpdateElement in xeUpdateItem.ChildNodes)
                        {
                            switch (xeUpdateElement.Name)
                            {
                                // Sections are added only for the chosen language, while channels
                                // of any language are added and the language only decides whether
                                // they start selected.
                                case "section-add":
                                    if (xeUpdateElement.Attributes["lang"].Value == m)
                                        AddSection(xeUpdateElement);
                                    break;
                                case "section-delete":
                                    DeleteSection(xeUpdateElement);
                                    break;
                                case "section-update":
                                    UpdateSection(xeUpdateElement);
                                    break;
                                case "channel-add":
                                    AddChannel(xeUpdateElement, m);
                                    break;
                                case "channel-delete":
                                    DeleteChannel(xeUpdateElement);
                                    break;
                                case "channel-update":
                                    UpdateChannel(xeUpdateElement);
                                    break;
                                case "language-add":
                                    NewsSession.RaiseNewLanguage(
                                        xeUpdateElement.Attributes["code"].Value,
                                        xeUpdateElement.Attributes["name"].Value
                                    );
                                    break;
                                case "message":
                                    NewsSession.RaiseNewMessage(xeUpdateElement.Attributes["text"].Value);
                                    break;

                            }
                            // Unknown element names still count, so the ratio keeps matching
                            // totalUpdates. Example: after 3 of 6 elements, 0.5 is reported.
                            updatesCount++;
                            NewsSession.RaiseDbInitializationChanged(updatesCount / totalUpdates);
                        }
                    }
                }

                // This is reached only if every element succeeded; after an exception the old id
                // stays and the same updates are tried again next time.
                Options.LastUpdateId = tempLastUpdateId;
                // The cache is not needed anymore.
                mSectionsCodeCache = null;
            }
            catch (Exception exc)
            {
                // Exceptions are written only to debug output; callers get no error.
                System.Diagnostics.Debug.WriteLine(exc);
            }
            finally
            {
                Options.InitialConfiguration = true;
                NewsSession.RaiseDbInitializationChanged(100);
            }
        }

        #endregion

        #region ===  XML Handling Subroutines ===

        /// <summary>
        /// An id that is already cached is skipped, so a repeated section-add creates no duplicate.
        /// </summary>
        private void AddSection(XmlElement operation)
        {
            if (!mSectionsCodeCache.ContainsKey(operation.Attributes["id"].Value))
            {
                NewsSection ns = new NewsSection(
                    operation.Attributes["id"].Value,
                    operation.Attributes["text"].Value);
                ns.Create(NewsSession.Database);
                // Caching the new Id lets section-update and channel-add elements later in the
                // same document find this section.
                mSectionsCodeCache.Add(ns.PreConfiguredId, ns.Id); // Update cache.
                NewsSession.RaiseSectionListChanged();
            }
        }

        /// <summary>
        /// Scans the database rather than the cache, and deletes only the first section whose
        /// PreConfiguredId matches.
        /// </summary>
        private void DeleteSection(XmlElement operation)
        {
            RecordList<NewsSection> rl = NewsSession.Database.Records<NewsSection>();
            foreach (NewsSection ns in rl)
            {
                if (ns.PreConfiguredId == operation.Attributes["id"].Value)
                {
                    ns.Delete();
                    mSectionsCodeCache.Remove(ns.PreConfiguredId); // Update cache.
                    NewsSession.RaiseSectionListChanged();
                    break;
                }
            }
        }

        private void UpdateSection(XmlElement operation)
        {
            // Sections that are not in the cache are ignored.
            if (!mSectionsCodeCache.ContainsKey(operation.Attributes["id"].Value))
            {
                return;
            }
            NewsSection ns = NewsSession.Database.GetRecord<NewsSection>(mSectionsCodeCache[operation.Attributes["id"].Value]);
            ns.Title = operation.Attributes["text"].Value;
            ns.Update();

            // Header images of a selected section are downloaded again so they follow the new
            // title.
            if (ns.IsSelected)
                ns.EnsureHeaderImagesDownloaded(true, true);
        }

        private void AddChannel(XmlElement operation, string mainLanguage)
        {
            // A channel whose code already exists is treated as an update, so a repeated
            // channel-add changes fields instead of adding a second record.
            RecordList<NewsChannel> channels = NewsSession.Database.Records<NewsChannel>(NewsChannel.DBCol.Id, Convert.ToInt64(operation.Attributes["code"].Value)
);
            if (channels.Count > 0)
            {
                UpdateChannel(operation);
                return;
            }
            // An unknown section gives -1, and the channel is then not created.
            int sectionId = mSectionsCodeCache.ContainsKey(operation.Attributes["section"].Value) ?
                mSectionsCodeCache[operation.Attributes["section"].Value] : -1;

            // Starts selected only in the main language and when selected is "true" in any letter
            // case. Example: lang "fr", main "en", selected "True" gives false.
            bool isSelected = operation.Attributes["lang"].Value == mainLanguage &&
                operation.HasAttribute("selected") &&
                operation.Attributes["selected"].Value.ToLower() == "true";

            if (sectionId != -1)
            {
                NewsChannel nc = new NewsChannel(
                    Convert.ToInt32(operation.Attributes["code"].Value),
                    sectionId,
                    operation.Attributes["lang"].Value,
                    operation.Attributes["text"].Value,
                    operation.Attributes["desc"].Value,
                    operation.Attributes["url"].Value,
                    isSelected
                    );
                nc.Create(NewsSession.Database);
            }
        }

        private void DeleteChannel(XmlElement operation)
        {

            // When no channel has this code, indexing [0] throws and the catch drops the element
            // quietly.
            try
            {
                NewsSession.Database.Records<NewsChannel>(NewsChannel.DBCol.Id,
                    Convert.ToInt64(operation.Attributes["code"].Value))[0].Delete();
            }
            catch
            {
            }
        }

        private void UpdateChannel(XmlElement operation)
        {
            try
            {
                NewsChannel nc = NewsSession.Database.Records<NewsChannel>(NewsChannel.DBCol.Id,
                    Convert.ToInt64(operation.Attributes["code"].Value))[0];

                // Only the attributes that are present overwrite fields, so a partial update keeps
                // the other values.
                if (operation.HasAttribute("text"))
                    nc.Title = operation.Attributes["text"].Value;
                if (operation.HasAttribute("desc"))
                    nc.Description = operation.Attributes["desc"].Value;
                if (operation.HasAttribute("url"))
                    nc.Url = operation.Attributes["url"].Value;

                nc.Update();
            }
            catch
            {
            }
        }


        #endregion

    }
}
