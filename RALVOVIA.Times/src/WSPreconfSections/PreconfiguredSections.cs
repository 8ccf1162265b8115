/*
 * Calls a SOAP web service that lists preconfigured sections. PreconfiguredSections fixes the
 * service URL in its constructor and exposes the PreConfSections operation either synchronously or
 * as a Begin/End pair. All calls go through SoapHttpClientProtocol's Invoke, BeginInvoke and
 * EndInvoke, which send the empty request and deserialize the response into a PreconfSectionInfo
 * array. PreconfSectionInfo is a plain XML-serializable record with id, language and name strings.
 */
namespace RALVOVIA.Times.WSPreconfSections {
    using System.Diagnostics;
    using System.Web.Services;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PreconfiguredSectionsSoap", Namespace="http://tempuri.org/")]
    public class PreconfiguredSections : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public PreconfiguredSections() {
            // The endpoint is fixed here; a caller can change Url on the instance before making a
            // call.
            this.Url = "http://203.0.113.8/WebServices/PreconfiguredSections.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/PreConfSections", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public PreconfSectionInfo[] PreConfSections() {
            // The operation takes no parameters, hence the empty array; the first element of the
            // result holds the deserialized array.
            object[] results = this.Invoke("PreConfSections", new object[0]);
            return ((PreconfSectionInfo[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginPreConfSections(System.AsyncCallback callback, object asyncState) {
            // Must be paired with EndPreConfSections, which takes the returned IAsyncResult;
            // errors from the call surface at End.
            return this.BeginInvoke("PreConfSections", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public PreconfSectionInfo[] EndPreConfSections(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PreconfSectionInfo[])(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class PreconfSectionInfo {
        
        /// <summary>
        /// The lowercase property names below serve as the XML element names during serialization,
        /// so renaming them would change what the client reads.
        /// </summary>
        private string idField;
        
        private string languageField;
        
        private string nameField;
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
        
        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
}
