/*
 * Parses an RDF syndication document into the channel held by the base parser. RefreshContent
 * walks the whole reader and dispatches on the element name. Channel elements go to
 * ProcessChannelElement, which fills the channel's fields until the channel's end tag. Items go to
 * ProcessItemElement, which builds a News object and its enclosures and hands them to
 * ProcessParsedNews unless the item's rdf:about guid is already recorded in mNewsGuid.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using RALVOVIA.CoreLib;

namespace RALVOVIA.Times.Engine
{
	public class RdfContentParser : WebContentSyndicationParser
	{
		#region constructors
		public RdfContentParser(NewsChannel channel) : base (channel)
		{
		}

		#endregion

		#region public
		/// <summary>
		/// Items usually appear as siblings of channel in RDF, so they are handled here. An item
		/// that throws is swallowed, so one bad item does not stop the rest.
		/// </summary>
		protected override void RefreshContent(XmlReader reader)
		{
			// Process channel attributes
			if(mChannel.Ttl==NewsSession.UndefinedTtl)
				mChannel.Ttl = NewsSession.DefaultTtl;

			while(reader.Read())
			{
				// End tags, comments and the XML declaration are skipped, and names are compared
				// in lower case, so Channel and ITEM also match.
				if(reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.Comment && reader.NodeType != XmlNodeType.XmlDeclaration)
				{
					if(reader.Name.ToLower() == "channel")
					{
						ProcessChannelElement(reader);
					}
					else if(reader.Name.ToLower() == "item")
					{
						try
						{
							ProcessItemElement(reader);
						}
						catch
						{
						}
					}
				}
			}
		}
		#endregion
		#region private
		private void ProcessChannelElement(XmlReader reader)
		{
			try
			{
				while(reader.Read())
				{
					// Stops at the channel's closing tag and leaves the reader there, so the loop
					// in RefreshContent carries on with the sibling elements.
					if(reader.Name.ToLower()=="channel" && reader.NodeType== XmlNodeType.EndElement)
						break;
            
					if(reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.Comment)
					{
						switch(reader.Name.ToLower())
						{
							case "title":
								// Title and description are taken only while they are still empty,
								// so values already on the channel take precedence over the
								// feed's.
								if(mChannel.Title.Length == 0)
									mChannel.Title = ParserUtil.DecodeCharSet(reader.ReadString());
								
								break;
							case "link":
								mChannel.Link = reader.ReadString();
								break;
							case "description":
								if(mChannel.Description.Length == 0)
									mChannel.Description = ParserUtil.DecodeCharSet(reader.ReadString());
								break;
							case "dc:language":
								mChannel.Language = reader.ReadString();
								break;
							case "dc:date":
								mChannel.PubDate = ConvertUtil.GetDate(reader.ReadString());
								break;
							// An item nested in channel is handled here, and if it fails the error
							// is not swallowed; it ends the channel parse through the catch below.
							case "item":
								ProcessItemElement(reader);
								break;
							
							case "image":
								// rdf:resource takes precedence over rdf:about for the image URL;
								// when neither attribute is present, ImageUrl keeps its previous
								// value.
								string imageResource = reader.GetAttribute("rdf:resource");
								string imageAbout = reader.GetAttribute("rdf:about");

								if(imageResource!=null)
								{
									mChannel.ImageUrl = imageResource;
								}
								else if (imageAbout!=null)
								{
									mChannel.ImageUrl = imageAbout;
								}
								break;
						}
					}
				}
			}
			catch(Exception e)
			{
				// Every failure, including one from an item, is rethrown tagged with
				// ChannelType.RDF, and the original exception is kept as the inner exception.
				throw new InvalidRssDocumentException(ChannelType.RDF, "Error processing RDF channel", e);
			}
		}

		private void ProcessItemElement(XmlReader reader)
		{
			News news = new News();
			news.ChannelId = mChannel.Id;
			List<Enclosure> enclosures = new List<Enclosure>();

			// Check existance of Guid at mNewsGuid
			bool process = true;
			// When rdf:about is present it becomes the guid. A guid already present in mNewsGuid
			// is removed from it, and the item is then skipped.
			string aboutAttribute = reader.GetAttribute("rdf:about");

			if (aboutAttribute != null)
			{
				news.Guid = aboutAttribute;

				if (mNewsGuid.ContainsKey(news.Guid))
				{
					process = false;
					enclosures.Clear();
					enclosures.TrimExcess();
					mNewsGuid.Remove(news.Guid);
				}
			}

			// Description is usually only a summary if conent:encoded exists
			bool ignoreDescription = false; 

			// When process is false the item's children are read past unparsed, up to the item end tag.
			while(reader.Read())
			{
				if(reader.NodeType == XmlNodeType.EndElement && reader.Name.ToLower() == "item")
					break;

				if(!process)
					continue;

				if(reader.NodeType != XmlNodeType.Comment)
				{
					switch(reader.Name.ToLower())
					{
						case "title":
							news.Title = ParserUtil.DecodeCharSet(reader.ReadString());
							break;
						case "link":
							news.Link = reader.ReadString().Trim();
							break;
						case "description":
							// If the order is description then content:encoded, the encoded text
							// replaces the description. If the order is reversed, the description
							// is skipped. In both orders, images found by VerifyIfNewsHasImages
							// accumulate in the same enclosures list.
							if(ignoreDescription) break;
							news.Description = ParserUtil.DecodeCharSet(reader.ReadString());
							VerifyIfNewsHasImages(news.Description,enclosures);
							break;
						case "content:encoded":
							news.Description = ParserUtil.DecodeCharSet(reader.ReadString());
							VerifyIfNewsHasImages(news.Description,enclosures);
							ignoreDescription = true;
							break;
					}
				}
			}

			// Processed collected news
			if (process)
				ProcessParsedNews(news, enclosures);
		}
		#endregion
	}
}
