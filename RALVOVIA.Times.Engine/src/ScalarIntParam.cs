/*
 * Builds ScalarParam's value element with an int child holding the stored string, set through
 * InnerXml so it is parsed as markup; the string is not checked to be numeric.
 */
using System.Xml;

namespace RALVOVIA.Times.Engine
{
	public class ScalarIntParam : ScalarParam
	{
		#region Data members
		private string mValue = string.Empty;
		#endregion Data members
		
		#region Constructors
		public ScalarIntParam(string value)
		{
			mValue = value;
		}
		#endregion Constructors

		#region Overrides
		protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
		{
			XmlElement valueElement = base.GetValueElement(requestDocument);
			XmlElement intElement = requestDocument.CreateElement("int");
			intElement.InnerXml = mValue;
			valueElement.AppendChild(intElement);
			return valueElement;
		}
		#endregion Overrides
	}
}
