using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Windows.Forms;
using NetSoul.Forms;
using NetSoul.Forms.Controls;
using onlyconnect;
using Selrotia.NetSoul.Core;
using TD.SandBar;
using Xunit;
using static NetSoul.Tests.Helpers;

namespace NetSoul.Tests
{
	/// <summary>
	/// The chat jobs between two users' programs, each its main window, on the NetSoul server
	/// stand-in.
	/// </summary>
	public class ChatTests
	{
		[Fact]
		public void MessageShowsInBothProgramsWithItsSmileyAndLinkAndThePeerSeesTyping()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm bob = Start(server, "bob_b", "bob-pass");
				MainForm alice = Start(server, "alice_a", "alice-pass");
				try
				{
					// Only Alice lists Bob as a contact. Bob's window for her does not exist until
					// her message reaches him, which the Pump below waits for.
					AddContacts(alice.NsClient, "bob_b");
					ChatWindow toBob = alice.ChatWindowManager.OpenChatWindow("bob_b", true);
					// A fresh GUID makes the link unique, so finding it in Bob's HTML proves this
					// message arrived and not some earlier one.
					string link = "http://www.example.org/" + Guid.NewGuid();

					Send(toBob, "Hi :-) see " + link);

					// Find is checked for null first because Bob's window only appears once the
					// message arrives.
					Pump(() => Find(bob, "alice_a") != null && Html(Find(bob, "alice_a")).Contains(link));
					// Both sides must render the same way: ':-)' as a span titled with its text,
					// and the address as an anchor whose text is the address itself.
					foreach (ChatWindow window in new ChatWindow[] { toBob, Find(bob, "alice_a") })
					{
						Assert.Contains("Hi <span class=\"smileyImage\" title=\":-)\"", Html(window));
						Assert.Contains("see <a href=\"" + link + "\">" + link + "</a>", Html(window));
					}

					// Setting the text of Bob's box is enough for Alice's status bar to show the
					// typing notice. Clearing it must bring the status back to the bare login.
					TextBox bobsText = (TextBox) Field(Find(bob, "alice_a"), "textBox1");
					bobsText.Text = "Hello";
					Pump(() => Status(toBob) == "bob_b is typing a message ...");
					bobsText.Text = "";
					Pump(() => Status(toBob) == "bob_b");
					// The window plays the sounds the main window has set.
					Assert.Same(alice.SoundHandler, toBob.m_SoundHandler);
				}
				finally
				{
					Exit(alice);
					Exit(bob);
				}
			}
		}

		[Fact]
		public void LoggedConversationShowsWhenTheWindowOpensAgain()
		{
			// The log is named after the contact and kept under the user's application data
			// folder. Whether it existed beforehand decides, in finally, whether the test deletes
			// it.
			string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dotnetSoul", "Logs", "bob_b.txt");
			bool existed = File.Exists(log);
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm bob = Start(server, "bob_b", "bob-pass");
				MainForm alice = Start(server, "alice_a", "alice-pass");
				try
				{
					// Logging is switched on before any message, so both Alice's own line and
					// Bob's reply are written.
					alice.Configuration.EnableLogging = true;
					// There is one GUID per direction, so the reopened history can be checked for
					// each side separately.
					string mine = Guid.NewGuid().ToString(), theirs = Guid.NewGuid().ToString();
					ChatWindow toBob = alice.ChatWindowManager.OpenChatWindow("bob_b", true);
					Send(toBob, mine);
					// Bob can only reply once his window for Alice exists.
					Pump(() => Find(bob, "alice_a") != null);
					Send(Find(bob, "alice_a"), theirs);
					Pump(() => Html(toBob).Contains(theirs));

					// The window is reopened after closing, and its HTML is read at once without
					// Pump; it must already hold both messages.
					toBob.Close();
					string history = Html(alice.ChatWindowManager.OpenChatWindow("bob_b", true));

					Assert.Contains(mine, history);
					Assert.Contains(theirs, history);
					// Only Alice's own line is checked in the file, in the form 'alice_a : '
					// followed by the text.
					Assert.Contains("alice_a : " + mine, File.ReadAllText(log));
				}
				finally
				{
					Exit(alice);
					Exit(bob);
					if (!existed)
					{
						File.Delete(log);
					}
				}
			}
		}

		[Fact]
		public void InformationButtonShowsTheContactsPictureOrSaysThereIsNone()
		{
			// The picture cache folder is read again later, to compare the saved photo and to
			// check that nothing was kept for dave_d.
			string pictures = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dotnetSoul", "Pictures");
			// The process-wide proxy is saved so the finally block can restore it for other tests.
			IWebProxy systemProxy = WebRequest.DefaultWebProxy;
			using (StandIn web = new StandIn("WebServices.exe"))
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm bob = Start(server, "bob_b", "bob-pass");
				// The program reaches the web services through http_proxy.
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + web.Port);
				try
				{
					// Pictures fetched before are taken from the folder instead.
					File.Delete(Path.Combine(pictures, "alice_a.jpg"));
					File.Delete(Path.Combine(pictures, "dave_d.jpg"));
					// Opening the window loads the contact's picture into its own pictureBox1. The
					// test waits for that before opening the information form.
					ChatWindow toAlice = bob.ChatWindowManager.OpenChatWindow("alice_a", true);
					Pump(() => ((PictureBox) Field(toAlice, "pictureBox1")).Image != null);
					// For alice_a the form must show a picture and leave labelPicture empty; using
					// disposes the form afterwards.
					using (ShowPictureForm alice = Information(toAlice))
					{
						Pump(() => ((PictureBox) Field(alice, "pictureBox1")).Image != null);
						Assert.Equal("", ((Label) Field(alice, "labelPicture")).Text);
					}
					// The cached file must equal, byte for byte, the alice_a.jpg shipped under
					// data/photos beside the tests.
					Assert.Equal(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "photos", "alice_a.jpg")), File.ReadAllBytes(Path.Combine(pictures, "alice_a.jpg")));
					// The service's "no picture" image is not kept.
					using (ShowPictureForm dave = Information(bob.ChatWindowManager.OpenChatWindow("dave_d", true)))
					{
						// For dave_d only the label is waited on, since its text tells which
						// outcome the form reached.
						Pump(() => ((Label) Field(dave, "labelPicture")).Text == "No picture is available for dave_d.");
					}
					Assert.False(File.Exists(Path.Combine(pictures, "dave_d.jpg")));
				}
				finally
				{
					WebRequest.DefaultWebProxy = systemProxy;
					Exit(bob);
				}
			}
		}

		[Fact]
		public void RoomMembersSeeTheListEachOthersMessagesAndWhoLeft()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm bob = Start(server, "bob_b", "bob-pass");
				MainForm alice = Start(server, "alice_a", "alice-pass");
				try
				{
					// Alice lists bob_b and carol_c, but the invitation form is asserted to list
					// only bob_b, the one logged in.
					AddContacts(alice.NsClient, "bob_b", "carol_c");
					// This opens a room window for Alice. Room finds it among the open forms by
					// its _chatRoom field and her client.
					Click(alice, "menuItemNewRoom");
					using (ChatWindow aliceRoom = Room(alice))
					{
						// The Invite button; Alice picks what the invitation form lists, Bob joins.
						string listed = null;
						// The delegate records every login the form lists, checks all of them and
						// closes the modal form with OK.
						Answer("InviteUsersForm", delegate(Form invite)
						{
							CheckedListBox contacts = (CheckedListBox) Field(invite, "checkedListBoxUsers");
							string[] logins = new string[contacts.Items.Count];
							for (int i = 0; i < logins.Length; i++)
							{
								logins[i] = ((UserContainer) contacts.Items[i]).Login;
								contacts.SetItemChecked(i, true);
							}
							listed = string.Join(" ", logins);
							invite.DialogResult = DialogResult.OK;
						});
						// The Yes answer is armed before the click too, because the message box
						// opens inside the same modal flow.
						AnswerYes();
						((ButtonItem) Field(aliceRoom, "buttonItemInviteUsers")).PerformClick();
						Assert.Equal("bob_b", listed);

						// Each member list starts with its own login, e.g. 'bob_b alice_a' for
						// Bob. Room(bob) is checked for null because his room opens only once he
						// joins.
						Pump(() => Room(bob) != null && MemberList(Room(bob)) == "bob_b alice_a" && MemberList(aliceRoom) == "alice_a bob_b");
						ChatWindow bobRoom = Room(bob);
						string hello = Guid.NewGuid().ToString(), hi = Guid.NewGuid().ToString();
						// A '/me' message appears for the other member in a meText span, as '* '
						// followed by the sender's login and the text. A plain message lands in a
						// PeerText span.
						Send(aliceRoom, "/me " + hello);
						Send(bobRoom, hi);
						Pump(() => Html(bobRoom).Contains("<span id=\"meText\">* alice_a " + hello));
						Pump(() => Html(aliceRoom).Contains("<span id=\"PeerText\">" + hi));

						// Closing Bob's room must post a leave notice in Alice's room and drop him
						// from her member list.
						bobRoom.Close();
						Pump(() => Html(aliceRoom).Contains("bob_b has left the room."));
						Assert.Equal("alice_a", MemberList(aliceRoom));
						Assert.Same(alice.SoundHandler, aliceRoom.m_SoundHandler);
					}
				}
				finally
				{
					Exit(alice);
					Exit(bob);
				}
			}
		}

		[Fact]
		public void MessageFromAnIgnoredLoginOpensNoWindowAndIsLogged()
		{
			// The ignore log is resolved from the program's startup folder. The current folder is
			// saved so finally can restore it.
			string log = Path.Combine(Application.StartupPath, "Logs", "Ignored List _log.txt");
			string folder = Environment.CurrentDirectory;
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm bob = Start(server, "bob_b", "bob-pass");
				MainForm alice = Start(server, "alice_a", "alice-pass");
				try
				{
					// EntryPoint runs the program from its own folder, where its Logs folder ships.
					Environment.CurrentDirectory = Application.StartupPath;
					// Options > Ignore List: alice_a added, then Cancel.
					Answer("Options", delegate(Form options)
					{
						((TextBox) Field(options, "textBox8")).Text = "alice_a";
						// The Yes is armed before buttonEx15 adds the login to the list; buttonEx3
						// then closes Options.
						AnswerYes();
						Click(options, "buttonEx15");
						Click(options, "buttonEx3");
					});
					// Options opens on Bob's program, so the timer above answers his dialog, and
					// he is the one who ignores alice_a.
					Click(bob, "menuItemOptions");
					string text = Guid.NewGuid().ToString();

					Send(alice.ChatWindowManager.OpenChatWindow("bob_b", true), text);

					// The message must appear in the log on a line of its own, between CRLFs, and
					// Bob must have no window for alice_a.
					Pump(() => File.Exists(log) && File.ReadAllText(log).Contains("\r\n" + text + "\r\n"));
					Assert.Null(Find(bob, "alice_a"));
				}
				finally
				{
					Environment.CurrentDirectory = folder;
					Exit(alice);
					Exit(bob);
				}
			}
		}

		[Fact]
		public void StyleChosenInOptionsAppliesToOpenChats()
		{
			// blue.css is written into the program's Styles folder and deleted in finally.
			// RegistryKeep puts the program's settings key back as it was.
			string sheet = Path.Combine(Application.StartupPath, "Styles", "blue.css");
			using (new RegistryKeep(@"Software\dotnetSoul"))
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm alice = Start(server, "alice_a", "alice-pass");
				try
				{
					// Both windows are opened before the change, so the assert shows that Options
					// updates windows already open.
					ChatWindow toBob = alice.ChatWindowManager.OpenChatWindow("bob_b", true);
					ChatWindow toCarol = alice.ChatWindowManager.OpenChatWindow("carol_c", true);
					// A sheet beside the shipped default.css, for Options to list.
					File.WriteAllText(sheet, "");

					Answer("Options", delegate(Form options)
					{
						((ComboBox) Field(options, "comboBoxCSSFiles")).SelectedItem = "blue.css";
						Click(options, "buttonOk");
					});
					Click(alice, "menuItemOptions");

					foreach (ChatWindow window in new ChatWindow[] { toBob, toCarol })
					{
						// Backslashes in CSSFile are turned into slashes before the comparison
						// with sheet.
						Assert.Equal(sheet, ((HtmlZoneControl) Field(window, "htmlView")).CSSFile.Replace('\\', '/'));
					}
				}
				finally
				{
					Exit(alice);
					File.Delete(sheet);
				}
			}
		}

		/// <summary>
		/// The chat room window open in a program, or null.
		/// </summary>
		private static ChatWindow Room(MainForm program)
		{
			// OpenForms copies Application.OpenForms. The _nsClient reference picks the given
			// program's room, because both programs run on this thread.
			foreach (Form form in OpenForms())
			{
				if (form is ChatWindow && Field(form, "_chatRoom") != null && Field(form, "_nsClient") == program.NsClient)
				{
					return (ChatWindow) form;
				}
			}
			return null;
		}

		/// <summary>
		/// Clicks the window's Contact Information button; gives the form it opens.
		/// </summary>
		private static ShowPictureForm Information(ChatWindow window)
		{
			((ButtonItem) Field(window, "buttonItemContactInfos")).PerformClick();
			// The form is read from the window's _contactInfoform field right after the click
			// returns.
			return (ShowPictureForm) Field(window, "_contactInfoform");
		}

		/// <summary>
		/// Types the text in the window's box and presses Enter.
		/// </summary>
		private static void Send(ChatWindow window, string text)
		{
			((TextBox) Field(window, "textBox1")).Text = text;
			// Enter goes in as a '\r' key press to the window's protected OnKeyPress, invoked by
			// reflection, so the window handles it rather than the text box.
			typeof(Control).GetMethod("OnKeyPress", Members).Invoke(window, new object[] { new KeyPressEventArgs('\r') });
		}

		/// <summary>
		/// The window a program has open for a contact, or null.
		/// </summary>
		private static ChatWindow Find(MainForm program, string login)
		{
			// Each entry in the manager's list has UserInfo and Window fields. The first entry
			// whose login matches gives the window; no match gives null.
			foreach (object chat in (ArrayList) Field(program.ChatWindowManager, "_chatWindowList"))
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
			// This reads the live body HTML of the editor inside htmlView, so the checks see the
			// smiley spans and links as the window renders them.
			return ((HtmlEditor) Field(Field(window, "htmlView"), "htmlEditor1")).Document.body.innerHTML;
		}

		private static string Status(ChatWindow window)
		{
			return ((StatusBarPanel) Field(window, "statusBarMessage")).Text;
		}

		private static string MemberList(ChatWindow window)
		{
			// Logins are joined by single spaces in the list view's order; an empty list gives an
			// empty string.
			ArrayList names = new ArrayList();
			foreach (ListViewItem item in ((ListView) Field(window, "membersList")).Items)
			{
				names.Add(item.Text);
			}
			return string.Join(" ", (string[]) names.ToArray(typeof(string)));
		}
	}
}
