using System;
using System.Text;
using System.Xml;
using System.IO;

namespace RALVOVIA.Times.Engine
{
	/// <summary>
	/// Loads feed XML with the encoding taken from the XML declaration, falling back to the
	/// configured default.
	/// </summary>
	public static class XmlFactory
	{
		#region static methods
		/// <summary>
		/// Creates an RSS document from the input stream provided.
		/// </summary>
		/// <param name="inputStream">Input stream for XML</param>
		/// <param name="encoding">Encoding of input stream, also returns encoding even if it's null and could be determined from the stream itself</param>
		/// <returns>The created XmlDocument instance.</returns>
		public static XmlDocument CreateDocument(Stream inputStream, ref Encoding encoding)
		{
			XmlReader xmlReader = null;
			StreamReader streamReader = null;
			MemoryStream memStream = null;
			
			try
			{
				memStream = new MemoryStream();
				StreamUtil.CopyStream(inputStream,memStream);
				// The whole input is copied into memory first, so it can be read twice; the
				// caller's stream is closed here.
				inputStream.Close();
				inputStream = null;
				
				// Load a small document to determine encoding
				if(encoding==null)
				{
					memStream.Position = 0;
					streamReader = new StreamReader(memStream, Encoding.GetEncoding(Options.DefaultEncoding), true);
					XmlReaderSettings probeSettings = new XmlReaderSettings();
					probeSettings.DtdProcessing = DtdProcessing.Ignore;
					probeSettings.XmlResolver = null;
					xmlReader = XmlReader.Create(streamReader, probeSettings);
					// A first pass reads only the declaration to find the encoding, and stops at
					// the first entry or item.
					encoding = XmlFactory.GetEncoding(xmlReader);
					xmlReader.Close();
					xmlReader  = null;
				}

				memStream.Position = 0;
				// Pass parsed encoder, null or default
				if(encoding==null)
				{
					streamReader = new StreamReader(memStream,Encoding.GetEncoding(Options.DefaultEncoding), true);
					// Clone so the encoding returned through the ref does not share the reader's
					// instance.
					encoding = (Encoding)streamReader.CurrentEncoding.Clone();
				}
				else
				{
					streamReader = new StreamReader(memStream, encoding);
				}
				
				string full = StripDocTypeFromContent(streamReader.ReadToEnd());
				// A bare ampersand followed by a space becomes &amp;, so feeds with unescaped text
				// still parse.
				full = full.Replace("& ","&amp; ");
				streamReader.Close();
				streamReader = null;
				
				XmlDocument document = new XmlDocument();
				// A null resolver stops external entities or DTDs from being fetched while
				// loading.
				document.XmlResolver = null;
				document.LoadXml(full);

				return document;
			}
			finally
			{
				memStream.Close();
				if(xmlReader!=null)xmlReader.Close();
				if(streamReader!=null)streamReader.Close();
			}
		}
		
		/// <summary>
		/// Removes the first DOCTYPE, including an internal [ ... ] subset; if the "&gt;" inside
		/// the subset comes first, the end is moved past "]".
		/// </summary>
		private static string StripDocTypeFromContent(string content)
		{
			int docTypeStart = content.IndexOf("<!DOCTYPE");
			
			if(docTypeStart == -1)
				return content;

			int docTypeEnd = content.IndexOf(">",docTypeStart);
			int docTypeParamStart = content.IndexOf("[",docTypeStart);
			int docTypeParamEnd = content.IndexOf("]",docTypeStart);
			
			int nextTagStart = content.IndexOf("<",docTypeStart+1);
			
			// Example: <!DOCTYPE r [<!ENTITY a "b">]> — the ">" after ENTITY comes first, so the
			// end moves to the ">" after "]".
			if(nextTagStart<docTypeEnd && nextTagStart!=-1 && docTypeParamStart >0 && docTypeParamEnd>0 && docTypeParamStart < docTypeParamEnd && content.IndexOf(">",docTypeParamEnd)>0)
				docTypeEnd = content.IndexOf(">",docTypeParamEnd);
			
			content = content.Substring(0, docTypeStart) + content.Substring(docTypeEnd+1);
			return content;
		}
		
		private static Encoding GetEncoding(XmlReader xmlReader)
		{
			Encoding encoding = null;
			string enc = string.Empty;
			bool finished =true;

			// Reading stops when finished becomes false, after the declaration or the first item.
			while(xmlReader.Read() && finished != false)
			{
				if(xmlReader.NodeType != XmlNodeType.DocumentType)
				{
					switch(xmlReader.Name.ToLower())
					{
						case "entry":                         
						case "item":
							finished = false;
							break;
						case "xml":
							if(xmlReader.GetAttribute("encoding")!=null)
								enc = xmlReader.GetAttribute("encoding");
							finished = false;
							break;
					}
				}
			}

			if(enc.Length>0)
			{
				try
				{
					// An unknown encoding name leaves the result null, so the default is used.
					encoding = Encoding.GetEncoding(enc);
				}
				catch
				{
				}
			}

			return encoding;
		}
		#endregion
	}
}
