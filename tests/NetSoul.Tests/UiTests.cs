/*
 * The program's UI classes run here in the test process without the main window: GuiConfiguration
 * read and written through the registry under RegistryKeep, SimpleUserListControl filled from a
 * NetSoulClient, SyncProxy handlers on ConnectionFailed, and the configuration panels. AddContact
 * builds contacts with or without a session, so online and offline are set up by hand.
 * FailToConnectOnAWorkerThread raises ConnectionFailed from another thread, then pumps messages.
 * Texts and Call read node texts and reach Control's protected methods through reflection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NetSoul.Forms.Configuration;
using NetSoul.Forms.Controls;
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI;
using Xunit;
using static NetSoul.Tests.Helpers;

namespace NetSoul.Tests
{
	/// <summary>
	/// The program's own UI classes as its windows use them: options kept in the registry, the
	/// contact list, events brought to a window's thread and the configuration panels.
	/// </summary>
	public class UiTests
	{
		[Fact]
		public void OptionsSurviveARestart()
		{
			using (new RegistryKeep(@"Software\dotnetSoul"))
			{
				// A non-public static method, reached through reflection with the Members flags.
				MethodInfo hasMultipleInstances = typeof(EntryPoint).GetMethod("HasMultipleInstances", Members);
				GuiConfiguration saved = GuiConfiguration.Load();
				// With the key present, the first check takes the instance mutex as the running
				// program holds it.
				saved.Save();
				// The result is ignored; only the later calls' results are checked.
				hasMultipleInstances.Invoke(null, null);

				saved.AllowMultipleInstances = true;
				saved.Opacity = 0.75;
				saved.Colors.ListBackgroundColor = Color.FromArgb(10, 20, 30);
				saved.ContactListFont = new Font("Verdana", 10f, FontStyle.Italic);
				saved.Save();

				GuiConfiguration loaded = GuiConfiguration.Load();
				Assert.True(loaded.AllowMultipleInstances);
				Assert.Equal(0.75, loaded.Opacity);
				// Compared as ARGB values, because Color equality also weighs whether a color is
				// named.
				Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), loaded.Colors.ListBackgroundColor.ToArgb());
				Assert.Equal(saved.ContactListFont, loaded.ContactListFont);
				// With AllowMultipleInstances saved as true the check reports false; turning it
				// off below makes the same check report true.
				Assert.False((bool) hasMultipleInstances.Invoke(null, null));

				loaded.AllowMultipleInstances = false;
				loaded.Save();
				Assert.True((bool) hasMultipleInstances.Invoke(null, null));
			}
		}

		[Fact]
		public void ContactListShowsGroupsOnlineFirstAndOpensAContactOnDoubleClick()
		{
			NetSoulClient client = new NetSoulClient();
			client.Groups.Add(new Group("Friends"));
			client.Groups.Add(new Group("Work"));
			AddContact(client, "zoe_z", "Zoe", "Friends", "actif");
			AddContact(client, "adam_a", "Adam", "Friends", null);
			AddContact(client, "bob_b", "Bob", "Friends", "away");
			// School is not among the client's groups; the assert below finds Eve under the third
			// node, General.
			AddContact(client, "eve_e", "Eve", "School", "actif");
			GuiConfiguration config = new GuiConfiguration();
			using (SimpleUserListControl list = new SimpleUserListControl())
			{
				list.Configuration = config;
				list.NsClient = client;
				string opened = null;
				list.ContactDoubleClick += delegate(object sender, EventArgs e) { opened = ((ContactClickEventArg) e).Login; };
				list.ListRefresh();

				TreeListControl view = (TreeListControl) Field(list, "viewControl");
				// Under Friends, online contacts come first: Bob (away) and Zoe (actif) by alias,
				// then Adam, who has no session.
				Assert.Equal("Friends Work General", Texts(view.Nodes));
				Assert.Equal("Bob Zoe Adam", Texts(view.Nodes[0].Nodes));
				Assert.Equal("Eve", Texts(view.Nodes[2].Nodes));

				// Row 0 is the group, row 1 its first contact; a row is at least 18 pixels high.
				Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 40, 27, 0));
				Call(view, "OnDoubleClick", EventArgs.Empty);
				Assert.Equal("bob_b", opened);

				config.HideOfflineContacts = true;
				list.ListRefresh();
				// Adam has no session, so hiding offline contacts leaves only the two online ones.
				Assert.Equal("Bob Zoe", Texts(view.Nodes[0].Nodes));
			}
		}

		[Fact]
		public void SyncProxyRunsOnTheControlsThreadUntilUnregistered()
		{
			NetSoulClient client = new NetSoulClient();
			client.Configuration.Server = "127.0.0.1";
			// Nothing listens on this free port, so Connect fails and raises ConnectionFailed.
			client.Configuration.Port = StandIn.FreePort();
			using (Form form = new Form())
			using (Form other = new Form())
			{
				form.Show();
				other.Show();
				int formRuns = 0, otherRuns = 0, thread = 0;
				// The recorded thread id is compared with the test thread's, which shows the
				// handler ran there and not on the worker.
				client.ConnectionFailed += new SyncProxy(form, delegate { formRuns++; thread = Thread.CurrentThread.ManagedThreadId; });
				client.ConnectionFailed += new SyncProxy(other, delegate { otherRuns++; });

				FailToConnectOnAWorkerThread(client);
				Assert.Equal(1, formRuns);
				Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);

				// Only proxies tied to form are removed: the second failure leaves formRuns at 1
				// and brings otherRuns to 2.
				SyncProxy.UnregisterSyncProxies(client, form);
				FailToConnectOnAWorkerThread(client);
				Assert.Equal(1, formRuns);
				Assert.Equal(2, otherRuns);
			}
		}

		[Fact]
		public void ConfigurationPanelsBuildAndAMiscCheckBoxReachesTheConfiguration()
		{
			using (new RegistryKeep(@"Software\Microsoft\Windows\CurrentVersion\Run"))
			{
				GuiConfiguration config = new GuiConfiguration();
				using (Form options = new Form())
				using (MiscPanel misc = new MiscPanel(config))
				using (new FontPanel(new NetSoulClient(), config))
				using (new GroupsConfigPanel(config))
				{
					// PanelView is not public, so it is created with nonPublic set to true and
					// given its child panel through reflection.
					Control view = (Control) Activator.CreateInstance(typeof(MiscPanel).Assembly.GetType("NetSoul.Forms.Configuration.PanelView"), true);
					view.GetType().GetProperty("ChildPanel", Members).SetValue(view, misc, null);
					options.Controls.Add(view);
					options.Show();
					misc.Show();

					CheckBox hideOffline = (CheckBox) Field(misc, "checkBoxHideOffline");
					hideOffline.Focus();
					hideOffline.Checked = true;
					// The configuration is asserted only after ValidateChildren has raised the
					// panel's validation events.
					misc.ValidateChildren();
					Assert.True(config.HideOfflineContacts);
				}
			}
		}

		private static void AddContact(NetSoulClient client, string login, string alias, string group, string state)
		{
			UserContainer contact = new UserContainer(login, alias, group);
			if (state != null)
			{
				// A session with a state makes the contact count as online; a null state leaves
				// the container empty, which is offline.
				User session = new User(login, true);
				session.State = state;
				session.Time = DateTime.Now;
				contact.Add(session);
			}
			client.UserList.Add(contact);
		}

		private static void FailToConnectOnAWorkerThread(NetSoulClient client)
		{
			// Join waits for Connect to fail on the worker; DoEvents then runs what the proxies
			// posted to the forms' thread, so the counts are current on return.
			Thread worker = new Thread(client.Connect);
			worker.Start();
			worker.Join();
			Application.DoEvents();
		}

		private static string Texts(TreeListNodeCollection nodes)
		{
			ArrayList texts = new ArrayList();
			foreach (TreeListNode node in nodes)
			{
				texts.Add(node.Text);
			}
			return string.Join(" ", (string[]) texts.ToArray(typeof(string)));
		}

		private static void Call(Control target, string method, EventArgs e)
		{
			// The method is looked up on Control, where the protected On* methods are declared,
			// and invoked on the target.
			typeof(Control).GetMethod(method, Members).Invoke(target, new object[] { e });
		}
	}
}
