using System;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Every field takes part in serialization, so any new field must be of a serializable type.
	/// </summary>
	[Serializable]
	public class Configuration : IConfiguration
	{
		/* 
		 * Private members
		 */
		
		private string     _login;
		private string     _password;
		private string     _server;
		private int        _port;
		private string     _location;
		private bool       _savePassword;
		private string     _UserData;
		private string     _proxyAddress;
		private int        _proxyPort;
		private ConnectMethod _connectMethod;
		private string     _proxyUsername;
		private string     _proxyPassword;
		private string     _groups;
		private string     _users;


		/// <summary>
		/// Groups and Users stay null here, unlike the proxy strings, which start empty.
		/// SavePassword is false and ProxyPort is zero. ConnectMethod holds the enum's zero value.
		/// </summary>
		public Configuration()
		{
			//Default value for the server
			this.Login = "unknown";
			this.Password = "0";
			this.Server = "ns-server.example";
			this.Port = 4242;
			this.Location = "%L";
			this.ProxyAddress = string.Empty;
			this.ProxyPassword = string.Empty;
			this.ProxyUsername = string.Empty;
			// This writes the field directly. The effect is the same as going through UserData,
			// because its setter only assigns.
			this._UserData = string.Empty;
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy. Every current field is a string, number, bool or
		/// enum, so the clone is independent. A mutable reference-type field added later would be
		/// shared between both copies.
		/// </summary>
		public Configuration Clone()
		{
            // MemberwiseClone keeps the runtime type, so this cast cannot yield null.
            return this.MemberwiseClone() as Configuration;
		}

		/*
		* Public members
		*/
		public string UserData
		{
			get { return _UserData; }
			set { _UserData = value; }
		}

		public string Groups
		{
			get { return _groups; }
			set { _groups = value; }
		}

		public string Users
		{
			get { return _users; }
			set { _users = value; }
		}

		/// <summary>
		/// Gets or sets the user name.
		/// </summary>
		/// <value>The user name.</value>
		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		/// <summary>
		/// Gets or sets the server.
		/// </summary>
		/// <value>The server.</value>
		public string Server
		{
			get { return _server; }
			set { _server = value; }
		}

		/// <summary>
		/// Gets or sets the port.
		/// </summary>
		/// <value>The port.</value>
		public int Port
		{
			get { return _port; }
			set { _port = value; }
		}

		/// <summary>
		/// Gets or sets the location.
		/// </summary>
		/// <value>The location.</value>
		public string Location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to save password.
		/// </summary>
		/// <value><c>true</c> if save password; otherwise, <c>false</c>.</value>
		public bool SavePassword
		{
			get { return _savePassword; }
			set { _savePassword = value; }
		}

		/// <summary>
		/// Gets or sets the proxy address.
		/// </summary>
		/// <value>The proxy address.</value>
		public string ProxyAddress
		{
			get { return _proxyAddress; }
			set { _proxyAddress = value; }
		}

		/// <summary>
		/// Gets or sets the proxy username.
		/// </summary>
		/// <value>The proxy username.</value>
		public string ProxyUsername
		{
			get { return _proxyUsername; }
			set { _proxyUsername = value; }
		}

		/// <summary>
		/// Gets or sets the proxy password.
		/// </summary>
		/// <value>The proxy password.</value>
		public string ProxyPassword
		{
			get { return _proxyPassword; }
			set { _proxyPassword = value; }
		}

		/// <summary>
		/// Gets or sets the proxy port.
		/// </summary>
		/// <value>The proxy port.</value>
		public int ProxyPort
		{
			get { return _proxyPort; }
			set { _proxyPort = value; }
		}

		/// <summary>
		/// Gets or sets the connection method.
		/// </summary>
		/// <value>The connection method.</value>
		public ConnectMethod ConnectMethod
		{
			get { return _connectMethod; }
			set { _connectMethod = value; }
		}
	}
}
