using System;
using System.Net;
using System.Windows.Forms;
using NetSoul.Forms;
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.Core.UserConfigService;
using Xunit;
using static NetSoul.Tests.Helpers;

namespace NetSoul.Tests
{
	/// <summary>
	/// The main window's jobs, with the program's client against the NetSoul server stand-in.
	/// </summary>
	public class MainFormTests
	{
		[Fact]
		public void WithoutLoginOptionsOpens()
		{
			// The window is shown without Start, so the test sets no login or server; the Options
			// dialog is answered just by closing it.
			MainForm form = new MainForm();
			bool optionsShown = false;
			Answer("Options", delegate(Form options)
			{
				optionsShown = true;
				options.Close();
			});

			form.Show();
			Pump(delegate { return optionsShown; });

			Exit(form);
			Assert.False(form.NsClient.IsConnected);
		}

		[Fact]
		public void StateChosenInTheMenuReachesAWatchingClient()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm form = Start(server, "alice_a", "alice-pass");
				try
				{
					using (NetSoulClient bob = LogIn(server, "bob_b", "bob-pass"))
					{
						// Alice is online already: the list Bob gets has her session.
						AddContacts(bob, "alice_a");
						UserContainer alice = bob.UserList.GetContainerFromLogin("alice_a");
						bool away = false;
						// The handler rereads alice[0].State on each change, and the flag is set
						// only once it reads 'away'.
						bob.ContactStateChanged += delegate { away = alice[0].State == "away"; };

						Click(form, "menuItemAway");

						Pump(delegate { return away; });
					}
				}
				finally
				{
					Exit(form);
				}
			}
		}

		/// <summary>
		/// File > Options > Manage Contact List: contacts added and one removed, groups added (a
		/// name twice) and moved; OK uploads them to the web services and tells the other sessions.
		/// </summary>
		[Fact]
		public void ContactsAndGroupsEditedInOptionsAreUploadedOnOk()
		{
			IWebProxy systemProxy = WebRequest.DefaultWebProxy;
			using (new RegistryKeep(@"Software\dotnetSoul"))
			using (StandIn web = new StandIn("WebServices.exe"))
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm form = Start(server, "alice_a", "alice-pass");
				WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + web.Port);
				try
				{
					// A second session of alice_a is logged in, so its UserListUpdated event shows
					// that OK tells the other sessions.
					using (NetSoulClient other = LogIn(server, "alice_a", "alice-pass"))
					{
						bool updated = false;
						other.UserListUpdated += delegate { updated = true; };
						Answer("Options", delegate(Form options)
						{
							// The Manage Contact List link, then Manage Groups.
							TabControl pages = (TabControl) Field(options, "tabControl1");
							pages.SelectedIndex = 4;
							// dave_d and then carol_c are added. Selecting item 0 and confirming
							// the removal with Yes leaves carol_c, as the stored list asserts.
							foreach (string login in new string[] { "dave_d", "carol_c" })
							{
								((TextBox) Field(options, "textBox3")).Text = login;
								Click(options, "buttonEx7");
							}
							((ListView) Field(options, "listView1")).Items[0].Selected = true;
							AnswerYes();
							Click(options, "buttonEx8");
							pages.SelectedIndex = 5;
							// The second 'Work' adds no row, so the rows are Work, Friends, Home.
							// Moving Home up gives Work, Home, Friends; moving Work down then
							// gives Home, Work, Friends.
							foreach (string group in new string[] { "Work", "Friends", "Work", "Home" })
							{
								((TextBox) Field(options, "textBox7")).Text = group;
								Click(options, "buttonAddGroup");
							}
							ListView groups = (ListView) Field(options, "listViewGroups");
							groups.Items[2].Selected = true;
							Click(options, "buttonGroupMoveUp");
							groups.Items[1].Selected = false;
							groups.Items[0].Selected = true;
							Click(options, "buttonGroupMoveDown");
							Click(options, "buttonOk");
						});
						Click(form, "menuItemOptions");

						Pump(delegate { return updated; });
						// The stored lists are read back through a new UserConfig once the other
						// session has heard of the update.
						UserList stored = new UserConfig().GetUserList("alice_a");
						Assert.Equal(new string[] { "carol_c" }, Array.ConvertAll(stored.Users, delegate(UserInfo user) { return user.Login; }));
						Assert.Equal(new string[] { "Home", "Work", "Friends" }, Array.ConvertAll(stored.Groups, delegate(GroupInfo group) { return group.Name; }));
					}
				}
				finally
				{
					WebRequest.DefaultWebProxy = systemProxy;
					Exit(form);
				}
			}
		}

		/// <summary>
		/// File > Options: the Chat Window Style and Sounds links open their pages, a sound stays
		/// when its file dialog is cancelled, and OK keeps what was left alone and hands the client
		/// the Save Password box.
		/// </summary>
		[Fact]
		public void OptionsLinksOpenTheirPagesAndOkKeepsWhatWasLeftAlone()
		{
			using (new RegistryKeep(@"Software\dotnetSoul"))
			{
				// With no server and an empty password, the window never tries to log in.
				MainForm form = Start(null, "alice_a", "");
				try
				{
					// These two settings are set before Options opens, and the checks after OK
					// show that it left them as they were.
					form.Configuration.ZLockOnFullScreen = true;
					form.SoundHandler.SoundEventList[0].Filename = "/tmp/connect.wav";
					Form shown = null;
					TabPage stylePage = null, soundPage = null;
					string browsed = null, doubleClicked = null;
					Answer("Options", delegate(Form options)
					{
						shown = options;
						TabControl pages = (TabControl) Field(options, "tabControl1");
						// After each link the selected tab is recorded and the previous one
						// shifted, so after both passes stylePage holds linkLabel2's page and
						// soundPage holds linkLabel5's.
						foreach (string name in new string[] { "linkLabel2", "linkLabel5" })
						{
							LinkLabel link = (LinkLabel) Field(options, name);
							typeof(LinkLabel).GetMethod("OnLinkClicked", Members).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
							stylePage = soundPage;
							soundPage = pages.SelectedTab;
						}
						ListView sounds = (ListView) Field(options, "listView2");
						sounds.Items[0].Selected = true;
						// The file dialog is cancelled once for buttonEx6 and once for a double
						// click on the list; neither may change the first sound's file.
						Answer("Select Sound File", delegate(Form dialog) { dialog.DialogResult = DialogResult.Cancel; });
						Click(options, "buttonEx6");
						browsed = form.SoundHandler.SoundEventList[0].Filename;
						sounds.Items[0].Selected = true;
						Answer("Select Sound File", delegate(Form dialog) { dialog.DialogResult = DialogResult.Cancel; });
						typeof(Control).GetMethod("OnDoubleClick", Members).Invoke(sounds, new object[] { EventArgs.Empty });
						doubleClicked = form.SoundHandler.SoundEventList[0].Filename;
						((CheckBox) Field(options, "checkBox8")).Checked = true;
						Click(options, "buttonOk");
					});
					Click(form, "menuItemOptions");

					// These run after the click returns, once the modal Options has closed.
					Assert.Same(Field(shown, "tabPage2"), stylePage);
					Assert.Same(Field(shown, "tabPage5"), soundPage);
					Assert.Equal("/tmp/connect.wav", browsed);
					Assert.Equal("/tmp/connect.wav", doubleClicked);
					Assert.True(form.Configuration.ZLockOnFullScreen);
					Assert.True(form.NsClient.Configuration.SavePassword);
				}
				finally
				{
					Exit(form);
				}
			}
		}

		[Fact]
		public void ReconnectLogsInAgainActive()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm form = Start(server, "alice_a", "alice-pass");
				// The handlers attach after Start, so connected counts only the reconnection.
				// Choosing Away first makes logging in active a visible change.
				int connected = 0;
				bool fetched = false;
				form.NsClient.Connected += delegate { connected++; };
				form.NsClient.GetUserListFailed += delegate { fetched = true; };
				Click(form, "menuItemAway");

				form.Reconnect();

				// Waiting for GetUserListFailed as well lets the reconnection's web fetch end
				// before the checks.
				Pump(delegate { return connected == 1 && fetched; });
				Assert.True(form.NsClient.IsConnected);
				// The client logs in active again; the State menu says so once the window hears of it.
				Pump(delegate { return ((ToolStripMenuItem) Field(form, "menuItemActive")).Checked; });
				Exit(form);
			}
		}
	}
}
