/*
 * Represents a string scalar for an XML-RPC request by appending a string element, holding the
 * value as text, to the element built by the base class. Escaping of special characters is left to
 * the XML writer.
 */
using System.Xml;

namespace RALVOVIA.Times.Engine
{
	public class ScalarStringParam : ScalarParam
	{
		private string mValue = string.Empty;

		public ScalarStringParam(string value)
		{
			mValue = value;
		}

        protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
		{
			XmlElement valueElement = base.GetValueElement (requestDocument);

			XmlElement paramElement = requestDocument.CreateElement("string");

            paramElement.InnerText = mValue;

            valueElement.AppendChild(paramElement);

            return valueElement;
		}

	}
}
