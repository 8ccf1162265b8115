using System.Xml;

namespace RALVOVIA.Times.Engine
{
	/// <summary>
	/// Base class for all Parameters to be sent over XmlRpc
	/// </summary>
	public abstract class XmlRpcParam
	{
		protected XmlRpcParam()
		{
		}

		/// <summary>
		/// Common to <code>Scalar</code> and <code>Compound</code> classes.
		/// All values are to be inserted within &lt;value&gt;&lt;/value&gt; tags,
		/// so this method gives all the subclasses of this class a way to spew out
		/// their value to a common XML node.
		/// </summary>
		protected internal virtual System.Xml.XmlElement GetValueElement(XmlDocument requestDocument)
		{
			// The element is created by requestDocument but not attached. The caller inserts it,
			// and subclasses add their content.
			XmlElement el = requestDocument.CreateElement("value");

			return el;
		}
	}

	/// <summary>
	/// Scalar packages the built-in types allowed in XML-RPC.
	/// </summary>
	public abstract class ScalarParam : XmlRpcParam
	{
		protected ScalarParam()
		{
		}
	}

}
