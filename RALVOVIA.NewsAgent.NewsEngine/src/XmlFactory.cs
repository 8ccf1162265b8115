/*
 * Turns a feed stream into XML by reading it fully as text, cutting out any DOCTYPE declaration
 * and parsing the remaining string, so no DTD reaches the parser. CreateTextReader decodes with
 * the given encoding or a default one. CreateDocument buffers the input in memory, closes the
 * caller's stream, sniffs the declared encoding when none is passed, writes the chosen encoding
 * back through the ref argument, and escapes an ampersand followed by a space before loading.
 */
namespace RALVOVIA.NewsAgent.NewsEngine
{
    using System.IO;
    using System.Text;
    using System.Xml;

    public static class XmlFactory
    {
        #region public static XmlReader CreateTextReader(Stream inputStream, Encoding encoding)

        public static XmlReader CreateTextReader(Stream inputStream, Encoding encoding)
        {
            StreamReader sr = null;
            try
            {
                if (encoding != null)
                {
                    sr = new StreamReader(inputStream, encoding);
                }
                else
                {
                    // With no encoding given, the default from Options is used, but a byte order
                    // mark in the stream overrides it.
                    sr = new StreamReader(inputStream, Encoding.GetEncoding(Options.DefaultEncoding), true);
                }
                string content = StripDocTypeFromContent(sr.ReadToEnd());
                // Closed and nulled so finally does not close it twice; closing the StreamReader
                // also closes inputStream.
                sr.Close();
                sr = null;
                // The reader works over an in-memory string, so it stays usable after the source
                // stream is closed.
                XmlReader xmlReader = XmlReader.Create(new StringReader(content));
                return xmlReader;
            }
            finally
            {
                if (sr != null) sr.Close();
            }
        }
        #endregion

        #region public static XmlDocument CreateDocument(Stream inputStream, ref Encoding encoding)

        public static XmlDocument CreateDocument(Stream inputStream, ref Encoding encoding)
        {
            XmlReader xmlReader = null;
            StreamReader sr = null;
            MemoryStream stream = null;
            try
            {
                // Read all stream content
                stream = new MemoryStream();
                // Buffering lets the content be rewound and read twice, once to probe the encoding
                // and once to decode.
                StreamUtil.CopyStream(inputStream, stream);
                // The caller's stream is closed here, so callers cannot use it afterwards.
                inputStream.Close();
                inputStream = null;

                // Check for encoding
                if (encoding == null)
                {
                    stream.Position = 0;
                    sr = new StreamReader(stream, Encoding.GetEncoding(Options.DefaultEncoding), true);
                    // Ignoring DTDs and clearing the resolver keeps the probe from fetching
                    // external resources.
                    XmlReaderSettings probeSettings = new XmlReaderSettings();
                    probeSettings.DtdProcessing = DtdProcessing.Ignore;
                    probeSettings.XmlResolver = null;
                    xmlReader = XmlReader.Create(sr, probeSettings);
                    // Null when the declaration has no encoding attribute or names an unknown one.
                    encoding = GetEncoding(xmlReader);

                    xmlReader.Close();
                    xmlReader = null;
                }

                // Rewind after the probe so decoding starts from the first byte.
                stream.Position = 0;
                if (encoding == null)
                {
                    sr = new StreamReader(stream, Encoding.GetEncoding(Options.DefaultEncoding), true);
                    // The reader's encoding is cloned and handed back to the caller through the
                    // ref argument.
                    encoding = (Encoding)sr.CurrentEncoding.Clone();
                }
                else
                {
                    sr = new StreamReader(stream, encoding);
                }
                // After the DOCTYPE cut, the replace below turns "Tom & Jerry" into "Tom &amp;
                // Jerry", leaving an ampersand not followed by a space as it is.
                string content = StripDocTypeFromContent(sr.ReadToEnd());

                // WORKAROUND ---------------------------------------------------------------
                // Workaround to handle xml_entities like "& " in feeds

                content = content.Replace("& ", "&amp; ");

                sr.Close();
                sr = null;

                XmlDocument doc = new XmlDocument();
                // Without a resolver, LoadXml fetches no external entities or DTDs.
                doc.XmlResolver = null;
                doc.LoadXml(content);
                return doc;
            }
            finally
            {
                // Closes whatever is still open when an exception skipped the normal close.
                if (stream != null) stream.Close();
                if (xmlReader != null) xmlReader.Close();
                if (sr != null) sr.Close();
            }
        }
        #endregion

        #region private static string StripDocTypeFromContent(string content)

        /// <summary>
        /// Removes the first &lt;!DOCTYPE declaration, including a bracketed internal subset;
        /// content without one is returned unchanged. Example: in "&lt;!DOCTYPE rss [&lt;!ENTITY a
        /// "b"&gt;]&gt;&lt;rss/&gt;" the first "&gt;" ends the ENTITY, but a "&lt;" precedes it and
        /// the brackets pair up, so the cut runs to the "&gt;" after "]", leaving "&lt;rss/&gt;".
        /// </summary>
        private static string StripDocTypeFromContent(string content)
        {
            int doctypePos = content.IndexOf("<!DOCTYPE");

            if (doctypePos == -1)
            {
                return content;
            }

            int endEntityPos = content.IndexOf(">", doctypePos);
            int openBracketPos = content.IndexOf("[", doctypePos);
            int closeBracketPos = content.IndexOf("]", doctypePos);
            // A "<" before the first ">" signals a nested declaration, so that ">" does not end
            // the DOCTYPE.
            int openTagPos = content.IndexOf("<", doctypePos + 1);

            if (openTagPos < endEntityPos && openTagPos != -1 && openBracketPos > 0 && closeBracketPos > 0 && openBracketPos < closeBracketPos && content.IndexOf(">", closeBracketPos) > 0)
            {
                endEntityPos = content.IndexOf(">", closeBracketPos);
            }
            // Without a bracketed subset the cut ends at the first ">" after the DOCTYPE.
            content = content.Substring(0, doctypePos) + content.Substring(endEntityPos + 1);
            return content;
        }
        #endregion

        #region private static Encoding GetEncoding(XmlReader xmlReader)

        /// <summary>
        /// Returns the Encoding named by the XML declaration's encoding attribute, or null when
        /// there is none.
        /// </summary>
        private static Encoding GetEncoding(XmlReader xmlReader)
        {
            Encoding encoding = null;
            string encodingName = string.Empty;

            bool needMoreRead = true;

            // Stops at the XML declaration or the first entry or item element, so a feed without a
            // declaration is not scanned to its end.
            while (xmlReader.Read() && needMoreRead != false)
            {
                if (xmlReader.NodeType != XmlNodeType.DocumentType)
                {
                    // Names are lower-cased, so "ITEM" or "Entry" also stop the scan.
                    switch (xmlReader.Name.ToLower())
                    {
                        case "xml":
                            if (xmlReader.GetAttribute("encoding") != null)
                            {
                                encodingName = xmlReader.GetAttribute("encoding");
                            }
                            needMoreRead = false;
                            break;
                        case "entry":
                        case "item":
                            needMoreRead = false;
                            break;
                    }
                }
            }
            if (encodingName.Length > 0)
            {
                // Encoding.GetEncoding throws for an unknown name; swallowing it leaves null so
                // the caller falls back to the default.
                try
                {
                    encoding = Encoding.GetEncoding(encodingName);
                }
                catch
                {
                    // ignore exception.
                }
            }
            return encoding;
        }
        #endregion
    }
}
