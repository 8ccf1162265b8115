using System.Xml;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	/// <summary>
	/// The scalar int param is used to perform a search by int
	/// </summary>
	public class ScalarIntParam: ScalarParam
	{
		// Initialize our string
		private string mValue = string.Empty;

		/// <summary>
		/// Initializes a new instance of the scalar param
		/// </summary>
		/// <param name="value">The comparitive value</param>
		public ScalarIntParam(string value)
		{
			this.mValue = value;
		}

		/// <summary>
		/// Returns the xmlElement for the value portion of the request
		/// </summary>
		/// <param name="requestDocument">The request document</param>
		protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
		{
			// The base element wraps the value; the typed int child is appended inside it.
			XmlElement element = base.GetValueElement (requestDocument);
			XmlElement valElement = requestDocument.CreateElement ("int");
			// The value is inserted as raw markup rather than escaped text, so it must already be
			// well-formed XML content.
			valElement.InnerXml = this.mValue;
			element.AppendChild (valElement);
			return element;
		}
	}
}
