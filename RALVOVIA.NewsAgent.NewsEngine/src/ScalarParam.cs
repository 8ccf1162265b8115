using System.Globalization;
using System.Xml;

namespace RALVOVIA.NewsAgent.NewsEngine
{
	/// <summary>
	/// Base class of the XmlRpc parameters holding a single value.
	/// </summary>
	public abstract class ScalarParam : XmlRpcParam
    {
        /// <summary>
        /// Base parameterless constructor.
        /// </summary>
	    protected ScalarParam()
        {
            // Does nothing.
        }
    }
    /// <summary>
    /// ScalarDoubleParam represents an XmlRpc parameter which is of type double.
    /// </summary>
    public class ScalarDoubleParam : ScalarParam
    {   
        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        private double mValue;

        /// <summary>
        /// Constructs a new ScalarDoubleParam with the value to be sent.
        /// </summary>
        /// <param name="value">The value of the double.</param>
        public ScalarDoubleParam(double value)
        {
            mValue = value;
        }       
        
        /// <summary>
        /// See base's documentation.
        /// </summary>
        protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
        {
            // The base supplies the outer value element; the double element goes inside it, giving
            // a value element holding a double element.
            XmlElement paramXmlElement = base.GetValueElement(requestDocument);
            XmlElement doubleElement = requestDocument.CreateElement("double");
            // ToString uses the invariant culture, so 1.5 is written as 1.5 whatever the
            // machine's decimal separator is.
            doubleElement.InnerXml = mValue.ToString(CultureInfo.InvariantCulture);
            paramXmlElement.AppendChild(doubleElement);
            return paramXmlElement;
        }
    }    
}
