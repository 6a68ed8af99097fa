/*
 * Wraps a SOAP web service for reading and updating a user's contact list and looking up account
 * details, and declares the types that carry its data. Each operation has a blocking method, plus
 * a Begin/End pair for asynchronous use; all three pass the service method's name and an argument
 * array to the base protocol and cast element zero of the returned array. The endpoint is fixed
 * once, in the constructor. The data types are plain public fields that the XML serializer maps to
 * elements in the service namespace.
 */
namespace Selrotia.NetSoul.Core.UserConfigService {
    using System;
	using System.Web.Services;
	using System.Diagnostics;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;
	
	
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="UserConfigSoap", Namespace="http://www.messaging.example/ns")]
	public class UserConfig : System.Web.Services.Protocols.SoapHttpClientProtocol {
		
		/// <summary>
		/// The endpoint comes from the application setting named after this type's full name, so a
		/// deployment can redirect the client without rebuilding. Any non-null value is used as it
		/// is, even an empty one; the built-in address applies only when the key is absent.
		/// </summary>
		public UserConfig() {
			string urlSetting = System.Configuration.ConfigurationSettings.AppSettings["Selrotia.NetSoul.Core.UserConfigService.UserConfig"];
			if ((urlSetting != null)) {
				this.Url = (urlSetting + "");
			}
			else {
				this.Url = "http://service.messaging.example/ns/UserConfig.asmx";
			}
		}
		
		/// <summary>
		/// The SOAP action and both namespaces must match the service's description exactly, or the
		/// server rejects or misroutes the call. With Literal and Wrapped, arguments travel inside
		/// an element named after the method.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.messaging.example/ns/GetServerTime", RequestNamespace="http://www.messaging.example/ns", ResponseNamespace="http://www.messaging.example/ns", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public System.DateTime GetServerTime() {
			// Takes no arguments, so an empty array is sent. The service's return value arrives as
			// the first element of results.
			object[] results = this.Invoke("GetServerTime", new object[0]);
			return ((System.DateTime)(results[0]));
		}
		
		/// <summary>
		/// Starts the call without blocking. The returned handle must be passed to EndGetServerTime
		/// to get the time; that End call is also where any failure of the call is raised.
		/// </summary>
		public System.IAsyncResult BeginGetServerTime(System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("GetServerTime", new object[0], callback, asyncState);
		}
		
		public System.DateTime EndGetServerTime(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((System.DateTime)(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.messaging.example/ns/GetUserList", RequestNamespace="http://www.messaging.example/ns", ResponseNamespace="http://www.messaging.example/ns", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public UserList GetUserList(string login) {
			// The base protocol matches arguments by position, so this array must follow the
			// method's parameter order.
			object[] results = this.Invoke("GetUserList", new object[] {
						login});
			return ((UserList)(results[0]));
		}
		
		public System.IAsyncResult BeginGetUserList(string login, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("GetUserList", new object[] {
						login}, callback, asyncState);
		}
		
		public UserList EndGetUserList(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((UserList)(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.messaging.example/ns/SetUserList", RequestNamespace="http://www.messaging.example/ns", ResponseNamespace="http://www.messaging.example/ns", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool SetUserList(string login, UserList userList) {
			// Sends the whole UserList object, which is serialized into the request, together with
			// the login. The result is the service's boolean answer, cast from the first element.
			object[] results = this.Invoke("SetUserList", new object[] {
						login,
						userList});
			return ((bool)(results[0]));
		}
		
		public System.IAsyncResult BeginSetUserList(string login, UserList userList, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("SetUserList", new object[] {
						login,
						userList}, callback, asyncState);
		}
		
		public bool EndSetUserList(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.messaging.example/ns/IsValidUser", RequestNamespace="http://www.messaging.example/ns", ResponseNamespace="http://www.messaging.example/ns", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool IsValidUser(string login, string ipAddress) {
			// The address is passed as a string, so its format is whatever the service expects; it
			// is not checked here.
			object[] results = this.Invoke("IsValidUser", new object[] {
						login,
						ipAddress});
			return ((bool)(results[0]));
		}
		
		public System.IAsyncResult BeginIsValidUser(string login, string ipAddress, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("IsValidUser", new object[] {
						login,
						ipAddress}, callback, asyncState);
		}
		
		public bool EndIsValidUser(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
		
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.messaging.example/ns/GetUserDescription", RequestNamespace="http://www.messaging.example/ns", ResponseNamespace="http://www.messaging.example/ns", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public UserDescription GetUserDescription(string login) {
			object[] results = this.Invoke("GetUserDescription", new object[] {
						login});
			return ((UserDescription)(results[0]));
		}
		
		public System.IAsyncResult BeginGetUserDescription(string login, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("GetUserDescription", new object[] {
						login}, callback, asyncState);
		}
		
		public UserDescription EndGetUserDescription(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((UserDescription)(results[0]));
		}
	}
	
	/// <summary>
	/// When the response lacks an element, the serializer leaves the matching field at its default
	/// value. For example, an empty list can arrive as null arrays instead of empty arrays.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.messaging.example/ns")]
	public class UserList {
		
		public UserInfo[] Users;
		
		public GroupInfo[] Groups;
		
		/// <summary>
		/// A value type, so it reads as DateTime.MinValue when the element is missing.
		/// </summary>
		public System.DateTime LastUpdate;
	}
	
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.messaging.example/ns")]
	public class UserInfo {
		
		public string Login;
		
		public string Alias;
		
		public string Group;
	}
	
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.messaging.example/ns")]
	public class UserDescription {
		
		/// <summary>
		/// The numeric ids are ints and default to zero when the element is absent.
		/// </summary>
		public int UnixGroupId;
		
		public string UnixGroupName;
		
		public int UnixUserId;
		
		public string UnixLogin;
		
		public string FullName;
		
		public string UnixShell;
		
		public string UnixHomeDirectory;
	}
	
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.messaging.example/ns")]
	public class GroupInfo {
		
		public string Name;
	}
}
