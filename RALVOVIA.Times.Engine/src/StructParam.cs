/*
 * Collects StructMember objects and, when the request is built, writes them into one <struct>
 * element inside the base value element.
 */
using System.Collections.Generic;
using System.Xml;

namespace RALVOVIA.Times.Engine
{
    public class StructParam : XmlRpcParam
    {
        private List<StructMember> mMembers = new List<StructMember>();
        
        public StructParam()
        { }

        internal protected override XmlElement GetValueElement(XmlDocument requestDocument)
        {
            XmlElement structElement = base.GetValueElement(requestDocument);
            XmlElement eStruct = requestDocument.CreateElement("struct");

            // Members are written in the order added; with none added the struct element is empty.
            // AddMember does not check for duplicate members.
            foreach (StructMember member in mMembers)
            {
                eStruct.AppendChild(member.GetMemberElement(requestDocument));
            }

            structElement.AppendChild(eStruct);

            return structElement;
        }

        public void AddMember(StructMember member)
        {
            mMembers.Add(member);
        }
    }
}
