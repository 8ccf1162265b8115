/*
 * Wraps the given text in a base64 element under the parameter element built by ScalarParam. No
 * encoding happens here, and the text is assigned as InnerXml, so it is parsed as markup rather
 * than escaped.
 */
using System.Xml;

namespace RALVOVIA.Times.Engine
{
    public class ScalarBase64Param : ScalarParam
    {
        private string mValue = string.Empty;

        public ScalarBase64Param(string value)
        {
            mValue = value;
        }

        protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
        {
            XmlElement paramElement = base.GetValueElement(requestDocument);
            XmlElement valueElement = requestDocument.CreateElement("base64");
            valueElement.InnerXml = mValue;
            paramElement.AppendChild(valueElement);
            return paramElement;
        }
    }
}
