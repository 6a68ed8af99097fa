using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NetSoul.Forms;
using NetSoul.Forms.Controls;
using onlyconnect;
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI;
using TD.SandBar;
using Xunit;
using static NetSoul.Tests.Helpers;

namespace NetSoul.Tests
{
	/// <summary>
	/// The chat jobs between two users' programs on the NetSoul server stand-in, each program
	/// built as MainForm builds it.
	/// </summary>
	public class ChatTests
	{
		[Fact]
		public void MessageShowsInBothProgramsWithItsSmileyAndLinkAndThePeerSeesTyping()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (Program bob = new Program(server, "bob_b", "bob-pass"))
			using (Program alice = new Program(server, "alice_a", "alice-pass"))
			{
				AddContacts(alice.Client, "bob_b");
				ChatWindow toBob = alice.Chats.OpenChatWindow("bob_b", true);
				string link = "http://www.example.org/" + Guid.NewGuid();

				Send(toBob, "Hi :-) see " + link);

				Pump(() => Find(bob.Chats, "alice_a") != null && Html(Find(bob.Chats, "alice_a")).Contains(link));
				foreach (ChatWindow window in new ChatWindow[] { toBob, Find(bob.Chats, "alice_a") })
				{
					Assert.Contains("Hi <span class=\"smileyImage\" title=\":-)\"", Html(window));
					Assert.Contains("see <a href=\"" + link + "\">" + link + "</a>", Html(window));
				}

				TextBox bobsText = (TextBox) Field(Find(bob.Chats, "alice_a"), "textBox1");
				bobsText.Text = "Hello";
				Pump(() => Status(toBob) == "bob_b is typing a message ...");
				bobsText.Text = "";
				Pump(() => Status(toBob) == "bob_b");
			}
		}

		[Fact]
		public void LoggedConversationShowsWhenTheWindowOpensAgain()
		{
			string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dotnetSoul", "Logs", "bob_b.txt");
			bool existed = File.Exists(log);
			try
			{
				using (StandIn server = new StandIn("NetSoulServer.exe"))
				using (Program bob = new Program(server, "bob_b", "bob-pass"))
				using (Program alice = new Program(server, "alice_a", "alice-pass"))
				{
					alice.Configuration.EnableLogging = true;
					string mine = Guid.NewGuid().ToString(), theirs = Guid.NewGuid().ToString();
					ChatWindow toBob = alice.Chats.OpenChatWindow("bob_b", true);
					Send(toBob, mine);
					Pump(() => Find(bob.Chats, "alice_a") != null);
					Send(Find(bob.Chats, "alice_a"), theirs);
					Pump(() => Html(toBob).Contains(theirs));

					toBob.Close();
					string history = Html(alice.Chats.OpenChatWindow("bob_b", true));

					Assert.Contains(mine, history);
					Assert.Contains(theirs, history);
					Assert.Contains("alice_a : " + mine, File.ReadAllText(log));
				}
			}
			finally
			{
				if (!existed)
				{
					File.Delete(log);
				}
			}
		}

		[Fact]
		public void InformationButtonShowsTheContactsPictureOrSaysThereIsNone()
		{
			string pictures = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dotnetSoul", "Pictures");
			IWebProxy systemProxy = WebRequest.DefaultWebProxy;
			using (StandIn web = new StandIn("WebServices.exe"))
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (Program bob = new Program(server, "bob_b", "bob-pass"))
			{
				// The program reaches the web services through http_proxy.
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + web.Port);
				try
				{
					// Pictures fetched before are taken from the folder instead.
					File.Delete(Path.Combine(pictures, "alice_a.jpg"));
					File.Delete(Path.Combine(pictures, "dave_d.jpg"));
					ChatWindow toAlice = bob.Chats.OpenChatWindow("alice_a", true);
					Pump(() => ((PictureBox) Field(toAlice, "pictureBox1")).Image != null);
					using (ShowPictureForm alice = Information(toAlice))
					{
						Pump(() => ((PictureBox) Field(alice, "pictureBox1")).Image != null);
						Assert.Equal("", ((Label) Field(alice, "labelPicture")).Text);
					}
					using (ShowPictureForm dave = Information(bob.Chats.OpenChatWindow("dave_d", true)))
					{
						Pump(() => ((Label) Field(dave, "labelPicture")).Text == "No picture is available for dave_d.");
					}
				}
				finally
				{
					WebRequest.DefaultWebProxy = systemProxy;
				}
			}
		}

		[Fact]
		public void RoomMembersSeeTheListEachOthersMessagesAndWhoLeft()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (Program bob = new Program(server, "bob_b", "bob-pass"))
			using (Program alice = new Program(server, "alice_a", "alice-pass"))
			{
				AddContacts(alice.Client, "bob_b", "carol_c");
				// What MainForm does on Chat > New chat room, and when Bob accepts the invitation.
				using (ChatWindow aliceRoom = RoomWindow(alice, alice.Rooms.CreateRoom()))
				{
					ChatWindow bobRoom = null;
					bob.Rooms.RoomInvitation += new SyncProxy(bob.Window, delegate(object sender, EventArgs e)
					{
						ChatRoom room = bob.Rooms.FindChatRoom(((RoomInvitationEventArgs) e).RoomId);
						bobRoom = RoomWindow(bob, room);
						room.Join();
					});
					// The Invite button; Alice picks what the invitation form lists.
					string listed = null;
					PickInvitees(aliceRoom, delegate(string contacts) { listed = contacts; });
					((ButtonItem) Field(aliceRoom, "buttonItemInviteUsers")).PerformClick();
					Assert.Equal("bob_b", listed);

					Pump(() => bobRoom != null && MemberList(bobRoom) == "bob_b alice_a" && MemberList(aliceRoom) == "alice_a bob_b");
					string hello = Guid.NewGuid().ToString(), hi = Guid.NewGuid().ToString();
					Send(aliceRoom, "/me " + hello);
					Send(bobRoom, hi);
					Pump(() => Html(bobRoom).Contains("<span id=\"meText\">* alice_a " + hello));
					Pump(() => Html(aliceRoom).Contains("<span id=\"PeerText\">" + hi));

					bobRoom.Close();
					Pump(() => Html(aliceRoom).Contains("bob_b has left the room."));
					Assert.Equal("alice_a", MemberList(aliceRoom));
				}
			}
		}

		[Fact]
		public void MessageFromAnIgnoredLoginOpensNoWindowAndIsLogged()
		{
			string log = Path.Combine(Application.StartupPath, "Logs", "Ignored List _log.txt");
			string folder = Environment.CurrentDirectory;
			// EntryPoint runs the program from its own folder, where its Logs folder ships.
			Environment.CurrentDirectory = Application.StartupPath;
			try
			{
				using (StandIn server = new StandIn("NetSoulServer.exe"))
				using (Program bob = new Program(server, "bob_b", "bob-pass"))
				using (Program alice = new Program(server, "alice_a", "alice-pass"))
				{
					// What Options' ignore list adds.
					bob.Chats.IgnoreList.Add(new User("alice_a", false));
					string text = Guid.NewGuid().ToString();

					Send(alice.Chats.OpenChatWindow("bob_b", true), text);

					Pump(() => File.Exists(log) && File.ReadAllText(log).Contains("\r\n" + text + "\r\n"));
					Assert.Null(Find(bob.Chats, "alice_a"));
				}
			}
			finally
			{
				Environment.CurrentDirectory = folder;
			}
		}

		[Fact]
		public void StyleChosenInOptionsAppliesToOpenChats()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (Program alice = new Program(server, "alice_a", "alice-pass"))
			{
				ChatWindow toBob = alice.Chats.OpenChatWindow("bob_b", true);
				ChatWindow toCarol = alice.Chats.OpenChatWindow("carol_c", true);

				// What Options does with the chosen style sheet on OK.
				alice.Configuration.ChatWindowCSS = "blue.css";
				alice.Chats.BroadcastStyleUpdate();

				foreach (ChatWindow window in new ChatWindow[] { toBob, toCarol })
				{
					Assert.Equal(Path.Combine(Application.StartupPath, "Styles", "blue.css"), ((HtmlZoneControl) Field(window, "htmlView")).CSSFile.Replace('\\', '/'));
				}
			}
		}

		/// <summary>
		/// One user's program: the client logged in, its main window, its options and the chat
		/// managers built on them as MainForm builds them.
		/// </summary>
		private sealed class Program : IDisposable
		{
			public readonly NetSoulClient Client;
			public readonly Form Window = new Form();
			public readonly GuiConfiguration Configuration = new GuiConfiguration();
			public readonly ChatWindowManager Chats;
			public readonly ChatRoomManager Rooms;

			public Program(StandIn server, string login, string password)
			{
				Client = LogIn(server, login, password);
				Window.Show();
				Chats = new ChatWindowManager(Window, Client, Configuration);
				Rooms = new ChatRoomManager(Client);
			}

			public void Dispose()
			{
				Chats.Dispose();
				Window.Dispose();
				Client.Dispose();
			}
		}

		private static ChatWindow RoomWindow(Program program, ChatRoom room)
		{
			ChatWindow window = (ChatWindow) Activator.CreateInstance(typeof(ChatWindow), Members, null, new object[] { program.Client, program.Configuration, null, false, room }, null);
			window.Show();
			return window;
		}

		/// <summary>
		/// Once the invitation form shows, tells what it lists and invites them all.
		/// </summary>
		private static void PickInvitees(Control owner, Action<string> listed)
		{
			owner.BeginInvoke(new MethodInvoker(delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					InviteUsersForm invite = form as InviteUsersForm;
					if (invite != null && invite.Visible)
					{
						CheckedListBox contacts = (CheckedListBox) Field(invite, "checkedListBoxUsers");
						string[] logins = new string[contacts.Items.Count];
						for (int i = 0; i < logins.Length; i++)
						{
							logins[i] = ((UserContainer) contacts.Items[i]).Login;
							contacts.SetItemChecked(i, true);
						}
						listed(string.Join(" ", logins));
						invite.DialogResult = DialogResult.OK;
						return;
					}
				}
				PickInvitees(owner, listed);
			}));
		}

		/// <summary>
		/// Clicks the window's Contact Information button; gives the form it opens.
		/// </summary>
		private static ShowPictureForm Information(ChatWindow window)
		{
			((ButtonItem) Field(window, "buttonItemContactInfos")).PerformClick();
			return (ShowPictureForm) Field(window, "_contactInfoform");
		}

		/// <summary>
		/// Types the text in the window's box and presses Enter.
		/// </summary>
		private static void Send(ChatWindow window, string text)
		{
			((TextBox) Field(window, "textBox1")).Text = text;
			typeof(Control).GetMethod("OnKeyPress", Members).Invoke(window, new object[] { new KeyPressEventArgs('\r') });
		}

		/// <summary>
		/// The window the manager has open for a contact, or null.
		/// </summary>
		private static ChatWindow Find(ChatWindowManager chats, string login)
		{
			foreach (object chat in (ArrayList) Field(chats, "_chatWindowList"))
			{
				if (((User) Field(chat, "UserInfo")).Login == login)
				{
					return (ChatWindow) Field(chat, "Window");
				}
			}
			return null;
		}

		private static string Html(ChatWindow window)
		{
			return ((HtmlEditor) Field(Field(window, "htmlView"), "htmlEditor1")).Document.body.innerHTML;
		}

		private static string Status(ChatWindow window)
		{
			return ((StatusBarPanel) Field(window, "statusBarMessage")).Text;
		}

		private static string MemberList(ChatWindow window)
		{
			ArrayList names = new ArrayList();
			foreach (ListViewItem item in ((ListView) Field(window, "membersList")).Items)
			{
				names.Add(item.Text);
			}
			return string.Join(" ", (string[]) names.ToArray(typeof(string)));
		}
	}
}
