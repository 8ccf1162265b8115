using System.Xml;

namespace RALVOVIA.NewsAgent.NewsEngine 
{
    /// <summary>
    /// XmlRpcParams are used to to compose the XML request document.  For each parameters in the request,
    /// an instance of XmlRpcParam must be created.  If needed, more than one types can be mixed in the 
    /// Xml request.
    /// 
    /// Objects inherited from the XmlRpcParam class must implement the method GetValueElement(XmlDocument requestDocument).
    /// This method handles the XML to create for the parameters.
    /// </summary>
    public abstract class XmlRpcParam 
    {
        /// <summary>
        /// Default, parameterless constructor.
        /// </summary>
        protected XmlRpcParam()
        {
            // does nothing
        }
        /// <summary>
        /// Outputs the parameter in Xml Rpc structure format as an Xml element.
        /// </summary>
        /// <param name="requestDocument">The document which handles the request.</param>
        /// <returns></returns>
        protected internal virtual XmlElement GetValueElement(XmlDocument requestDocument)
        {
            // Every parameter starts as an empty value element; subclasses call this first and
            // append their typed child, so each parameter ends up wrapped in exactly one value
            // element.
            XmlElement paramXmlElement = requestDocument.CreateElement( "value" );
            return paramXmlElement;
        }
        

    }

}
