/*
 * Holds the settings for one connection (server, port, login, password, location) as plain
 * read/write properties on a CustomTypeProperty base, with no checks on the values.
 */
namespace NetSoul.Forms.Configuration
{
	using System.Resources;
	using Selrotia.NetSoul.UI;


    /// <summary>
    /// Summary description for ConnectionOptions.
    /// </summary>
    public class ConnectionOptions : CustomTypeProperty
    {
        /// <summary>
        /// The resource manager goes only to the base class; every setting starts unset, as null
        /// strings and port 0, until its setter runs.
        /// </summary>
        public ConnectionOptions(ResourceManager mgr) : base(mgr) {}

        private string _server;
        private int _port;
        private string _login;
        private string _pass;
        private string _location;

        public string Server { get { return _server; } set { _server = value; } }

        public int    Port { get { return _port; } set { _port = value; } }

        public string Login { get { return _login; } set { _login = value; } }

        public string Pass { get { return _pass; } set { _pass = value; } }

        public string Location { get { return _location; } set { _location = value; } }
    }
}
