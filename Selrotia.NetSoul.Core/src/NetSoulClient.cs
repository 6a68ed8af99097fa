/*
 * Keeps one client session with a netSoul server. Connect builds a NetSoulConnector from
 * Configuration, authenticates in ProcessLogin, picks the contact list stored for that login and
 * announces the active state. It then starts a 180-second ping and, on background threads,
 * refreshes contacts, fetches the server-side list and raises Connected. Incoming lines reach
 * OnConnectorMessage, which routes them by their fourth space-separated token to built-in
 * handlers, registered custom handler lists or state-change parsing; these update UserList under
 * its SyncRoot lock before raising events. Settings and per-login contact lists live in the
 * current user's registry key and a userConfig.xml file in application data, handled only on
 * Windows platforms.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;

using Microsoft.Win32;

using log4net;

using Selrotia.NetSoul;
using Selrotia.NetSoul.Core.UserConfigService;

namespace Selrotia.NetSoul.Core {
	/// <summary>
	///   The main class responsible of handling the netSoulClient connection
	/// </summary>
	/// <remarks>
	///   This class is the heard of the library. It and only it is resposible of
	/// network communication and user management. It provides a way to connect/disconnect
	/// from the netSoulservers and it also provides way to see sent and recieved 
	/// bytesize.
	/// </remarks>
	public sealed partial class NetSoulClient : IDisposable, INetsoulCore, ILogger {
		/// <summary>
		/// The Log4net object.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Invariant culture constant helper.
		/// </summary>
		private static readonly CultureInfo _invariant = CultureInfo.InvariantCulture;

		/// <summary>
		/// The events are raised by the private On methods below after a subscriber check;
		/// ConnectionLost, ConnectionFailed, Connected, RefreshList and UserListUpdated pass null
		/// as their EventArgs, so handlers of those must not read the argument.
		/// </summary>
		public event EventHandler ConnectionLost;
		public event EventHandler ConnectionFailed;
		public event EventHandler PasswordVerificationFailed;
		public event EventHandler Connected;
		public event EventHandler NewMail;
		public event EventHandler ContactOnline;
		public event EventHandler ContactOffline;
		public event EventHandler ContactTypingMessage;
		public event EventHandler ContactTypingCancelled;
		public event EventHandler ContactStateChanged;
		public event EventHandler MessageReceived;
		public event EventHandler RefreshList;
		public event EventHandler EncryptedConnectionOK;
		public event EventHandler EncryptionCancelled;
		public event EventHandler UserListUpdated;
		public event EventHandler GetUserListFailed;

		/// <summary>
		/// This is the ping timer.
		/// </summary>
		private System.Timers.Timer _pingTimer = new System.Timers.Timer(180 * 1000);
		/// <summary>
		/// This holds the netsoul configuration.
		/// </summary>
		private Configuration _configuration = new Configuration();
		/// <summary>
		/// This is the user list.
		/// </summary>
		private UserContainerList _containerList = new UserContainerList();
		/// <summary>
		/// The group list.
		/// </summary>
		private ArrayList _groupList = new ArrayList();
		/// <summary>
		/// The userPath.
		/// </summary>
		private readonly string _userPath;
		/// <summary>
		/// Number of sent bytes.
		/// </summary>
		private long _sentBytes = 0;
		/// <summary>
		/// Number of received bytes.
		/// </summary>
		private long _receivedBytes = 0;
		/// <summary>
		/// Represents the last command sent or received.
		/// </summary>
		private string _lastCommand = string.Empty;

		/// <summary>
		/// The server connector.
		/// </summary>
		private NetSoulConnector _connector;

		/// <summary>
		/// Set true by Connect and OnConnected, set false by CloseConnection and by a rejected
		/// login; IsConnected reports it.
		/// </summary>
		private bool _connected;
		private DateTime _connectTime;
		/// <summary>
		/// Server clock at login, from the seconds-since-1970 field of the server hello, as UTC;
		/// paired with _localConnectTime it gives CurrentServerTime.
		/// </summary>
		private DateTime _serverConnectTime;
		private DateTime _localConnectTime;
		/// <summary>
		/// Written by SetState before the state command is sent, so it changes even when sending
		/// fails or there is no connector.
		/// </summary>
		private nsState _currentState;
		/// <summary>
		/// Built-in handlers keyed by the fourth space-separated token of an incoming line; filled
		/// once in the constructor and consulted before the custom table.
		/// </summary>
		private Hashtable _userCommandHandlers;
		private string _versionString;
		private string _longVersionString;

		/// <summary>
		/// List of groups.
		/// </summary>
		private ArrayList _groups = new ArrayList();

		/// <summary>
		/// Hashtable of pending async operations
		/// </summary>
		private Hashtable _asyncOperations = new Hashtable();

		/// <summary>
		/// Maps a message type to an ArrayList of EventHandler; OnConnectorMessage uses it only
		/// when no built-in handler has that key.
		/// </summary>
		private Hashtable _customUserCommandHandlers = new Hashtable();

		/// <summary>
		/// Login name to LoginConfiguration; filled by the loaders, read and extended by Connect
		/// and written out in full by SaveConfigToRegistry.
		/// </summary>
		private Hashtable _loginConfigs = new Hashtable();
		private Mutex _userLock = new Mutex();

		/// <summary>
		/// The LoginConfiguration chosen for the current login; the upload path moves its
		/// LastUpdate forward when the server cannot be reached.
		/// </summary>
		private LoginConfiguration _userListTimeStamp = null;

		/// <summary>
		/// Sent with the user-list-updated broadcast so ProcessUserListUpdated can ignore this
		/// instance's own copy of it.
		/// </summary>
		private Guid _instanceGuid = Guid.NewGuid();

		/// <summary>
		///   Init a netSoulClient instance.
		/// </summary>
		public NetSoulClient() {
			// Runs before anything else; on non-Windows platforms it starts a uname process and
			// waits for it, so construction blocks until that returns.
			BuildVersionString();
			// Folder that GetAutomaticLocation and AsyncDownloadLocationsList use for
			// locations.xml.
			_userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dotnetSoul\\";

			// The timer is only wired here; Connect starts it after a successful login and
			// CloseConnection stops it.
			_pingTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnPing);

			// One line of a list_users reply: session fd, login, ip, connect time, last update,
			// two trust fields, location, user location, group, state:time and free user data,
			// space separated; ParseUserList reads the named groups.
			string filter = @"^(?<fd>\d+) (?<login>[\w\d\-_]+) (?<ip>.*) (?<userTime>\d+) (?<lastUpdate>\d+) (?<trustLow>.*) (?<trustHigh>\d+) (?<location>.*) (?<userLocation>.*) (?<group>[\w\d\-_]+) (?<stateString>\w+)\:(?<stateTime>\w+) (?<userData>.*)";

			_userInfoMatch = new Regex(filter);
			_userCommandHandlers = new Hashtable();
			_userCommandHandlers["new_mail"] = new UserCommandHandler(ProcessNewMail);
			_userCommandHandlers["dotnetSoul_UserTyping"] = new UserCommandHandler(ProcessUserTyping);
			_userCommandHandlers["dotnetSoul_UserCancelledTyping"] = new UserCommandHandler(ProcessUserCancelTyping);
			_userCommandHandlers["dotnetSoul_UserListUpdated"] = new UserCommandHandler(ProcessUserListUpdated);
			_userCommandHandlers["msg"] = new UserCommandHandler(ProcessMsg);
			_userCommandHandlers["logout"] = new UserCommandHandler(ProcessLogout);
			// The delegate binds to the two-array ProcessLogin overload, not the parameterless
			// login sequence that Connect calls.
			_userCommandHandlers["login"] = new UserCommandHandler(ProcessLogin);
		}

		private void OnTypingMessage(string User) {
			if (ContactTypingMessage != null) {
				ContactTypingMessage(this, new TypingMessageEventArgs(User));
			}
		}

		private void OnCancelTypingMessage(string User) {
			if (ContactTypingCancelled != null) {
				ContactTypingCancelled(this, new TypingMessageEventArgs(User));
			}
		}

		private void OnUserListUpdated() {
			if (UserListUpdated != null) {
				UserListUpdated(this, null);
			}
		}

		/// <summary>
		/// Closes first, so IsConnected is already false when handlers run; ListUsers also calls
		/// this with null arguments after a failed listing.
		/// </summary>
		private void OnConnectorConnectionLost(object sender, EventArgs e) {
			CloseConnection();

			if (ConnectionLost != null) {
				ConnectionLost(this, null);
			}
		}

		/// <summary>
		/// Closes any connector that was built before the failure, then tells subscribers.
		/// </summary>
		private void OnConnectionFailed() {
			CloseConnection();

			if (ConnectionFailed != null) {
				ConnectionFailed(this, null);
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread started by Connect. Each subscriber is invoked separately
		/// so its duration can be logged; an exception from one is logged and the subscribers after
		/// it are skipped.
		/// </summary>
		private void OnConnected() {
			_connected = true;

			try {
				if ( Connected != null ) {
					foreach (EventHandler connectedDelegate in Connected.GetInvocationList()) {
						_log.Info(string.Format("OnConnected: Running [{0}].", connectedDelegate.Method.ToString()));

						DateTime methodStartTime = DateTime.Now;
						connectedDelegate(this, null);
						_log.Info(string.Format("OnConnected: [{0}] took {1} ms.", connectedDelegate.Method.ToString(), (DateTime.Now - methodStartTime).TotalMilliseconds));					
					}
				}
			} catch (Exception ex) {
				_log.Error(ex.ToString());
			}
		}

		private void OnNewMail(string sender, string Subject) {
			if (NewMail != null) {
				NewMail(this, new NewMailEventArgs(sender, Subject));
			}
		}

		private void OnMessageReceived(User user, string message, bool Encrypted) {
			if (MessageReceived != null) {
				MessageReceived(this, new MessageReceivedEventArgs(user, message, Encrypted));
			}
		}

		/// <summary>
		/// Contact id is -1 for online and offline events; only state changes carry a session id.
		/// </summary>
		private void OnContactOffline(UserContainer contact) {
			if (ContactOffline != null) {
				ContactOffline(this, new ContactActionEventArgs(contact, null, -1));
			}
		}

		private void OnContactOnline(UserContainer contact) {
			if (ContactOnline != null) {
				ContactOnline(this, new ContactActionEventArgs(contact, null, -1));
			}
		}

		private void OnContactStateChanged(UserContainer contact, string oldState, int contactID) {
			if (ContactStateChanged != null) {
				ContactStateChanged(this, new ContactActionEventArgs(contact, oldState, contactID));
			}
		}

		private void OnRefreshList() {
			if (RefreshList != null) {
				RefreshList(this, null);
			}
		}

		private void OnEncryptionOK(string User) {
			if (EncryptedConnectionOK != null) {
				EncryptedConnectionOK(this, new EncryptedConnectionOKEventArgs(User));
			}
		}

		private void OnEncryptionCancelled(string User) {
			if (EncryptionCancelled != null) {
				EncryptionCancelled(this, new EncryptedConnectionOKEventArgs(User));
			}
		}

		private void OnPasswordVerificationFailed() {
			if (PasswordVerificationFailed != null) {
				PasswordVerificationFailed(this, new EventArgs());
			}
		}

		private void OnGetUserListFailed(string message) {
			if (GetUserListFailed != null) {
				GetUserListFailed(this, new GetUserListFailedEventArgs(message));
			}
		}

		/// <summary>
		/// The ping fires every 180 seconds while connected; it uses _connector without a null check.
		/// </summary>
		private void OnPing(object obj, System.Timers.ElapsedEventArgs e) {
			// The ping goes out asynchronously with no callback or state, so its response is not
			// examined.
			_connector.BeginExecuteCommand("ping", null, null);
		}

		IConfiguration INetsoulCore.Configuration {
			get {
				return this.Configuration;
			}
		}

		IUserContainerList INetsoulCore.UserList {
			get {
				return this.UserList;
			}
		}

		/// <summary>
		/// The User array is copied element by element into a new IUser array to satisfy the
		/// interface's return type.
		/// </summary>
		IUser[] INetsoulCore.GetUserList(string filter) {
			User[] users = GetUserList(filter);
			
			IUser[] iusers = new IUser[ users.Length ];
			users.CopyTo(iusers, 0);

			return iusers;
		}

		IAsyncResult INetsoulCore.BeginGetUserList(string filter, AsyncCallback callback, object state) {
			return this.BeginGetUserList(filter, callback, state);
		}

		/// <summary>
		/// Same copy as the synchronous form; an unknown result makes EndGetUserList throw before
		/// the copy.
		/// </summary>
		IUser[] INetsoulCore.EndGetUserList(IAsyncResult result) {
			User[] users = EndGetUserList(result);
			
			IUser[] iusers = new IUser[ users.Length ];
			users.CopyTo(iusers, 0);

			return iusers;
		}

		/// <summary>
		/// Messages from outside the class are dropped unless log4net has the matching level
		/// enabled.
		/// </summary>
		void ILogger.Debug(string message) {
			if (_log.IsDebugEnabled) {
				_log.Debug(message);
			}
		}

		void ILogger.Info(string message) {
			if (_log.IsInfoEnabled) {
				_log.Info(message);
			}
		}
  
		/// <summary>
		/// Configuration public accessor.
		/// </summary>
		public Configuration Configuration {
			get {
				return _configuration;
			}
		}

		/// <summary>
		/// Connect replaces this with the list stored for the login, so a value set before
		/// connecting is not kept after it.
		/// </summary>
		public UserContainerList UserList {
			get {
				return _containerList;
			}

			set {
				_containerList = value;
			}
		}

		public ArrayList Groups {
			get {
				return _groupList;
			}
		}
		
		/// <summary>
		/// returns the total bytes sent.
		/// </summary>
		public long SentBytes {
			get {
				return _sentBytes;
			}
		}

		/// <summary>
		/// Returns the total bytes received.
		/// </summary>
		public long ReceivedBytes {
			get {
				return _receivedBytes;
			}
		}

		public nsState CurrentState
		{
			get { return _currentState; }
			set { SetState(value); }
		}

		public bool IsConnected {
			get {
				return _connected;
			}
		}

		/// <summary>
		///		Get Server Local Time
		/// </summary>
		public DateTime CurrentServerTime {
			// Server time at login plus the local time elapsed since then. Example: if the hello
			// said 1000 s after 1970 and 90 s have passed locally, the result is 1090 s after
			// 1970. Before any login both fields are default, so the result is about the local UTC
			// time.
			get {
				TimeSpan timeSinceClientConnection = DateTime.UtcNow - _localConnectTime;
				return _serverConnectTime.AddMilliseconds(timeSinceClientConnection.TotalMilliseconds);
			}
		}
  
		/// <summary>
		/// Version String accessor.
		/// </summary>
		public string VersionString {
			get {
				return _versionString;
			}
		}
  
		/// <summary>
		/// Long Version String accessor
		/// </summary>
		public string LongVersionString {
			get {
				return _longVersionString;
			}
		}

		/// <summary>
		/// This is a delegate used for async'ing the connect operation.
		/// </summary>
		private delegate void NoParamHandler();

		/// <summary>
		/// Lets GetUserList run through BeginInvoke/EndInvoke for the asynchronous pair below.
		/// </summary>
		private delegate User[] GetUserListHandler(string filter);

		/// <summary>
		/// This is the delegate instance used for async'ing the connect operation.
		/// </summary>
		private NoParamHandler _asyncConnect;
  
		/// <summary>
		/// Begins connecting to netSoul
		/// </summary>
		public IAsyncResult BeginConnect(AsyncCallback callback, object state) {
			_asyncConnect = new NoParamHandler(Connect);
			// Connect runs on a thread-pool thread; an exception it throws, such as a rejected
			// login, is rethrown by EndConnect.
			return _asyncConnect.BeginInvoke(callback, state);
		}

		/// <summary>
		/// Closes the async operation.
		/// </summary>
		/// <param name="result"></param>
		public void EndConnect(IAsyncResult result) {
			// Must be given the result of the latest BeginConnect, because only that delegate is
			// kept.
			_asyncConnect.EndInvoke(result);
		}
  
		/// <summary>
		///   Connects to the configured netSoul server
		/// </summary>
		public void Connect() {
			_log.Info(string.Format(_invariant, "Connecting to {0}:{1} as {2}...", _configuration.Server, _configuration.Port, _configuration.Login));

			try {
				IPEndPoint proxy = null;

				// A proxy endpoint is resolved for every connect method except HTTP_1_1, using the
				// first address DNS returns; a lookup failure falls into the catch and raises
				// ConnectionFailed.
				if (_configuration.ConnectMethod != ConnectMethod.HTTP_1_1) {
					IPHostEntry entry = Dns.Resolve(_configuration.ProxyAddress);
					proxy = new IPEndPoint(entry.AddressList[0], _configuration.ProxyPort);
				}
				// Construction failures also land in the catch, which calls CloseConnection and
				// raises ConnectionFailed instead of throwing to the caller.
				_connector = new NetSoulConnector(_configuration.Server, _configuration.Port, _configuration.ConnectMethod, proxy, _configuration.ProxyUsername, _configuration.ProxyPassword);
			} catch (Exception e) {
				_log.Info("Connection Failed ! Unable to Contact netSoul server. (" + e.Message + ")");
				OnConnectionFailed();
				return;
			}
			// From here incoming lines go to OnConnectorMessage and a dropped link to
			// OnConnectorConnectionLost; CloseConnection removes the lost-link subscription again.
			_connector.Message += new NetSoulConnector.MessageHandler(OnConnectorMessage);
			_connector.ConnectionLost += new System.EventHandler(this.OnConnectorConnectionLost);

			_log.Info("Connected !");

			// Authenticates on the new connector; a rejected password throws out of Connect, so
			// the ping, list selection and refresh below do not run.
			ProcessLogin();

			_pingTimer.Start();

			// The first connect under a login name with no stored configuration gets a new, empty
			// one, which is kept in _loginConfigs so a later save writes it.
			LoginConfiguration login = _loginConfigs[Configuration.Login] as LoginConfiguration;
			if (login == null) {
				_loginConfigs[Configuration.Login] = login = new LoginConfiguration();
			}

			// The client now works on the stored objects themselves, so contact and group edits
			// through UserList and Groups change what SaveConfigToRegistry writes.
			_containerList = login.Users;
			_groupList = login.Groups;
			_userListTimeStamp = login;
			_log.Info("Selecting user list for " + Configuration.Login + ".");

			// Goes through SetState, which sends a state actif command stamped with the
			// server-clock seconds.
			CurrentState = nsState.Active;
			_connected = true;

			_connectTime = DateTime.Now;

			// Both return at once; the contact refresh and the server list download run on pool
			// threads.
			BeginRefreshContactList();
			BeginGetUserListFromServer();

			// Connected is raised on another thread so Connect returns without waiting for the
			// handlers.
			NoParamHandler handler = new NoParamHandler(OnConnected);
			handler.BeginInvoke(null, null);
		}

		/// <summary>
		///   Closes netSoul Connection
		/// </summary>
		public void Close() {
			CloseConnection();
		}

		/// <summary>
		///   Sends a typing message.
		/// </summary>
		public void SendTypingMessage(string userLogin) {
			if (_log.IsDebugEnabled) {
				_log.Debug("Sending Typing Message");
			}

			// The receiver routes this by the word after the login, which matches the
			// dotnetSoul_UserTyping key in _userCommandHandlers.
			string command = string.Format(_invariant, "user_cmd msg_user {0} dotnetSoul_UserTyping null", userLogin);

			if (_connector != null) {
				_connector.ExecuteCommand(command);
			} else {
				if (_log.IsDebugEnabled) {
					_log.Debug("Not connected.");
				}
			}
		}

		/// <summary>
		///   Sends a cancel typing message.
		/// </summary>
		public void SendTypingCancel(string userLogin){
			if (_log.IsDebugEnabled) {
				_log.Debug("Sending Typing Cancel");
			}

			string command = string.Format(_invariant, "user_cmd msg_user {0} dotnetSoul_UserCancelledTyping null", userLogin);

			if (_connector != null) {
				_connector.ExecuteCommand(command);
			} else {
				if (_log.IsDebugEnabled) {
					_log.Debug("Not connected.");
				}
			}
		}

		/// <summary>
		///   Sends a special user message to all our current locations.
		/// </summary>
		public void SendUserListUpdated() {
			if (_log.IsDebugEnabled) {
				_log.Debug("Sending UserListUpdated message...");
			}

			// Addressed to our own login so other sessions of it receive the notice; the GUID lets
			// this instance recognise and skip its own copy.
			string command = string.Format(_invariant, "user_cmd msg_user {0} dotnetSoul_UserListUpdated {1}", Configuration.Login, _instanceGuid);

			if (_connector != null) {
				_connector.ExecuteCommand(command);
			} else {
				if (_log.IsDebugEnabled) {
					_log.Debug("Not connected.");
				}
			}
		}

		/// <summary>
		/// The contact's SupportsUnicode setting picks the encoding; a login not in UserList is
		/// sent the non-Unicode form.
		/// </summary>
		public void SendMessage(string userLogin, string message, bool Encrypted) {
			// Please note that this is done through the server's proxy
			UserContainer user = UserList.GetContainerFromLogin(userLogin);
			bool supportsUnicode = false;

			if (user != null) {
				supportsUnicode = user.SupportsUnicode;
			}

			message = Utils.EncodeNSString(message, supportsUnicode);

			string command = string.Format(_invariant, "user_cmd msg_user {0} msg {1}", userLogin, message);

			if (_connector != null) {
				_connector.ExecuteCommand(command);
			} else {
				if (_log.IsDebugEnabled) {
					_log.Debug("Not connected.");
				}
			}
		}
  
		/// <summary>
		///   Refreshes the user List.
		/// </summary>
		public void RefreshContactList() {			
			// Holds the list lock across clearing every contact, resending the watch list and
			// relisting, so message handlers that also take this lock wait; ListUsers retakes the
			// same lock, which the owning thread may do.
			lock (UserList.SyncRoot) {
				_log.Info("Refreshing Contact List ...");
				foreach (UserContainer contact in UserList) {
					contact.Clear();
				}
				RefreshUserWatchLog();
				ListUsers();
			}
		}

		public void BeginRefreshContactList() {
			NoParamHandler handler = new NoParamHandler(RefreshContactList);
			handler.BeginInvoke(null, null);
		}

		/// <summary>
		///   Updates the wlog_list of the user.
		/// </summary>
		public void RefreshUserWatchLog() {
			// Uses UserList.ToString() inside braces as the server-side watch list, mirroring the
			// filter ListUsers sends.
			string command = "user_cmd watch_log_user {" + UserList.ToString() + "}";

			if (_connector != null) {
				_connector.ExecuteCommand(command);
			} else {
				_log.Debug("Not connected.");
			}
		}

		/// <summary>
		///   Sends a message to a user
		/// </summary>
		public void SendUserMessage(string destLogin, string type, string message) {
			// The message text is encoded with EncodeNSString's default overload; the type goes
			// out as given, so it must be one word for the receiver to route it.
			string command = string.Format(_invariant, "user_cmd msg_user {0} {1} {2}", destLogin, type, Utils.EncodeNSString(message));

			_log.Info("Send user message: " + command);

			if (_connector != null) {
				_connector.ExecuteCommand(command);
			} else {
				_log.Debug("Not connected.");
			}
		}
		
		/// <summary>
		///   Registers a user message handler for a specific message type.
		/// </summary>
		public void RegisterUserMessageHandler(string message, EventHandler handler) {
			// The list for a type is created on first registration; later registrations append,
			// and the same handler added twice is called twice.
			ArrayList handlerList = new ArrayList();

			if (!_customUserCommandHandlers.Contains(message)) {
				_customUserCommandHandlers[message] = handlerList = new ArrayList();
			} else {
				handlerList = _customUserCommandHandlers[message] as ArrayList;
			}

			handlerList.Add(handler);
		}

		/// <summary>
		/// Returns an IAsyncEvent on GetUserList.
		/// </summary>
		public IAsyncResult BeginGetUserList(string filter, AsyncCallback callback, object state) {
			GetUserListHandler getUserListHandler = new GetUserListHandler(this.GetUserList);
			
			// The delegate is stored under its IAsyncResult because EndInvoke must be called on
			// the same delegate instance.
			IAsyncResult result = getUserListHandler.BeginInvoke(filter, callback, state);

			_asyncOperations[result] = getUserListHandler;

			return result;
		}

		/// <summary>
		/// Returns an User[] (See IAsyncEvent).
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		public User[] EndGetUserList(IAsyncResult result) {
			// A result not from BeginGetUserList, or one already ended, is not in the table and
			// throws InvalidProgramException.
			GetUserListHandler h = _asyncOperations[result] as GetUserListHandler;

			if (h != null) {
				_asyncOperations.Remove(result);

				return h.EndInvoke(result);
			} else {
				throw new InvalidProgramException("Invalid IAsyncResult object.");
			}
		}
		
		/// <summary>
		///   Asks the server for the users matching the filter.
		/// </summary>
		public User[] GetUserList(string filter) {
			try {
				// Spaces and semicolons become commas inside braces. Example: "a b;c" becomes
				// "list_users {a,b,c}". A null filter throws here and the method returns an empty
				// array.
				filter = string.Format(_invariant, "list_users {{{0}}}", filter.Replace(" ", ",").Replace(";", ","));

				if (_connector != null) {
					CommandResponse response = _connector.ExecuteCommand(filter);

					ArrayList parsedUsers = new ArrayList();

					// Passing a store makes ParseUserList collect the parsed users; it still
					// updates matching contacts in UserList but does not raise RefreshList.
					ParseUserList(response.ResponseBody, parsedUsers);

					return parsedUsers.ToArray(typeof(User)) as User[];
				} else {
					_log.Debug("Not connected.");
				}
			} catch (Exception e) {
				_log.Debug(e.ToString());
			}
			// No connection or any exception gives an empty array, never null.
			return new User[0];
		} 

		/// <summary>
		///		This saves the configuration to a registry subkey depending on OS
		/// </summary>
		/// <remarks>
		///   <p>
		///      Only sucessfully saves if we are running on Windows since it uses
		///   the registry to save the config.
		///   </p>
		/// </remarks>
		public void SaveConfiguration() {
			// Only the Windows platform IDs are handled, because saving uses the registry;
			// anything else throws NotImplementedException.
			switch(Environment.OSVersion.Platform) {
				case PlatformID.Win32NT:
				case PlatformID.Win32S:
				case PlatformID.Win32Windows:
				case PlatformID.WinCE:
					SaveConfigToRegistry();
					break;
				default:
					throw new NotImplementedException("Platform is not supported.");
			}
		}

		public void LoadConfiguration() {
			// Same platform check as saving; LoadConfigFromRegistry's return value is discarded,
			// so a missing key leaves Configuration as it was.
			switch(Environment.OSVersion.Platform) {
				case PlatformID.Win32NT:
				case PlatformID.Win32S:
				case PlatformID.Win32Windows:
				case PlatformID.WinCE:
					LoadConfigFromRegistry();
					break;
				default:
					throw new NotImplementedException("Platform is not supported.");
			}
		}

		public void BeginUploadUserListToServer() {
			// Runs on a pool thread; failures are only logged inside AsyncUploadUserListToServer.
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUploadUserListToServer));
		}

		public void BeginGetUserListFromServer() {
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetUserListFromServer));
		}

		/// <summary>
		/// Close runs from both the finalizer and Dispose; only the Dispose path suppresses
		/// finalization.
		/// </summary>
		~NetSoulClient() {
			Dispose(true);
		}

		public void Dispose() {
			Dispose(false);
		}

		private void Dispose(bool finalizer) {
			this.Close();

			_pingTimer.Dispose();

			if (!finalizer) {
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Windows platform IDs map to fixed names; elsewhere the output of "uname -rs", newline
		/// included, becomes the OS part. Example: assembly version 1.2.3 gives ".netSoul 1.2.3 -
		/// Beta" and, with OS name X, ".netSoul 1.2.3 - X - Beta".
		/// </summary>
		private void BuildVersionString() {
			string operatingSystem = "Unknown";

			switch (Environment.OSVersion.Platform) { 
				case PlatformID.Win32NT:
				case PlatformID.Win32S:
				case PlatformID.Win32Windows:
					operatingSystem = "Win32";
					break;
				case PlatformID.WinCE:
					operatingSystem = "Windows CE";
					break;
				default:
					System.Diagnostics.Process uname = new System.Diagnostics.Process();
					uname.StartInfo.FileName = "uname";
					uname.StartInfo.Arguments = "-rs";
					uname.StartInfo.RedirectStandardOutput = true;
					uname.StartInfo.UseShellExecute = false;
					uname.Start();
					uname.WaitForExit();
					operatingSystem = uname.StandardOutput.ReadToEnd();
					break;
			}

			Version ver = this.GetType().Assembly.GetName().Version;
			_versionString = string.Format(_invariant, ".netSoul {0}.{1}.{2} - Beta", ver.Major, ver.Minor, ver.Build);
			_longVersionString = string.Format(_invariant, ".netSoul {0}.{1}.{2} - {3} - Beta", ver.Major, ver.Minor, ver.Build, operatingSystem);
		}

		private void ProcessLogin() {
			string helloCommand = _connector.ServerHello;

			string[] parts = helloCommand.Split(' ');

			string authString = string.Format(_invariant, "{0}-{1}/{2}{3}", parts[2], parts[3], parts[4], _configuration.Password);

			_serverConnectTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Int32.Parse(parts[5], _invariant));
			_localConnectTime = DateTime.UtcNow;

			_log.Info("Time deviation from server : " + (_localConnectTime - _serverConnectTime));

			string hashedPassword = Utils.MD5Hash(authString);

			// The auth_ag request goes first; its response is not checked and is overwritten by
			// the login reply.
			CommandResponse r = _connector.ExecuteCommand("auth_ag ext_user none none");
			
			string location = _configuration.Location;

			// An empty location becomes "%L", so by default the whole location is the automatic
			// one found from the hello's address.
			if (location.Length == 0) {
				location = "%L";
			}

			location = location.Replace("%L", GetAutomaticLocation(IPAddress.Parse(parts[3])));

			location = Utils.EncodeNSString(location, true);

			// VersionString and any login-specific suffix from BuildCustomVersion are wrapped and
			// encoded together before the length cap below.
			string client = Utils.EncodeNSString(string.Format(_invariant, "dotnetSoul[{0}] {1}", VersionString, BuildCustomVersion()));

			// ASCII lenght between 1 and 125
			if (client.Length > 125) {
				client = client.Substring(0, 125);
			}

			string loginCommand = string.Format(_invariant, "ext_user_log {0} {1} {2} {3}", _configuration.Login, hashedPassword, location, client);
			r = _connector.ExecuteCommand(loginCommand);

			// Check authentication result.
			if (r.ResponseCode == 33 || r.ResponseCode == 3) {
				_log.Info("Something went wrong during authentication, check password");
				this._connected = false;
				this._connector.Dispose();
				this._connector = null;
				OnPasswordVerificationFailed();
				throw new System.Exception("Cannot log in.");
			}
		}

		/// <summary>
		/// Sends additional information about us to our peers.
		/// </summary>
		/// <returns>Custom client information.</returns>
		private string BuildCustomVersion() {
			// Easter eggs go here.
			string SecretMessage = string.Empty;

			// Maps a few specific login names to fixed suffix strings appended to the client
			// description; every other login gets an empty string.
			switch(this._configuration.Login) {
				case "alpha_a":
					SecretMessage = " Nebula";
					break;

				case "bravo_b":
					SecretMessage = " Pixel";
					break;

				case "charli_c":
					SecretMessage = " someone@mail.example";
					break;

				case "delta_d":
					SecretMessage = " FishTwo, l'astek en mousse";
					break;

				case "echo_e":
					SecretMessage = "WaspTwo Using dotnetSoul !!!!";
					break;

				case "zz":
					SecretMessage = " Wow ZZ running dotnetSoul ?!?";
					break;

				case "foxtro_f":
					SecretMessage = " Gruiiik !";
					break;

				case "golf_g":
					SecretMessage = " :: d o t n e t S o u l ::";
					break;

				case "hotel_h":
					SecretMessage = " Corvex";
					break;

				case "india_i":
					SecretMessage = " .NET Powered";
					break;

				case "juliet_j":
					SecretMessage = " Quilly";
					break;

				case "kilo_k":
					SecretMessage = " Marlow.NET";
					break;

				default:
					SecretMessage = string.Empty;
					break;
			}

			return SecretMessage;
		}

		private void CloseConnection() {
			try {
				lock (UserList.SyncRoot) {
					foreach (UserContainer contact in UserList) {
						contact.Clear();
					}

					// Contacts are cleared before the connector is dropped, and any exception is
					// logged rather than thrown, so this can run again after a lost connection.
					// The connector is dropped under the list lock, so a refresh holding that lock
					// never queues a command on a disposed connector. Its end, which Dispose raises
					// as a lost connection, no longer concerns this client or its next connector.
					_connected = false;
					_pingTimer.Stop();
					if (_connector != null) {
						_connector.ConnectionLost -= new System.EventHandler(this.OnConnectorConnectionLost);
						_connector.Dispose();
						_connector = null;
					}
				}
			} catch (Exception e) {
				_log.Error("Exception Caugh : " + e.ToString());
			}
		}

		/// <summary>
		/// Every state other than Locked and Away is sent as actif. The seconds are formatted with
		/// "0.", which rounds to a whole number: 1090.6 s since 1970 becomes "state actif:1091".
		/// </summary>
		private void SetState(nsState state) {
			string stateString = "";

			_currentState = state;

			// Uses the server-adjusted clock, so the timestamp matches the server's notion of time
			// and not the local one.
			TimeSpan secondsSinceEpoch = CurrentServerTime.ToUniversalTime() - new DateTime(1970, 1, 1);

			switch(state) {
				case nsState.Locked:
					stateString = string.Format(_invariant, "state lock:{0:0.}", secondsSinceEpoch.TotalSeconds);
					break;
				case nsState.Away:
					stateString = string.Format(_invariant, "state away:{0:0.}", secondsSinceEpoch.TotalSeconds);
					break;
				case nsState.Active:
				default:
					stateString = string.Format(_invariant, "state actif:{0:0.}", secondsSinceEpoch.TotalSeconds);
					break;
			}

			try {
				if( _connector != null ) {
					_connector.ExecuteCommand(stateString);
				} else {
					_log.Error("Not connected.");
				}
			} catch (Exception e) {
				_log.Error("Not connected, " + e.Message);
			}
		}

		/// <summary>
		/// Handlers get the sender field split on ':' and the whole line split on spaces; they
		/// index both arrays directly, so short lines throw into OnConnectorMessage's catch.
		/// </summary>
		private delegate void UserCommandHandler(string[] userInfos, string[] commands);

		private void ProcessNewMail(string[] userInfos, string[] commands) {
			// Token 6 is the subject: NS-decoded, stripped of surrounding parentheses, then passed
			// through MailUtilities.GetMimeEncodedString; token 5, the sender, gets only the last
			// step.
			commands[6] = Utils.DecodeNSString(commands[6]).Trim(")(".ToCharArray());
			commands[6] = MailUtilities.GetMimeEncodedString(commands[6]);
			commands[5] = MailUtilities.GetMimeEncodedString(commands[5]);
			OnNewMail(commands[5], commands[6]);

			if (_log.IsDebugEnabled) {
				_log.Debug("New mail from: " + commands[5]);
			}
		}

		private void ProcessUserTyping(string[] userInfos, string[] commands) {
			// Only the login of the parsed sender field is used; typing notices do not touch
			// UserList.
			User user = User.FromNsString(commands[1], CurrentServerTime);
			OnTypingMessage(user.Login);
		}

		private void ProcessUserCancelTyping(string[] userInfos, string[] commands) {
			User user = User.FromNsString(commands[1], CurrentServerTime);
			OnCancelTypingMessage(user.Login);
		}

		private void ProcessUserListUpdated(string[] userInfos, string[] commands) {
			// Token 4 must parse as a GUID; anything else throws a FormatException, which
			// OnConnectorMessage logs.
			if (new Guid(commands[4]) != _instanceGuid) {
				OnUserListUpdated();
			}
		}

		private void ProcessMsg(string[] userInfos, string[] commands) {
			// Token 4 is the message body, NS-decoded; messages arriving here are always reported
			// as not encrypted.
			User user = User.FromNsString(commands[1], CurrentServerTime);

			commands[4] = Utils.DecodeNSString(commands[4]);
			OnMessageReceived(user, commands[4], false);
		}

		private void ProcessLogout(string[] userInfos, string[] commands) {
			// userInfos[0] is the numeric session id; an id not in UserList is ignored. A known
			// session is marked offline and removed from its contact, and typing is cancelled
			// before ContactOffline is raised.
			User user = UserList.GetUserFromId(int.Parse(userInfos[0], _invariant));

			if (user != null) {
				user.Online = false;
				UserContainer c = UserList.GetContainerFromLogin(user.Login);
				c.Remove(user);

				OnCancelTypingMessage(c.Login);
				OnContactOffline(c);
			}
		}

		private void ProcessLogin(string[] userInfos, string[] commands) {
			UserContainer c = UserList.GetContainerFromLogin(userInfos[3].Split('@')[0]);

			User user = new User(c.Login, true);

			user.UserId = int.Parse(userInfos[0], _invariant);
			user.Address = IPAddress.Parse(userInfos[3].Split('@')[1]);
			user.Host = userInfos[5];
			user.State = "actif";
			user.Time = CurrentServerTime;
			user.Online = true;

			c.Add(user);
			// Lists the contact synchronously on the message thread so ParseUserList replaces this
			// bare session with full server details before ContactOnline fires.
			GetUserList(c.Login);
			OnContactOnline(c);
		}

		private void ProcessClientCaps(string[] userInfos, string[] commands) {
		}

		private void ProcessGetCaps(string[] userInfos, string[] commands) {
		}

		private void ProcessDefault(string[] userInfos, string[] commands) {
			// Token 4 counts as a state update when it contains any of these words; it is read as
			// state:seconds. Example: "away:1000" sets State to "away" and Time to 1000 s after
			// 1970. A value with no colon throws at parts[1].
			if ((commands[4].IndexOf("lock") != -1) || (commands[4].IndexOf("away") != -1) || (commands[4].IndexOf("idle") != -1) || (commands[4].IndexOf("actif") != -1) || (commands[4].IndexOf("connection") != -1)) {
				string[] parts = commands[4].Split(':');
				User user = UserList.GetUserFromId(int.Parse(userInfos[0], _invariant));

				if( user != null) {
					string oldState = user.State;
					user.State = parts[0];
					user.Time = new DateTime(1970, 1, 1).AddSeconds(Int32.Parse(parts[1], _invariant));
					if (_log.IsDebugEnabled) {
						_log.Debug("Contact State Changed : " + user.Login);
					}
					UserContainer c = UserList.GetContainerFromLogin(user.Login);
					// Passes the previous state so subscribers can tell what changed, with the
					// session id taken again from userInfos[0].
					OnContactStateChanged(c, oldState, int.Parse(userInfos[0], _invariant));
				} else {
					if (_log.IsDebugEnabled) {
						_log.Debug("Received status for unknown user : " + userInfos[0]);
					}
				}
			}
		}

		private void OnConnectorMessage(string cmd) {
			try {
				// Newlines are removed before splitting; token 1 is the sender field and token 3
				// the command name, so lines with fewer than four tokens throw at the lookup and
				// are only logged.
				string line = cmd.Replace("\n", "");
				string[] chunks = line.Split(' ');

				if (chunks.Length >= 2) {
					string[] userInfos = chunks[1].Split(':');
                    
					// Lookup order: built-in handler, then custom handler list, then
					// ProcessDefault for state updates.
					UserCommandHandler handler = _userCommandHandlers[chunks[3]] as UserCommandHandler;

					if (handler != null) {
						handler(userInfos, chunks);
					} else {
						ArrayList handlerList = _customUserCommandHandlers[chunks[3]] as ArrayList;

						if (handlerList != null) {
							// The payload is taken after the first "| " and then past the next
							// word, the command name, keeping only its first word. Example: "... |
							// mytype hello world" gives "hello".
							cmd = cmd.Substring(cmd.IndexOf("|") + 2);
							cmd = cmd.Substring(cmd.IndexOf(" ") + 1).Trim('\n');
							string[] arguments = cmd.Split(' ');
							if (arguments.Length > 1) {
								cmd = arguments[0];
							}

							// The sender passed to custom handlers is the login part of
							// userInfos[3]; the handlers then run synchronously in registration
							// order.
							CustomUserMessageEventArgs eventArgs = new CustomUserMessageEventArgs(userInfos[3].Split('@')[0], cmd);

							_log.Info(string.Format(_invariant, "UserCommand from {0}: {1} {2}", eventArgs.User, chunks[3], eventArgs.Message));

							foreach (EventHandler userCommandHandler in handlerList) {
								userCommandHandler(this, eventArgs);
							}
						} else {
							ProcessDefault(userInfos, chunks);
						}
					}
				}
			} catch (Exception e) {
				// Exceptions from any handler are logged at debug level and not passed back to the
				// connector.
				_log.Debug("Exception Caught : " + e.Message + ", " + e.StackTrace);
			}
		}
  
		/// <summary>
		///   Ask server a list of the last time activity from our users.
		///   Calls ParseUserList
		/// </summary>
		/// <remarks>
		///      Refreshes the list of the netSoul online users.
		///  ListUsers also calls the ParseUserlist to parse the server response.
		/// </remarks>
		private void ListUsers() {
			lock (UserList.SyncRoot) {
				try {
					if(_connector != null) {
						string filter = UserList.ToString();

						string command = "list_users {" + filter + "}";

						CommandResponse response = _connector.ExecuteCommand(command);

						ParseUserList(response.ResponseBody, null);
					} else {
						_log.Debug("Not connected.");
					}
				} catch (Exception e) {
					_log.Debug("Exception Caught : " + e.Message + " " + e.StackTrace + "\r\n");
					OnConnectorConnectionLost(null, null);
				}
			}
		}
  
		// This regex matches one entry in the result of list_users
		private Regex _userInfoMatch = null;

		/// <summary>
		///   Parses the list of user data
		/// </summary>
		/// <remarks>
		///       ListUsers calls this to parse the server response.
		///   This message syncs the local list of users with the one provided by the server.
		/// </remarks>
		private void ParseUserList(string usersString, ArrayList store) {
			// store is not null when parsing user list from server.
			lock (UserList.SyncRoot) {
				try {
					if (_log.IsDebugEnabled) {
						_log.Debug("Listing Users");
					}

					string[] userInfoList = usersString.Split('\n');
					if (_log.IsDebugEnabled) {
						_log.Debug(string.Format(_invariant, "UserList Contains : {0} elements", userInfoList.Length));
					}

					foreach(string userInfo in userInfoList) {
						Match userInfoMatch = null;

						if (userInfo.Length > 0) {
							if (!(userInfoMatch = _userInfoMatch.Match(userInfo)).Success) {
								if (_log.IsErrorEnabled) {
									_log.Error("Invalid server user reponse, (" + userInfo + ")");
								}
								continue;
							}

							User user = new User(userInfoMatch.Groups["login"].Value, true);

							user.UserId = int.Parse(userInfoMatch.Groups["fd"].Value, _invariant);
							user.Address = IPAddress.Parse(userInfoMatch.Groups["ip"].Value);
							// Host takes the decoded user location; Client is set here too but
							// replaced two lines below by the decoded user data.
							user.Host = user.Client = Utils.DecodeNSString(userInfoMatch.Groups["userLocation"].Value);
							user.UnixGroup = userInfoMatch.Groups["group"].Value;
							user.Location = userInfoMatch.Groups["location"].Value;
							user.Client = Utils.DecodeNSString(userInfoMatch.Groups["userData"].Value);
							user.State = userInfoMatch.Groups["stateString"].Value;

							DateTime time = new DateTime(1970, 1, 1);
							// Each time field is seconds since 1970, added to that epoch and then
							// shifted to local time. Example: "60" becomes the epoch plus 60 s, in
							// local time.
							user.LastGlobalUpdate = (time.AddSeconds(Int32.Parse(userInfoMatch.Groups["lastUpdate"].Value, _invariant))).ToLocalTime();
							user.ConnectTime = (time.AddSeconds(Int32.Parse(userInfoMatch.Groups["userTime"].Value, _invariant))).ToLocalTime();
							user.Time = (time.AddSeconds(Int32.Parse(userInfoMatch.Groups["stateTime"].Value, _invariant))).ToLocalTime();

							// A stored user is kept even when it belongs to no contact, so
							// GetUserList can return logins outside UserList.
							if (store != null) {
								store.Add(user);
							}

							UserContainer c = UserList.GetContainerFromLogin(user.Login);

							if (c != null) {
								// Removing by session id before adding keeps one entry per session
								// when the same list is parsed again.
								c.RemoveId(user.UserId);
								c.Add(user);
							}
						}
					}

					// We are refreshing the list requested by the user.
					if (store == null) {
						OnRefreshList();
					}

					if (_log.IsDebugEnabled) {
						_log.Debug("List Users End");
					}
				} catch (Exception e) {
					if (_log.IsDebugEnabled) {
						_log.Debug("Exception Caught : " + e.Message + ", " + e.StackTrace);
					}
				}
			}
		}

		/// <summary>
		/// This is the one we shall remember
		/// </summary>
		private void SaveConfigToRegistry() {
			// Settings go under the current user's Software\dotnetSoul key, created on first save;
			// failing to create it throws.
			RegistryKey Key = Registry.CurrentUser.OpenSubKey(@"Software\dotnetSoul", true);

			if (Key == null) {
				Key = Registry.CurrentUser.CreateSubKey(@"Software\dotnetSoul");
				if (Key == null) {
					throw new Exception("Could not write to registry");
				}
			}

			PassEncrypter encrypter = new PassEncrypter();

			// The login password is encrypted with PassEncrypter and stored only when SavePassword
			// is set; otherwise an empty string replaces any earlier value.
			string EncryptedPass = encrypter.EncryptMessage(this.Configuration.Password, "0.0.0.0");

			Key.SetValue("Login", this.Configuration.Login);
			if (this.Configuration.SavePassword) {
				Key.SetValue("drowssap:-)", EncryptedPass);
			} else {
				Key.SetValue("drowssap:-)", "");
			}

			Key.SetValue("Server", this.Configuration.Server);
			Key.SetValue("Port", this.Configuration.Port);
			Key.SetValue("Location", this.Configuration.Location);
			Key.SetValue("UserData", this.Configuration.UserData);
			Key.SetValue("ConnectMethod", (int)this.Configuration.ConnectMethod);
			Key.SetValue("ProxyHost", this.Configuration.ProxyAddress);
			Key.SetValue("ProxyPort", this.Configuration.ProxyPort);
			Key.SetValue("ProxyUsername", this.Configuration.ProxyUsername);
			// The proxy password is stored encrypted regardless of SavePassword.
			EncryptedPass = encrypter.EncryptMessage(this.Configuration.ProxyPassword, "0.0.0.0");
			Key.SetValue("ProxyPassword", EncryptedPass);
			Key.Close();

			// Writes every stored login's contacts and groups, not just the current login's, while
			// holding the table's lock.
			lock (_loginConfigs.SyncRoot) {
				string userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				userPath += "\\dotnetSoul\\";
				try {
					Directory.CreateDirectory(userPath);
					// File.OpenWrite does not truncate an existing file, so the old file is
					// deleted first or a shorter write would leave stale bytes at the end; errors
					// here are ignored.
					File.Delete(userPath + "\\userConfig.xml");
				} catch {

				}
				using (FileStream fs = File.OpenWrite(userPath + "\\userConfig.xml")) {
					// Write Stuff down
					XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8);
					writer.Formatting = Formatting.Indented;
					writer.WriteStartDocument();
					writer.WriteStartElement("netsoul");
					// Version 2 marks lastUpdate values written with the invariant culture, which
					// tells LoadUsersFromXml how to parse them.
					writer.WriteAttributeString("", "version", "", "2");
					writer.WriteStartElement("logins");
					foreach (DictionaryEntry pair in _loginConfigs) {
						LoginConfiguration config = pair.Value as LoginConfiguration;
						writer.WriteStartElement("login");
						writer.WriteAttributeString("", "name", "", pair.Key as string);
						writer.WriteAttributeString("", "lastUpdate", "", config.LastUpdate.ToString(_invariant));
						writer.WriteStartElement("userList");
						foreach (UserContainer c in config.Users) {
							// Contacts with an empty login are left out of the file.
							if (c.Login.Length != 0) {
								writer.WriteStartElement("user");
								writer.WriteAttributeString("", "login", "", c.Login);
								writer.WriteAttributeString("", "alias", "", c.Alias);
								writer.WriteAttributeString("", "group", "", c.Group);
								writer.WriteEndElement();
							}
						}
						writer.WriteEndElement();
						writer.WriteStartElement("groupList");
						foreach (Group g in config.Groups) {
							writer.WriteStartElement("group");
							writer.WriteAttributeString("", "name", "", g.Name);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					writer.WriteEndDocument();
					writer.Flush();
				}
			}
		}

		/// <summary>
		/// Returns false and changes nothing when the key does not exist. The stored password is
		/// decrypted with the same PassEncrypter call pattern used to save it.
		/// </summary>
		private bool LoadConfigFromRegistry() {
			RegistryKey Key = Registry.CurrentUser.OpenSubKey(@"Software\dotnetSoul", true);

			if (Key != null) {
				this.Configuration.Login = (string) Key.GetValue("Login");
				this.Configuration.Password = (string) Key.GetValue("drowssap:-)");
				
				PassEncrypter encrypter = new PassEncrypter();
				this.Configuration.Password = encrypter.DecryptMessage(this.Configuration.Password, "0.0.0.0");

				this.Configuration.Server = (string) Key.GetValue("Server");
				this.Configuration.Port = (int) Key.GetValue("Port");
				this.Configuration.Location = (string) Key.GetValue("Location");
				// Missing values fall back to connect method 0, an empty proxy host, proxy port
				// 1080 and empty proxy credentials; UserData falls back to an empty string below.
				this.Configuration.ConnectMethod = (ConnectMethod) Key.GetValue("ConnectMethod", 0);
				this.Configuration.ProxyAddress = (string) Key.GetValue("ProxyHost", "");
				this.Configuration.ProxyPort = (int) Key.GetValue("ProxyPort", 1080);
				this.Configuration.ProxyUsername = (string) Key.GetValue("ProxyUsername", "");
				this.Configuration.ProxyPassword = (string) Key.GetValue("ProxyPassword", "");
				this.Configuration.ProxyPassword = encrypter.DecryptMessage(this.Configuration.ProxyPassword, "0.0.0.0");

				this.Configuration.UserData = (string) Key.GetValue("UserData");

				if (this.Configuration.UserData == null) {
					this.Configuration.UserData = string.Empty;
				}

				// Contacts come from the XML loader when it succeeds; any failure there falls back
				// to the colon/comma registry format.
				if(!LoadUsersFromXml(Key)) {
					LoadUsersFromSemiColon(Key);
				}
				Key.Close();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true on success and false on any exception; configurations already added to
		/// _loginConfigs before a failure stay there.
		/// </summary>
		private bool LoadUsersFromXml(RegistryKey Key) {
			try {
				string userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				userPath += "\\dotnetSoul\\";

				if (File.Exists(userPath + "userConfig.xml")) {
					XmlDocument document = new XmlDocument();
					// A null resolver stops the XML loader from fetching external resources such
					// as DTDs.
					document.XmlResolver = null;

					document.Load(userPath + "userConfig.xml");

					int version = 1;

					// A file without a version attribute is version 1, whose lastUpdate values are
					// parsed with the current culture; newer files use the invariant culture they
					// were written with.
					if (document["netsoul"].Attributes["version"] != null) {
						version = int.Parse(document["netsoul"].Attributes["version"].Value, _invariant);
					}

					XmlNodeList logins = document.SelectNodes("/netsoul/logins/login");
					foreach (XmlNode login in logins) {
						string loginName = login.Attributes["name"].Value;
						LoginConfiguration config = new LoginConfiguration();
						string val = login.Attributes["lastUpdate"].Value;
						if (version > 1) {
							config.LastUpdate = DateTime.Parse(val, _invariant);
						} else {
							config.LastUpdate = DateTime.Parse(val, CultureInfo.CurrentCulture);
						}

						XmlNodeList users = login.SelectNodes("userList/user");
						foreach (XmlNode n in users) {
							UserContainer e = new UserContainer();

							e.Login = n.Attributes["login"].Value.Trim();
							e.Alias = n.Attributes["alias"].Value.Trim();
							e.Group = n.Attributes["group"].Value.Trim();
							config.Users.Add(e);
						}

						XmlNodeList groups = login.SelectNodes("groupList/group");
						foreach (XmlNode g in groups) {
							config.Groups.Add(new Group(g.Attributes["name"].Value));
						}

						_loginConfigs[loginName] = config;
					}
				} else {
					// With no XML file, the registry values Users and Groups are read as XML
					// documents into a single configuration for the current login.
					XmlDocument users = new XmlDocument();
					users.XmlResolver = null;
					LoginConfiguration insideFirstConfig = new LoginConfiguration();

					// The first character of the stored value is dropped before parsing; a missing
					// value makes Substring throw and the method return false.
					string usersVal = (Key.GetValue("Users") as string).Substring(1);
					users.LoadXml(usersVal);

					XmlNodeList nodes = users.SelectNodes("/users/user");
					foreach (XmlNode n in nodes) {
						UserContainer e = new UserContainer();

						e.Login = n.Attributes["login"].Value.Trim();
						e.Alias = n.Attributes["alias"].Value.Trim();
						e.Group = n.Attributes["group"].Value.Trim();
						insideFirstConfig.Users.Add(e);
					}

					users = new XmlDocument();
					users.XmlResolver = null;
					usersVal = (Key.GetValue("Groups") as string).Substring(1);
					users.LoadXml(usersVal);

					nodes = users.SelectNodes("/groups/group");
					foreach (XmlNode g in nodes) {
						insideFirstConfig.Groups.Add(new Group(g.Attributes["name"].Value));
					}

					// The year-1 default is the same sentinel value AsyncUploadUserListToServer
					// tests before moving LastUpdate.
					string defDate = new DateTime(1, 1, 1).ToString(_invariant);
					string val = (string)Key.GetValue("UserListTimeStamp", defDate);
					insideFirstConfig.LastUpdate = DateTime.Parse(val, CultureInfo.CurrentCulture);

					_loginConfigs[this.Configuration.Login] = insideFirstConfig;
				}
				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Entries are separated by ':' and fields by ','; only entries with exactly three fields
		/// (login, alias, group) become contacts.
		/// </summary>
		private void LoadUsersFromSemiColon(RegistryKey Key) {
			LoginConfiguration config = new LoginConfiguration();
			string usersVal = (string)Key.GetValue("Users");
			string[] users = usersVal.Split(':');

			foreach (string u in users) {
				string[] fields = u.Split(',');

				if (fields.Length == 3) {
					UserContainer c = new UserContainer();

					c.Login = fields[0].Trim();
					c.Alias = fields[1].Trim();
					c.Group = fields[2].Trim();

					config.Users.Add(c);

					if (_log.IsDebugEnabled) {
						_log.Debug("Found : " + c.Login);
					}
				}
			}

			string groupsVal = (string) Key.GetValue("Groups");
			string[] groups = groupsVal.Split(':');
			foreach (string g in groups) {
				if (g.Length > 0) {
					config.Groups.Add(new Group(g));
				}
			}

			// Workaround for old generation config
			foreach (UserContainer c in config.Users) {
				// The group field is a 1-based index into the ':'-split Groups value and 0 means
				// no group. Example: Users "a,A,2:b,B,0" with Groups "x:y" gives a the group "y"
				// and b none.
				int number = int.Parse(c.Group, _invariant);
				c.Group = (number != 0) ? groups[number - 1] : "" ;
			}

			string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

			// The raw Users and Groups strings are also written to UserBackup.reg in application
			// data as a registry import file.
			using (StreamWriter fs = new StreamWriter(appDataPath + "\\UserBackup.reg", false, Encoding.Unicode)) {
				fs.WriteLine("Windows Registry Editor Version 5.00");
				fs.WriteLine("");
				fs.WriteLine("[HKEY_CURRENT_USER\\Software\\dotnetSoul]");
				fs.WriteLine("\"Users\"=\"" + usersVal + "\"");
				fs.WriteLine("\"Groups\"=\"" + groupsVal + "\"");
			}

			_loginConfigs[this.Configuration.Login] = config;
		}

		/// <summary>
		/// Fetches the server's stored list first, with the default proxy and then with no proxy,
		/// and uploads only if one fetch worked. The fetched object is refilled with the local
		/// contacts and groups, sent back with SetUserList and then announced to other sessions.
		/// </summary>
		private void AsyncUploadUserListToServer(object state) {
			try {
				_log.Info("Uploading contact list to the server");

				UserConfig userConfig = new UserConfig();
				userConfig.AllowAutoRedirect = true;
				// Download User List from server.
				UserList list = null;
				try {
					list = userConfig.GetUserList(Configuration.Login);
				} catch (Exception e) {
					_log.Info(string.Format(_invariant, "Could not get list from the server (1)... ({0})", e.Message));
				}
				if (list == null) {
					_log.Info("Trying without proxy...");
					try {
						userConfig.Proxy = GlobalProxySelection.GetEmptyWebProxy();
						list = userConfig.GetUserList(Configuration.Login);
					} catch (Exception e) {
						// When both fetches fail, LastUpdate is moved to the current UTC time
						// unless it still holds the year-1 value.
						if (_userListTimeStamp.LastUpdate != new DateTime(1, 1, 1)) {
							_userListTimeStamp.LastUpdate = DateTime.Now.ToUniversalTime();
						}
						_log.Info(string.Format(_invariant, "Could not get list from the server (2)... ({0})", e.Message));
					}
				}
				if (list != null) {
					// The list lock keeps contacts from changing while they are copied into the
					// outgoing arrays.
					lock (this.UserList.SyncRoot) {
						// Generate new Sending list.
						ArrayList users = new ArrayList();
						foreach (UserContainer user in this.UserList) {
							UserInfo info = new UserInfo();
							info.Alias = user.Alias;
							info.Login = user.Login;
							info.Group = user.Group;
							users.Add(info);
						}

						ArrayList groups = new ArrayList();
						foreach (Group group in this.Groups) {
							GroupInfo info = new GroupInfo();
							info.Name = group.Name;
							groups.Add(info);
						}

						list.Users = users.ToArray(typeof(UserInfo)) as UserInfo[];
						list.Groups = groups.ToArray(typeof(GroupInfo)) as GroupInfo[];
					}

					_log.Info("Calling soap.");

					userConfig.SetUserList(Configuration.Login, list);

					_log.Info("Notifying clients.");

					this.SendUserListUpdated();
				}
			} catch (Exception e) {
				_log.Info(string.Format(_invariant, "UpdateContactList: {0}", e));
			}
		}

		private void AsyncDownloadLocationsList() {
			System.Net.WebClient client = new System.Net.WebClient();

			// Overwrites locations.xml in _userPath; this runs through BeginInvoke, so its result
			// and any exception are not collected.
			client.DownloadFile(@"http://locations.example/netsoul/locations.xml", _userPath + @"\locations.xml");
		}

		private string GetAutomaticLocation(IPAddress localAddress) {
			bool neededToUpdateLocations = false;

			try {
				XmlSerializer s = new XmlSerializer(typeof(Location[]));

				using (Stream st = File.OpenRead(_userPath + @"\locations.xml")) {
					Location[] locations = (Location[])s.Deserialize(st);

					foreach (Location l in locations) {
						IPAddress lAddress = IPAddress.Parse(l.Address);
						// Computed in 64 bits so NetMask 32 works: (1 << 32) - 1 is 0xFFFFFFFF,
						// which becomes -1 as an int and keeps every bit.
						int netMask = (int)((1L << l.NetMask) - 1);

						int lAddressInt = BitConverter.ToInt32(lAddress.GetAddressBytes(), 0);
						int localAddressInt =  BitConverter.ToInt32(localAddress.GetAddressBytes(), 0);

						if ((lAddressInt & netMask) == (localAddressInt & netMask)) {
							return l.Description;
						}
					}
				}

				// When nothing matched, the file is refreshed if it is more than six days old; a
				// missing or unreadable file also triggers a refresh through the catch.
				neededToUpdateLocations = (DateTime.Now - File.GetLastWriteTime(_userPath + @"\locations.xml")).TotalDays > 6;
			} catch {
				neededToUpdateLocations = true;
			}

			if (neededToUpdateLocations) {
				NoParamHandler handler = new NoParamHandler(AsyncDownloadLocationsList);
				handler.BeginInvoke(null, null);
			} 

			// Returned whenever no entry matched, including when a download was just started; the
			// new file is used on a later login.
			return "Not at school";
		}
	}
}
