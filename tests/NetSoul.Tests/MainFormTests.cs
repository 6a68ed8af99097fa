using System;
using System.Windows.Forms;
using NetSoul.Forms;
using Selrotia.NetSoul.Core;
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
			using (NetSoulClient bob = LogIn(server, "bob_b", "bob-pass"))
			{
				AddContacts(bob, "alice_a");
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
