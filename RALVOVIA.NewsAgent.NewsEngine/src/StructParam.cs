using System.Collections.Generic;
using System.Xml;

namespace RALVOVIA.NewsAgent.NewsEngine
{
    /// <summary>
    /// An XmlRpcParam implementation for structs.
    /// This class is used to model structs in XmlRpc calls.
    /// </summary>
    public class StructParam : XmlRpcParam
    {
        // the members of the current structure.
        private List<StructMember> mMembers = new List<StructMember>();

        /// <summary>
        /// Default parameterless constructor.
        /// </summary>
        public StructParam() : base()
        {
            // Does nothing.
        }

        /// <summary>
        /// Outputs the parameter in xmlrpc struct format.
        /// </summary>
        /// <param name="requestDocument">The document which handles the request.</param>
        /// <returns></returns>
        protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
        {
            // Members are added in the order given, each inside the struct element, and the struct
            // goes inside the base value element.
            XmlElement paramXmlElement = base.GetValueElement(requestDocument);
            XmlElement structElement = requestDocument.CreateElement("struct");            
            // With no members this still writes an empty struct element.
            foreach (StructMember member in mMembers)
            {
                structElement.AppendChild(member.GetMemberElement(requestDocument));
            }
            paramXmlElement.AppendChild(structElement);
            return paramXmlElement;
        }

        /// <summary>
        /// Used to add a member struct to this struct.
        /// </summary>
        /// <param name="member"></param>
        public void AddMember(StructMember member)
        {
            // Duplicate members are not checked for; each one added is written out.
            mMembers.Add(member);
        }
    }
}
