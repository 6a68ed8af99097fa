using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NetSoul.Forms;
using Selrotia.NetSoul.Core;
using Xunit;

namespace NetSoul.Tests
{
	/// <summary>
	/// The main window's jobs, with the program's client against the NetSoul server stand-in.
	/// </summary>
	public class MainFormTests
	{
		/// <summary>
		/// Shows a main window whose client logs in to the stand-in, and waits until its contact
		/// list has been listed and its fetch from the (absent) web service has failed.
		/// </summary>
		private static MainForm Start(StandIn server, string login, string password)
		{
			MainForm form = new MainForm();
			form.NsClient.Configuration.Server = "127.0.0.1";
			form.NsClient.Configuration.Port = server.Port;
			form.NsClient.Configuration.Login = login;
			form.NsClient.Configuration.Password = password;
			bool listed = false;
			bool fetched = false;
			form.NsClient.RefreshList += delegate { listed = true; };
			form.NsClient.GetUserListFailed += delegate { fetched = true; };
			form.Show();
			Pump(delegate { return listed && fetched; });
			return form;
		}

		private static void Pump(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!done())
			{
				Assert.True(DateTime.Now < end, "Timed out.");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		private static void Click(MainForm form, string menuItem)
		{
			((ToolStripItem)typeof(MainForm).GetField(menuItem, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).PerformClick();
		}

		/// <summary>
		/// Exits from the File menu, then runs what the window's thread still had queued.
		/// </summary>
		private static void Exit(MainForm form)
		{
			Click(form, "menuItemExit");
			Application.DoEvents();
		}

		private static NetSoulClient Watch(StandIn server, string login, string password, string contact)
		{
			NetSoulClient client = new NetSoulClient();
			client.Configuration.Server = "127.0.0.1";
			client.Configuration.Port = server.Port;
			client.Configuration.Login = login;
			client.Configuration.Password = password;
			client.Connect();
			client.UserList.Add(new UserContainer(contact, contact, ""));
			client.RefreshContactList();
			return client;
		}

		[Fact]
		public void WithoutLoginOptionsOpens()
		{
			MainForm form = new MainForm();
			bool optionsShown = false;
			System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
			closer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open is Options)
					{
						optionsShown = true;
						// Closing changes the list: go no further in it.
						open.Close();
						break;
					}
				}
			};
			closer.Start();

			form.Show();
			Pump(delegate { return optionsShown; });

			closer.Dispose();
			Exit(form);
			Assert.False(form.NsClient.IsConnected);
		}

		[Fact]
		public void StateChosenInTheMenuReachesAWatchingClient()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient bob = Watch(server, "bob_b", "bob-pass", "alice_a"))
			{
				MainForm form = Start(server, "alice_a", "alice-pass");
				UserContainer alice = bob.UserList.GetContainerFromLogin("alice_a");
				Pump(delegate { return alice.Count == 1; });

				Click(form, "menuItemAway");

				Pump(delegate { return alice[0].State == "away"; });
				Exit(form);
			}
		}

		[Fact]
		public void ReconnectLogsInAgain()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				MainForm form = Start(server, "alice_a", "alice-pass");
				int connected = 0;
				bool fetched = false;
				form.NsClient.Connected += delegate { connected++; };
				form.NsClient.GetUserListFailed += delegate { fetched = true; };

				form.Reconnect();

				Pump(delegate { return connected == 1 && fetched; });
				Assert.True(form.NsClient.IsConnected);
				Exit(form);
			}
		}
	}
}
