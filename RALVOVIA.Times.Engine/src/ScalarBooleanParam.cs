using System;
using System.Xml;

namespace RALVOVIA.Times.Engine
{
    /// <summary>
    /// Represents a boolean parameter value.
    /// </summary>
    public class ScalarBooleanParam : ScalarParam
    {
        #region ===  Private Fields ===

        private bool mValue;

        #endregion

        #region ===   Constructor ===

        /// <summary>
        /// Initializes a new instance of the <see cref="ScalarBooleanParam"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public ScalarBooleanParam(bool value)
        {
            mValue = value;
        }
        #endregion

        #region ===   Request representation ===

        /// <summary>
        /// Gets the value element.
        /// </summary>
        /// <param name="requestDocument">The request document.</param>
        /// <returns></returns>
        protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
        {
            // Create value element.
            XmlElement valueElement = base.GetValueElement(requestDocument);

            XmlElement booleanElement = requestDocument.CreateElement("boolean");
            // The boolean is written as 1 or 0, not as true or false.
            booleanElement.InnerXml = Convert.ToInt16(mValue).ToString();
            valueElement.AppendChild(booleanElement);

            return valueElement;
        }
        #endregion
    }
}
