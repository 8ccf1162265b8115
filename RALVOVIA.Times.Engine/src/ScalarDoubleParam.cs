/*
 * Carries one double and, when a request document is built, adds a <double> element with its text
 * to the value element created by the ScalarParam base.
 */
using System.Globalization;
using System.Xml;

namespace RALVOVIA.Times.Engine
{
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
            // Uses the invariant culture, so 1.5 is always written as "1.5" regardless of the
            // device's decimal separator.
            eDoubleValue.InnerXml = mValue.ToString(CultureInfo.InvariantCulture);
            // The base element is returned with the new child appended last.
            valueElement.AppendChild(eDoubleValue);

            return valueElement;
        }
    }
}
