using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Holds one NetSoul user record; a user can stay in a list while offline, so Online is kept
	/// apart from the other fields.
	/// </summary>
	public class User : IUser
	{
		/// <summary>
		/// UserID, global NetSoul ID.
		/// </summary>
		private int _userId;

		/// <summary>
		/// Login.
		/// </summary>
		private string _login;

		/// <summary>
		/// IP Address.
		/// </summary>
		private IPAddress _address;

		/// <summary>
		/// Time at which the user connected.
		/// </summary>
		private DateTime _connectTime;

		/// <summary>
		/// Last update that included this user.
		/// </summary>
		private DateTime _lastGlobalUpdate;

		/// <summary>
		/// The trusted user that was the last cause of a connection of this user.
		/// </summary>
		private string _trust;

		/// <summary>
		/// The webserver implication point associated with the connection.
		/// </summary>
		private string _weak;

		/// <summary>
		/// Remote host of the user.
		/// </summary>
		private string _host;

		/// <summary>
		/// Contains the user's unixgroup.
		/// </summary>
		private string _unixGroup;
		
		/// <summary>
		/// State of the user.
		/// </summary>
		private string _state;

		/// <summary>
		/// How long ago the user started (state, lieu, poste).
		/// </summary>
		private DateTime _time;

		/// <summary>
		/// Name of the client the user is using.
		/// </summary>
		private string _client;

		/// <summary>
		/// Where the user is physically located (example: "~" - meaning undefined).
		/// </summary>
		private string _location;

		private string _alias;

		/// <summary>
		/// States whether or not the user is connected.
		/// As this is a part of a collection, the user may remain in NsUserList
		/// but be offline and recognizable to add to the friendo list again.
		/// </summary>
		private bool _online;

		// Fields specific for dotNetSoul

		/// <summary>
		/// Resolved hostname of the IP Address.
		/// </summary>
		private volatile string _hostName;
		
		/// <summary>
		/// Occurs when the remote hostname is resolved for this user.
		/// </summary>
		public event EventHandler HostnameResolved;

		/// <summary>
		/// Is encryption enabled for this user.
		/// </summary>
		private bool _EncryptionEnabled;
		
		/// <summary>
		/// Initializes a new instance of the User class with an unknown login.
		/// </summary>
		public User() : this("Unknown", false)
		{
		}

		private ClientCaps _clientCaps=new ClientCaps();

		/// <summary>
		/// Initializes a new instance of the User class.
		/// </summary>
		/// <param name="login">Login of the user.</param>
		/// <param name="online">Whether or not the user is connected.</param>
		public User(string login, bool online)
		{
			// -1 marks a user not yet given an id, since FromNsString sets the real one.
			UserId = -1;
			Login = login;
			
			// IPAddress.Any stands for an unknown address, and ForceHostnameRefresh skips the
			// lookup for it.
			Address = IPAddress.Any;
			Host = "Unknown";
			UnixGroup = "Unknown";
			Client = "Unknown";
			Alias="Unknown";
			Location="";

			Online = online;

			// Encryption starts off for every new user and has to be switched on explicitly.
			EncryptionEnabled=false;
		}


		/// <summary>
		/// Queues a reverse lookup of the current address; the result arrives later on a DNS
		/// callback thread through EndResolve.
		/// </summary>
		public void ForceHostnameRefresh()
		{
			// No lookup is queued for IPAddress.Any, so the default user never reaches the DNS
			// queue.
			if(!_address.Equals(IPAddress.Any))
				DnsQueueResolver.Enqueue(_address.ToString(), new AsyncCallback(EndResolve));
		}

		/// <summary>
		/// Gets or sets the bool value indicating weather or not encrypted transmissions are enabled for this user.
		/// </summary>
		public bool EncryptionEnabled
		{
			get { return _EncryptionEnabled; }
			set { _EncryptionEnabled=value;  }
		}


		/// <summary>
		/// Gets or sets the UserID.
		/// </summary>
		public int UserId
		{
			get { return _userId; }
			set { _userId = value; }
		}

		/// <summary>
		/// Gets or sets the login.
		/// </summary>
		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}

		/// <summary>
		/// Gets or sets the IP Address.
		/// </summary>
		public IPAddress Address
		{
			get { return _address; }
			set
			{
				_address = value;
				// HostName shows the dotted address until the lookup completes, so readers never
				// see a stale name from a previous address.
				_hostName = value.ToString();

				// Every address assignment queues a new lookup, even when the address is
				// unchanged.
				ForceHostnameRefresh();
			}
		}

		/// <summary>
		/// Hostname has been resolved, notify value.
		/// </summary>
		private void EndResolve(IAsyncResult result)
		{
			// This runs on the thread that finished the DNS query, so HostnameResolved handlers
			// are raised off the caller's thread.
			try
			{
				IPHostEntry entry = Dns.EndResolve(result);
				// _hostName is volatile because it is written here and read from other threads.
				_hostName = entry.HostName;
				
				OnHostnameResolved();
			}
			catch(Exception)
			{
				// A failed lookup leaves the dotted address as HostName. Nothing is thrown on the
				// DNS callback thread, where it would end the process.
			}
		}

		/// <summary>
		/// Raises the HostnameResolved event.
		/// </summary>
		protected virtual void OnHostnameResolved()
		{
			// An event with no handlers is null, so it is checked before raising.
			if(HostnameResolved!=null)
				HostnameResolved(this, new EventArgs());
		}

		/// <summary>
		/// Gets the hostname.
		/// </summary>
		public string HostName
		{
			get { return _hostName; }
		}

		/// <summary>
		/// Gets or sets the trust.
		/// </summary>
		public string Trust
		{
			get { return _trust; }
			set { _trust = value; }
		}

		/// <summary>
		/// Gets or sets the webserver implication point (weak).
		/// </summary>
		public string Weak
		{
			get { return _weak; }
			set { _weak = value; }
		}

		/// <summary>
		/// Gets or sets the host.
		/// </summary>
		public string Host
		{
			get { return _host; }
			// Host arrives URL-encoded from the protocol and is stored decoded, so the getter
			// returns plain text.
			set { _host =  Utils.DecodeNSString(value); }
		}	

		/// <summary>
		/// Gets or sets the unix group.
		/// </summary>
		public string UnixGroup
		{
			get { return _unixGroup; }
			set { _unixGroup = value; }
		}

		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		public string State
		{
			get { return _state; }
			set { _state = value; }
		}

		/// <summary>
		/// Gets or sets the time the user has been in the state.
		/// </summary>
		public DateTime Time
		{
			get { return _time; }
			set { _time = value; }
		}

		/// <summary>
		/// Gets or sets the connect time.
		/// </summary>
		public DateTime ConnectTime
		{
			get { return _connectTime; }
			set { _connectTime = value; }
		}

		/// <summary>
		/// Gets or sets the last global update.
		/// </summary>
		public DateTime LastGlobalUpdate
		{
			get { return _lastGlobalUpdate; }
			set { _lastGlobalUpdate = value; }
		}

		/// <summary>
		/// Gets or sets the client.
		/// </summary>
		public string Client
		{
			get { return _client; }
			set { _client = value; }
		}

		/// <summary>
		/// Gets or sets the alias.
		/// </summary>
		public string Alias
		{
			get { return _alias; }
			set { _alias = value; }
		}

		/// <summary>
		/// Gets or sets the user's physical location.
		/// </summary>
		public string Location
		{
			get { return _location; }
			// The protocol sends "~" for an undefined location; it is stored as "Unknown".
			set { _location = (value != "~") ? value : "Unknown"; }
		}
		
		/// <summary>
		/// Gets or sets the user's online state.
		/// </summary>
		public bool Online
		{
			get { return _online; }
			set { _online = value; }
		}
		
		/// <summary>
		/// Gets a value indicating whether or not the client is dotNetSoul.
		/// </summary>
		public bool IsDotNetSoul
		{
			// These checks are case-sensitive substring matches on the client string, so
			// "dotnetSoul" must match exactly.
			get { return (Client.IndexOf("dotnetSoul") != -1); }
		}

		/// <summary>
		/// Gets a value indicating whether or not the client is bNetSoul.
		/// </summary>
		public bool IsbNetSoul
		{
			get { return (Client.IndexOf("bNetSoul") != -1); }
		}

		/// <summary>
		/// Gets a value indicating whether or not the client is ns-user.exe.
		/// </summary>
		public bool IsNsUserClient
		{
			get { return (Client.IndexOf("ns_user_exe") != -1); }
		}

		/// <summary>
		/// Gets the dotNetSoul version.
		/// </summary>
		public Version DotNetSoulVersion
		{
			get
			{
				if(IsDotNetSoul)
				{
					// We're dealing with dotnetsoul, let's parse the version information
					// from the dotnetSoul [version] (arch/os) formatted client.

					Match match = Regex.Match(Client, @"\d+\.\d+\.\d+");
					// For a client such as "dotnetSoul 0.99.12 (x86/...)", this yields Version
					// 0.99.12; with no match the result is Version 0.0.
					if(match.Success)
						return new Version(match.Value);
				}

				return new Version();
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not the client supports unicode.
		/// </summary>
		public bool SupportsUnicode
		{
			get
			{
				// IsDotNetSoul && "dotnetSoul [0.99.12] (x86/Win2k/XPWork)" >= 0.99.12
				// Unicode introduced dotnetsoul 0.99.12.
				if(IsDotNetSoul && DotNetSoulVersion >= new Version("0.99.12"))
					return true;

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not we need to use localtime on the responses.
		/// </summary>
		public bool HasLocalTimeState
		{
			get
			{
				// Everything before dotnetsoul 0.99.27 had local time in the replies.

				if(IsDotNetSoul && DotNetSoulVersion < new Version("0.99.27"))
					return true;

				return false;
			}
		}

		/// <summary>
		/// Creates a new User object from an NsString as returned by rep_who, userinfo or notification commands.
		/// </summary>
		/// <param name="message">Message to create the user from.</param>
		/// <param name="currentTime">Current time on the server to set it as last action and last global update.</param>
		public static User FromNsString(string message, DateTime currentTime)
		{
			// Expects colon-separated fields: 0 is the id, 3 is login@ip, 5 is the host and 6 is
			// the unix group; fewer fields throw IndexOutOfRangeException.
			string[] parts = message.Split(':');
			
			User user = new User();
			user.UserId = int.Parse(parts[0], CultureInfo.InvariantCulture);
			user.Login = parts[3].Split('@')[0];
			// Setting Address here also queues a hostname lookup for every parsed user.
			user.Address = IPAddress.Parse(parts[3].Split('@')[1]);
			user.Host = parts[5];
			user.UnixGroup = parts[6];
			// Every parsed user starts as "actif" with Time set to the server time passed in.
			user.State = "actif";
			user.Time = currentTime;
			user.LastGlobalUpdate = currentTime;

			return user;
		}
	}

}
