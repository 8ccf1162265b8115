/*
 * Client proxy for a SOAP web service that handles product activation, license status, trial days,
 * update checks and information downloads. Each operation comes as a blocking call plus a
 * Begin/End pair. All three forms hand the operation name and an argument array to the base
 * SoapHttpClientProtocol, which sends document/literal wrapped SOAP and returns an object array
 * that the method casts back. For operations with ref or out values, that array holds the return
 * value first, if there is one, and then each ref value in parameter order. The constructor sets
 * the endpoint, and callers can replace it through Url before calling.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Xml;

namespace RALVOVIA.Times.Engine.LanraRiaComm {
    /// <summary>
    /// Tells the debugger to step over these methods, so stepping from calling code does not enter
    /// the proxy.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServerCommunicationsSoap", Namespace="http://tempuri.org/")]
    public class ServerCommunications : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Only sets the default endpoint; timeout, credentials and proxy stay at the base class
        /// defaults unless a caller sets them.
        /// </summary>
        public ServerCommunications() {
            this.Url = "http://www.activation.example/WebServices/ServerCommunications.asmx";
        }
        
        /// <summary>
        /// In wrapped literal style the parameter names guid, email and deviceId become element
        /// names in the request, so renaming a parameter changes the message on the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ActivateProduct", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ActivationStatus ActivateProduct(string guid, string email, string deviceId) {
            // Invoke blocks until the reply arrives and raises SoapException when the service
            // returns a fault; results[0] holds the deserialized return value.
            object[] results = this.Invoke("ActivateProduct", new object[] {
                        guid,
                        email,
                        deviceId});
            return ((ActivationStatus)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking; the callback runs when the request completes,
        /// and asyncState comes back through the IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginActivateProduct(string guid, string email, string deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ActivateProduct", new object[] {
                        guid,
                        email,
                        deviceId}, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult from BeginActivateProduct on this same instance; EndInvoke
        /// waits if the call is still running and rethrows any error the call raised.
        /// </summary>
        public ActivationStatus EndActivateProduct(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ActivationStatus)(results[0]));
        }
        
        /// <summary>
        /// Uses the same request pattern as ActivateProduct, without the email argument.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetLicenseStatus", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ActivationStatus GetLicenseStatus(string guid, string deviceId) {
            object[] results = this.Invoke("GetLicenseStatus", new object[] {
                        guid,
                        deviceId});
            return ((ActivationStatus)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous start of GetLicenseStatus; complete it with EndGetLicenseStatus on the same
        /// instance.
        /// </summary>
        public System.IAsyncResult BeginGetLicenseStatus(string guid, string deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseStatus", new object[] {
                        guid,
                        deviceId}, callback, asyncState);
        }
        
        public ActivationStatus EndGetLicenseStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ActivationStatus)(results[0]));
        }
        
        /// <summary>
        /// The ref values are sent in the request and then overwritten from the reply, while
        /// productId and deviceId are only sent.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetNewLicense", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetNewLicense(int productId, string deviceId, ref string guid, ref ActivationStatus status, ref int daysLeft, ref long creationDate) {
            object[] results = this.Invoke("GetNewLicense", new object[] {
                        productId,
                        deviceId,
                        guid,
                        status,
                        daysLeft,
                        creationDate});
            // The method is void, so the reply has no return slot and the four ref values fill
            // indices 0 to 3 in parameter order: guid, status, daysLeft, creationDate.
            guid = ((string)(results[0]));
            status = ((ActivationStatus)(results[1]));
            daysLeft = ((int)(results[2]));
            creationDate = ((long)(results[3]));
        }
        
        /// <summary>
        /// The ref values are passed by value here and come back through the out parameters of
        /// EndGetNewLicense.
        /// </summary>
        public System.IAsyncResult BeginGetNewLicense(int productId, string deviceId, string guid, ActivationStatus status, int daysLeft, long creationDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNewLicense", new object[] {
                        productId,
                        deviceId,
                        guid,
                        status,
                        daysLeft,
                        creationDate}, callback, asyncState);
        }
        
        public void EndGetNewLicense(System.IAsyncResult asyncResult, out string guid, out ActivationStatus status, out int daysLeft, out long creationDate) {
            object[] results = this.EndInvoke(asyncResult);
            guid = ((string)(results[0]));
            status = ((ActivationStatus)(results[1]));
            daysLeft = ((int)(results[2]));
            creationDate = ((long)(results[3]));
        }
        
        /// <summary>
        /// Works like GetNewLicense, except licenseGuid is only sent, so the reply holds three
        /// values: status at 0, daysLeft at 1 and creationDate at 2.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetLicenseInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetLicenseInfo(string licenseGuid, string deviceId, ref ActivationStatus status, ref int daysLeft, ref long creationDate) {
            object[] results = this.Invoke("GetLicenseInfo", new object[] {
                        licenseGuid,
                        deviceId,
                        status,
                        daysLeft,
                        creationDate});
            status = ((ActivationStatus)(results[0]));
            daysLeft = ((int)(results[1]));
            creationDate = ((long)(results[2]));
        }
        
        public System.IAsyncResult BeginGetLicenseInfo(string licenseGuid, string deviceId, ActivationStatus status, int daysLeft, long creationDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseInfo", new object[] {
                        licenseGuid,
                        deviceId,
                        status,
                        daysLeft,
                        creationDate}, callback, asyncState);
        }
        
        /// <summary>
        /// Reads the same three indices as GetLicenseInfo; asyncResult must come from
        /// BeginGetLicenseInfo.
        /// </summary>
        public void EndGetLicenseInfo(System.IAsyncResult asyncResult, out ActivationStatus status, out int daysLeft, out long creationDate) {
            object[] results = this.EndInvoke(asyncResult);
            status = ((ActivationStatus)(results[0]));
            daysLeft = ((int)(results[1]));
            creationDate = ((long)(results[2]));
        }
        
        /// <summary>
        /// The day count comes back as an int in results[0]; the parameter name licenceGuid is also
        /// the request element name, so changing its spelling changes the message.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetRemainingDaysTrial", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetRemainingDaysTrial(string licenceGuid) {
            object[] results = this.Invoke("GetRemainingDaysTrial", new object[] {
                        licenceGuid});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginGetRemainingDaysTrial(string licenceGuid, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRemainingDaysTrial", new object[] {
                        licenceGuid}, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the day count from the completed asynchronous call.
        /// </summary>
        public int EndGetRemainingDaysTrial(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Sends a product string and a version string and returns the service's reply string as it
        /// arrives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CheckForUpdate", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CheckForUpdate(string product, string version) {
            object[] results = this.Invoke("CheckForUpdate", new object[] {
                        product,
                        version});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginCheckForUpdate(string product, string version, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckForUpdate", new object[] {
                        product,
                        version}, callback, asyncState);
        }
        
        public string EndCheckForUpdate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The reply comes back as a raw XmlNode for the caller to read; updateIdx and language are
        /// sent exactly as given.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTimesInformation", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetTimesInformation(int updateIdx, string language) {
            object[] results = this.Invoke("GetTimesInformation", new object[] {
                        updateIdx,
                        language});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTimesInformation(int updateIdx, string language, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTimesInformation", new object[] {
                        updateIdx,
                        language}, callback, asyncState);
        }
        
        public System.Xml.XmlNode EndGetTimesInformation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <summary>
        /// Extended form that also sends licenseGuid and deviceId and is otherwise handled like
        /// GetTimesInformation.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTimesInformationEx", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetTimesInformationEx(int updateIdx, string language, string licenseGuid, string deviceId) {
            object[] results = this.Invoke("GetTimesInformationEx", new object[] {
                        updateIdx,
                        language,
                        licenseGuid,
                        deviceId});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTimesInformationEx(int updateIdx, string language, string licenseGuid, string deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTimesInformationEx", new object[] {
                        updateIdx,
                        language,
                        licenseGuid,
                        deviceId}, callback, asyncState);
        }
        
        /// <summary>
        /// Casts the first reply slot to XmlNode, as the synchronous form does.
        /// </summary>
        public System.Xml.XmlNode EndGetTimesInformationEx(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
