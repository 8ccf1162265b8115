/*
 * Adds a dateTime.iso8601 element under the parameter element from ScalarParam. The date is
 * formatted with invariant culture as four-digit year, month and day, a literal T, then 24-hour
 * time with colons, without time zone or fractional seconds.
 */
using System;
using System.Xml;
using System.Globalization;

namespace RALVOVIA.Times.Engine
{
    public class ScalarDateTimeParam : ScalarParam
    {
        private DateTime mDate = DateTime.Now;

        public ScalarDateTimeParam(DateTime date)
        {
            mDate = date;
        }

        protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
        {
            XmlElement paramElement = base.GetValueElement(requestDocument);
            XmlElement valueElement = requestDocument.CreateElement("dateTime.iso8601");
            valueElement.InnerXml = mDate.ToString("yyyyMMdd'T'HH':'mm':'ss", DateTimeFormatInfo.InvariantInfo);
            paramElement.AppendChild(valueElement);
            return paramElement;
        }
    }
}
