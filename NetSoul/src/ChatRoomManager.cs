/*
 * Keeps the client's chat rooms and routes incoming room protocol messages to them.
 * ChatRoomManager registers one handler per "Netsoul_Room..." user message with the NetSoulClient.
 * Each handler turns the event into MessageArgs, looks the room up by its Guid and forwards the
 * call to the matching ChatRoom method, logging when no room matches. Rooms enter the list through
 * CreateRoom or an incoming invitation, and leave it when their Dispose raises Disposing. ChatRoom
 * holds a member list and an invited list, accepts incoming operations only from logins in either
 * list, and sends its own messages to every member except the local login.
 */
using System;
using System.IO;
using System.Xml;
using Selrotia.NetSoul.Core;
using System.Reflection;
using log4net;
using System.Collections;

namespace NetSoul {
	public class ChatRoomManager {
		private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
		
		private NetSoulClient			_nsClient;
		/// <summary>
		/// Rooms tracked by this manager: FindChatRoom searches them linearly and OnRoomDisposing
		/// removes entries.
		/// </summary>
		private ArrayList				_chatRooms = new ArrayList();

		/// <summary>
		/// The handlers are registered once, here, so only messages whose type matches one of these
		/// seven names reach this manager.
		/// </summary>
		public ChatRoomManager(NetSoulClient nsClient) {
			_nsClient = nsClient;
			_nsClient.RegisterUserMessageHandler("Netsoul_RoomInvitation", new EventHandler(OnNsRoomInvitation));
			_nsClient.RegisterUserMessageHandler("Netsoul_RoomJoin", new EventHandler(OnNsRoomJoin));
			_nsClient.RegisterUserMessageHandler("Netsoul_RoomLeave", new EventHandler(OnNsRoomLeave));
			_nsClient.RegisterUserMessageHandler("Netsoul_RoomAddUser", new EventHandler(OnNsRoomAddUser));
			_nsClient.RegisterUserMessageHandler("Netsoul_RoomGetUserList", new EventHandler(OnNsRoomGetUserList));
			_nsClient.RegisterUserMessageHandler("Netsoul_RoomUserList", new EventHandler(OnNsRoomUserList));
			_nsClient.RegisterUserMessageHandler("Netsoul_RoomMessage", new EventHandler(OnNsRoomMessage));
		}

		/// <summary>
		/// The new room gets a fresh Guid and has the local login as its initiator and only member.
		/// The Disposing subscription lets the manager drop the room once it is disposed.
		/// </summary>
		public ChatRoom	CreateRoom() {
			ChatRoom result = new ChatRoom(_nsClient, _nsClient.Configuration.Login);
			result.Disposing += new EventHandler(OnRoomDisposing);
			_chatRooms.Add(result);
			_log.Info(String.Format("ChatRoom created (Id: {0})", result.Id));
			return result;
		}

		public event EventHandler RoomInvitation;
		/// <summary>
		/// Raised only for an invitation to a room id that is not already in the list, and only
		/// after that room has been created, so a handler can fetch it with FindChatRoom(roomId)
		/// and call Join.
		/// </summary>
		protected virtual void OnRoomInvitation(string login, Guid roomId) {
			if (RoomInvitation != null) {
				RoomInvitation(this, new RoomInvitationEventArgs(login, roomId));
			}
		}

		/// <summary>
		/// Linear search that returns null when no room has this id; every handler below treats
		/// null as "log and ignore".
		/// </summary>
		public ChatRoom FindChatRoom(Guid roomId) {
			foreach (ChatRoom room in _chatRooms) {
				if (room.Id == roomId) {
					return room;
				}
			}
			return null;
		}

		private void OnNsRoomInvitation(object sender, EventArgs args) {
			MessageArgs msgArgs = UnpackArgs(args);
			ChatRoom	room = FindChatRoom(msgArgs.Id);
			if (room == null) {
				// The inviter becomes the room's initiator and first member, so later join,
				// user-list and message traffic from that login passes IsValidUser.
				room = new ChatRoom(_nsClient, msgArgs.Id, msgArgs.User);
				room.Disposing += new EventHandler(OnRoomDisposing);
				_chatRooms.Add(room);
				OnRoomInvitation(msgArgs.User, msgArgs.Id);
			}
			else {
				// A repeated invitation for a known room is ignored and does not raise
				// RoomInvitation again.
				_log.Info("Received invitation for an existing room.");
			}
		}

		private void OnNsRoomGetUserList(object sender, EventArgs args) {
			MessageArgs msgArgs = UnpackArgs(args);
			ChatRoom	room = FindChatRoom(msgArgs.Id);
			if (room != null) {
				// msgArgs.User is the requester, and SendUserList replies to that login only if it
				// is a member or invited.
				room.SendUserList(msgArgs.User);
			}
			else {
				_log.Info(String.Format("NsRoomGetUserList: Room {0} does not exist.", msgArgs.Id));
			}
		}
		
		private void OnNsRoomUserList(object sender, EventArgs args) {
			MessageArgs msgArgs = UnpackArgs(args);
			ChatRoom	room = FindChatRoom(msgArgs.Id);
			if (room != null) {
				room.SetUserList(msgArgs.User, msgArgs.Message);
			}
			else {
				_log.Info(String.Format("NsRoomUserList: Room {0} does not exist.", msgArgs.Id));
			}
		}

		private void OnNsRoomJoin(object sender, EventArgs args) {
			MessageArgs msgArgs = UnpackArgs(args);
			ChatRoom	room = FindChatRoom(msgArgs.Id);
			if (room != null) {
				room.JoinUser(msgArgs.User);
			}
			else {
				_log.Info(String.Format("NsRoomJoin: Room {0} does not exist.", msgArgs.Id));
			}
		}

		private void OnNsRoomLeave(object sender, EventArgs args) {
			MessageArgs msgArgs = UnpackArgs(args);
			ChatRoom	room = FindChatRoom(msgArgs.Id);
			if (room != null) {
				room.UserLeave(msgArgs.User);
			}
			else {
				_log.Info(String.Format("NsRoomLeave: Room {0} does not exist.", msgArgs.Id));
			}
		}

		private void OnNsRoomAddUser(object sender, EventArgs args) {
			MessageArgs msgArgs = UnpackArgs(args);
			ChatRoom	room = FindChatRoom(msgArgs.Id);
			if (room != null) {
				// For this message, msgArgs.Message carries the login being added, not chat text.
				room.AddUser(msgArgs.User, msgArgs.Message);
			}
			else {
				_log.Info(String.Format("NsRoomAddUser: Room {0} does not exist.", msgArgs.Id));
			}
		}

		private void OnNsRoomMessage(object sender, EventArgs args) {
			MessageArgs msgArgs = UnpackArgs(args);
			ChatRoom	room = FindChatRoom(msgArgs.Id);
			if (room != null) {
				room.IncomingMessage(msgArgs.User, msgArgs.Message);
			}
			else {
				_log.Info(String.Format("NsRoomMessage: Room {0} does not exist.", msgArgs.Id));
			}
		}

		/// <summary>
		/// Assumes every registered message arrives as CustomUserMessageEventArgs. The MessageArgs
		/// built from its user and message supplies the Id, User and Message the handlers read.
		/// </summary>
		private MessageArgs UnpackArgs(EventArgs args) {
			CustomUserMessageEventArgs um = args as CustomUserMessageEventArgs;
			return new MessageArgs(_nsClient, um.User, um.Message);
		}

		/// <summary>
		/// The room is only dropped from the list; no Netsoul_RoomLeave is sent from here.
		/// </summary>
		private void OnRoomDisposing(object sender, EventArgs args) {
			if (sender is ChatRoom) {
				_chatRooms.Remove(sender);
			}
		}
	}

	/// <summary>
	/// One conversation, identified by a Guid. Members, including the local login, are kept in
	/// _users, and logins invited but not yet joined in _invitedUsers; IsValidUser accepts either.
	/// </summary>
	public class ChatRoom : IDisposable {
		private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		public event EventHandler UserJoined;
		public event EventHandler UserLeft;
		public event EventHandler UserListChanged;
		public event EventHandler UserMessage;
		public event EventHandler Disposing;

		private Guid	_identifier;
		private NetSoulClient	_nsClient;
		private ArrayList	_users = new ArrayList();
		private ArrayList	_invitedUsers = new ArrayList();
		/// <summary>
		/// Login that Join sends to: the creator for a locally created room, the inviter for a room
		/// created from an invitation.
		/// </summary>
		private string		_initiator = String.Empty;

		/// <summary>
		/// Create a new chat room with an existing id
		/// </summary>
		public ChatRoom(NetSoulClient nsClient, Guid identifier, string firstUser) {
			_nsClient = nsClient;
			_identifier = identifier;
			_initiator = firstUser;
			_users.Add(firstUser);
		}

		public ChatRoom(NetSoulClient nsClient, string firstUser) {
			_nsClient = nsClient;
			_identifier = Guid.NewGuid();
			_initiator = firstUser;
			_users.Add(firstUser);
		}

		public Guid Id {
			get { return _identifier; }
		}

		public string[] UserList {
			// Returns a copy, so callers cannot change membership through it.
			get { return _users.ToArray(typeof(string)) as string[]; }
		}

		/// <summary>
		/// Each invitee is recorded before sending, so their later Netsoul_RoomJoin passes
		/// IsValidUser on this side; the payload is just the room id.
		/// </summary>
		public void SendInvitations(UserContainer[] logins) {
			foreach (UserContainer login in logins) {
				_invitedUsers.Add(login.Login);
				_nsClient.SendUserMessage(login.Login, "Netsoul_RoomInvitation", this.Id.ToString());
			}
		}

		/// <summary>
		/// Replaces the whole member list. Example: someone joining a room whose members are alice
		/// and bob receives &lt;users&gt;&lt;user login="alice"/&gt;&lt;user
		/// login="bob"/&gt;&lt;/users&gt; and ends up with [local login, alice, bob]. User elements
		/// without a login attribute are skipped.
		/// </summary>
		public void SetUserList(string sender, string message) {
			if (IsValidUser(sender)) {
				XmlDocument doc = new XmlDocument();
				// With the resolver set to null, LoadXml does not fetch external DTDs or entities
				// referenced by the received text. Malformed text makes LoadXml throw
				// XmlException, which is not caught here.
				doc.XmlResolver = null;
				doc.LoadXml(message);
				// The path is relative to the document, so it matches only user children of a root
				// users element.
				XmlNodeList nodes = doc.SelectNodes("users/user");
				_users.Clear();
				_users.Add(_nsClient.Configuration.Login);
				foreach (XmlNode node in nodes) {
					XmlAttribute attr = node.Attributes["login"];
					if (attr != null) {
						_users.Add(attr.Value);
					}
				}
				OnUserListChanged();
				_log.Info(String.Format("ChatRoom.SetUserList: Received list from {0}.", sender));
			}
			else {
				_log.Info(String.Format("ChatRoom.SetUserList: User {0} is not allowed to send a list.", sender));
			}
		}

		/// <summary>
		/// Sends and logs nothing when login is neither a member nor invited.
		/// </summary>
		public void SendUserList(string login) {
			if (IsValidUser(login)) {
				MemoryStream memStream = new MemoryStream();
				XmlTextWriter xmlStream = new XmlTextWriter(memStream, System.Text.Encoding.UTF8);
				xmlStream.Formatting = Formatting.None;
				// Passing true writes standalone="yes" in the XML declaration.
				xmlStream.WriteStartDocument(true);
				xmlStream.WriteStartElement("users");
				foreach (string user in _users) {
					xmlStream.WriteStartElement("user");
					xmlStream.WriteStartAttribute("login", "");
					xmlStream.WriteString(user);
					xmlStream.WriteEndAttribute();
					xmlStream.WriteEndElement();
				}
				xmlStream.WriteEndDocument();
				xmlStream.Flush();
				// GetBuffer can be longer than the written data, so decoding stops at Length.
				// Substring(1) drops the first character, which is the byte-order mark the UTF-8
				// encoding writes ahead of the declaration.
				string data = System.Text.Encoding.UTF8.GetString(memStream.GetBuffer(), 0, (int)memStream.Length).Substring(1);
				// The payload is "<room id> <xml>", the same "id text" shape used for the add-user
				// and message payloads.
				data = String.Format("{0} {1}", this.Id, data);
				_log.Info(String.Format("ChatRoom.SendUserList: Sending user list to {0}.", login));
				_nsClient.SendUserMessage(login, "Netsoul_RoomUserList", data);
			}
		}

		/// <summary>
		/// Only the initiator is told; it answers through JoinUser by announcing this login to the
		/// other members and sending the user list back.
		/// </summary>
		public void Join() {
			_log.Info(String.Format("ChatRoom.Join: Sending Join to User {0}.", _initiator));
			_nsClient.SendUserMessage(_initiator, "Netsoul_RoomJoin", this.Id.ToString());
		}

		/// <summary>
		/// Only notifies the other members; the local member list and the manager's list are
		/// unchanged until Dispose.
		/// </summary>
		public void Leave() {
			_log.Info("ChatRoom.Leave: Sending Leave to Users.");
			foreach (string login in _users) {
				if (login != _nsClient.Configuration.Login) {
					_nsClient.SendUserMessage(login, "Netsoul_RoomLeave", this.Id.ToString());
				}
			}
		}

		/// <summary>
		/// Runs on the side that receives Netsoul_RoomJoin, and the order of steps matters.
		/// Existing members are told first. Then the joiner gets the list before being added, so
		/// the list it receives leaves it out and its SetUserList puts it back as the local login.
		/// Moving the login from invited to members comes last.
		/// </summary>
		public void JoinUser(string login) {
			if (IsValidUser(login)) {
				_log.Info(String.Format("ChatRoom.JoinUser: User {0} has joined the room.", login));
				foreach (string user in _users) {
					if (user != _nsClient.Configuration.Login) {
						string data = String.Format("{0} {1}", this.Id, login);
						_nsClient.SendUserMessage(user, "Netsoul_RoomAddUser", data);
					}
				}
				this.SendUserList(login);
				_invitedUsers.Remove(login);
				_users.Add(login);
				OnUserJoined(login);
				OnUserListChanged();
			}
			else {
				_log.Info(String.Format("ChatRoom.JoinUser: User {0} is not allowed to join.", login));
			}
		}

		public void UserLeave(string login) {
			if (IsValidUser(login)) {
				_log.Info(String.Format("ChatRoom.UserLeave: User {0} has left the room.", login));
				// Remove drops the first matching entry and does nothing if the login is absent.
				_users.Remove(login);
				OnUserLeft(login);
				OnUserListChanged();
			}
			else {
				_log.Info(String.Format("ChatRoom.JoinUser: User {0} is not allowed to leave because it has not joined the room.", login));
			}
		}

		/// <summary>
		/// newLogin comes from the text of a Netsoul_RoomAddUser message; only the sender is
		/// checked, not newLogin.
		/// </summary>
		public void AddUser(string sender, string newLogin) {
			if (IsValidUser(sender)) {
				_log.Info(String.Format("ChatRoom.AddUser: User {0} has added {1} to the list.", sender, newLogin));
				_users.Add(newLogin);
				OnUserJoined(newLogin);
				OnUserListChanged();
			}
			else {
				_log.Info(String.Format("ChatRoom.AddUser: User {0} is not allowed to add a user.", sender));
			}
		}

		/// <summary>
		/// The message text follows the room id after one space; the local login is skipped so
		/// nothing is sent to oneself.
		/// </summary>
		public void SendMessage(string message) {
			_log.Info("ChatRoom.SendMessage: Sending message.");
			foreach (string login in _users) {
				if (login != _nsClient.Configuration.Login) {
					string data = String.Format("{0} {1}", this.Id, message);
					_nsClient.SendUserMessage(login, "Netsoul_RoomMessage", data);
				}
			}
		}

		public void IncomingMessage(string user, string message) {
			if (IsValidUser(user)) {
				OnUserMessage(user, message);
			}
			else {
				_log.Info(String.Format("ChatRoom.IncomingMessage: User {0} is not allowed to send a message.", user));
			}
		}

		/// <summary>
		/// Unlike IsValidUser, this counts only members, not invited logins.
		/// </summary>
		public bool HasUser(string user) {
			foreach (string login in _users) {
				if (login == user) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares with ==, so logins match only with the same case.
		/// </summary>
		private bool IsValidUser(string user) {
			foreach (string login in _users) {
				if (login == user) {
					return true;
				}
			}
			foreach (string login in _invitedUsers) {
				if (login == user) {
					return true;
				}
			}
			return false;
		}

		protected virtual void OnUserJoined(string login) {
			if (UserJoined != null) {
				UserJoined(this, new RoomUserOperation(login));
			}
		}

		protected virtual void OnUserLeft(string login) {
			if (UserLeft != null) {
				UserLeft(this, new RoomUserOperation(login));
			}
		}

		protected virtual void OnUserListChanged() {
			if (UserListChanged != null) {
				UserListChanged(this, new EventArgs());
			}
		}

		protected virtual void OnUserMessage(string login, string message) {
			if (UserMessage != null) {
				UserMessage(this, new RoomUserMessageArgs(login, message));
			}
		}

		#region IDisposable Member
		/// <summary>
		/// Only raises Disposing; no Netsoul_RoomLeave is sent and nothing else is released.
		/// </summary>
		public void Dispose() {
			if (Disposing != null) {
				Disposing(this, new EventArgs());
			}
		}
		#endregion
	}

	public partial class MessageArgs {
		private string	_user;
		private string	_message;
		private Guid	_roomId;

		public string User {
			get { return _user; }
		}

		public string Message {
			get { return _message; }
		}

		public Guid Id {
			get { return _roomId; }
		}
	}

	public class RoomInvitationEventArgs : EventArgs {
		private string	_login;
		private Guid	_roomId;

		/// <summary>
		/// Internal constructor; instances are created by ChatRoomManager.OnRoomInvitation.
		/// </summary>
		internal RoomInvitationEventArgs(string login, Guid roomId) {
			_login = login;
			_roomId = roomId;
		}

		public string Login {
			get { return _login; }
		}

		public Guid RoomId {
			get { return _roomId; }
		}
	}

	public class RoomUserOperation : EventArgs {
		private string	_user;

		public RoomUserOperation(string user) {
			_user = user;
		}

		public string User {
			get { return _user; }
		}
	}

	public class RoomUserMessageArgs : EventArgs {
		private string	_user;
		private string	_message;

		public RoomUserMessageArgs(string user, string message) {
			_user = user;
			_message = message;
		}

		public string User {
			get { return _user; }
		}

		public string Message {
			get { return _message; }
		}
	}
}
