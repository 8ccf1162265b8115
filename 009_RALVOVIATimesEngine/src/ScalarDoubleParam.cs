using System.Xml;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// XML-RPC double value.
    /// </summary>
    public class ScalarDoubleParam : ScalarParam
    {
        private double mValue;
        
        public ScalarDoubleParam(double value)
        {
            mValue = value;
        }

        internal protected override XmlElement GetValueElement(XmlDocument requestDocument)
        {
            XmlElement valueElement = base.GetValueElement(requestDocument);
            XmlElement eDoubleValue = requestDocument.CreateElement("double");
            // Uses the current culture, so on devices whose decimal separator is a comma, 1.5 is
            // written as "1,5".
            eDoubleValue.InnerXml = mValue.ToString();
            valueElement.AppendChild(eDoubleValue);

            return valueElement;
        }
    }
}
