/*
 * A SOAP client that submits a support report to a fixed service address, either synchronously
 * through SubmitReport or asynchronously through the BeginSubmitReport and EndSubmitReport pair.
 * Each call hands the five strings to SoapHttpClientProtocol, which serialises them as a wrapped
 * literal document request.
 */
namespace NetSoul.UserSupportService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UserSupportServiceSoap", Namespace="http://www.netsoul.example/netsoul")]
    public class UserSupportService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public UserSupportService() {
			// Callers may change Url after construction to reach another endpoint.
			this.Url = "http://support.netsoul.example/netsoul/UserSupportService.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.netsoul.example/netsoul/SubmitReport", RequestNamespace="http://www.netsoul.example/netsoul", ResponseNamespace="http://www.netsoul.example/netsoul", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SubmitReport(string name, string email, string subject, string description, string stacktrace) {
            // The name "SubmitReport" selects this method's SOAP attribute, and the array order
            // must match the parameter list. The call blocks until the reply arrives, and SOAP
            // faults surface as exceptions.
            this.Invoke("SubmitReport", new object[] {
                        name,
                        email,
                        subject,
                        description,
                        stacktrace});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSubmitReport(string name, string email, string subject, string description, string stacktrace, System.AsyncCallback callback, object asyncState) {
            // Returns at once. The callback runs when the reply arrives, and EndSubmitReport must
            // then be called with the returned IAsyncResult.
            return this.BeginInvoke("SubmitReport", new object[] {
                        name,
                        email,
                        subject,
                        description,
                        stacktrace}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndSubmitReport(System.IAsyncResult asyncResult) {
            // Blocks until the call completes and rethrows any error it raised.
            this.EndInvoke(asyncResult);
        }
    }
}
