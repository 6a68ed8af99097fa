/*
 * Tests the NetSoul core's web-service work (contact-list fetch on connect, location download,
 * version checks and error reports) by starting WebServices.exe through StandIn and pointing the
 * process-wide default web proxy at its port. Every WebRequest that uses the default proxy then
 * reaches that process. The constructor clears stored contact lists before starting it, and
 * Dispose restores the saved proxy and disposes it. Tests that need a chat server also start
 * NetSoulServer.exe. Asynchronous results are awaited on ManualResetEvents set from client or
 * checker events, and some tests dispose _web partway through to exercise failure paths.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using NetSoul.Forms;
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.Core.UserConfigService;
using Xunit;
using static NetSoul.Tests.Helpers;

namespace NetSoul.Tests
{
	/// <summary>
	/// The core's web service jobs, against the web services stand-in (stubs/WebServices) and the
	/// NetSoul server stand-in. The proxy is set in process, as Mono does from http_proxy.
	/// </summary>
	public sealed class WebServicesTests : IDisposable
	{
		private readonly StandIn _web;
		/// <summary>
		/// Read once per instance, before the constructor replaces the default proxy, so Dispose
		/// can put the previous proxy back for later tests.
		/// </summary>
		private readonly IWebProxy _systemProxy = WebRequest.DefaultWebProxy;

		public WebServicesTests()
		{
			// The stand-in starts with no stored contact lists.
			string lists = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "userlists");
			// Directory.Delete throws on a missing path, so the recursive delete runs only when
			// the folder exists.
			if (Directory.Exists(lists))
			{
				Directory.Delete(lists, true);
			}
			_web = new StandIn("WebServices.exe");
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + _web.Port);
		}

		public void Dispose()
		{
			WebRequest.DefaultWebProxy = _systemProxy;
			// Also runs in tests that already disposed _web themselves.
			_web.Dispose();
		}

		private static string UserFolder()
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dotnetSoul");
			// CreateDirectory does nothing when the folder already exists, so callers can rely on
			// it being there.
			Directory.CreateDirectory(folder);
			return folder;
		}

		private static string Data(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
		}

		[Fact]
		public void ConnectTakesTheNewerServerList()
		{
			UserInfo bob = new UserInfo();
			bob.Login = "bob_b";
			bob.Alias = "Bob";
			bob.Group = "Friends";
			GroupInfo friends = new GroupInfo();
			friends.Name = "Friends";
			UserList stored = new UserList();
			stored.Users = new UserInfo[] { bob };
			stored.Groups = new GroupInfo[] { friends };
			// The list is stored under alice_a before connecting, so the test expects Connect to
			// pick up bob_b with his alias and group.
			Assert.True(new UserConfig().SetUserList("alice_a", stored));

			ManualResetEvent refreshed = new ManualResetEvent(false);
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient alice = Client(server, "alice_a", "alice-pass"))
			{
				alice.RefreshList += delegate
				{
					// RefreshList may fire before bob_b has been added, so the event is set only
					// once his entry is present.
					if (alice.UserList.GetContainerFromLogin("bob_b") != null)
					{
						refreshed.Set();
					}
				};
				alice.Connect();

				Wait(refreshed);
				Assert.Equal("Bob", alice.UserList.GetContainerFromLogin("bob_b").Alias);
				Assert.Equal("Friends", ((Group)alice.Groups[0]).Name);
			}
		}

		[Fact]
		public void ListFetchWithTheServiceDownRaisesGetUserListFailed()
		{
			// Stopping the web service before Connect makes the list fetch fail.
			_web.Dispose();
			ManualResetEvent failed = new ManualResetEvent(false);
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient alice = Client(server, "alice_a", "alice-pass"))
			{
				alice.GetUserListFailed += delegate { failed.Set(); };
				alice.Connect();

				Wait(failed);
			}
		}

		[Fact]
		public void LoginLocationComesFromTheDownloadedLocations()
		{
			string locations = Path.Combine(UserFolder(), "locations.xml");
			long served = new FileInfo(Data("locations.xml")).Length;
			File.Delete(locations);

			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				using (LogIn(server, "alice_a", "alice-pass"))
				{
					// Polls at most 100 times at 100 ms each (about 10 s). It waits until the
					// local copy exists and matches the served file's length, so the next login
					// does not read a partial file.
					for (int i = 0; i < 100 && !(File.Exists(locations) && new FileInfo(locations).Length == served); i++)
					{
						Thread.Sleep(100);
					}
				}

				using (NetSoulClient alice = LogIn(server, "alice_a", "alice-pass"))
				{
					// The Host text "This machine" is expected to come from the downloaded
					// locations file.
					Assert.Contains(alice.GetUserList("alice_a"), delegate(User session) { return session.Host == "This machine"; });
				}
			}
		}

		/// <summary>
		/// The feed and the file come over HTTPS: the stand-in answers the update host on no other.
		/// </summary>
		[Fact]
		public void VersionCheckerTellsOfANewerReleaseOfItsEditionOnly()
		{
			UserFolder();
			bool olderRaised = false;
			// The stable-edition checker must stay silent; its flag is checked only after the
			// newer release has been reported.
			new VersionChecker("stable").NewVersionAvailable += delegate { olderRaised = true; };
			NewVersionEventArgs newer = null;
			ManualResetEvent raised = new ManualResetEvent(false);
			new VersionChecker("dotnetSoul").NewVersionAvailable += delegate(object sender, EventArgs e)
			{
				newer = (NewVersionEventArgs)e;
				raised.Set();
			};

			Wait(raised);
			Assert.Equal(new Version(0, 99, 31, 0), newer.Version);
			Assert.Equal(new DateTime(2005, 11, 20), newer.ReleaseDate);
			Assert.Equal("Contact list kept on the server.", newer.Description);
			// The downloaded file must match the served zip byte for byte.
			Assert.Equal(File.ReadAllBytes(Data("releases/dotnetSoul-0.99.31.zip")), File.ReadAllBytes(newer.File));
			Assert.False(olderRaised);
		}

		/// <summary>
		/// The error dialog sends what the user typed and the stack trace, and says whether the
		/// report went out.
		/// </summary>
		[Fact]
		public void ErrorDialogSendsTheReportOrSaysItCouldNot()
		{
			// The GUID keeps the description unique, so Contains matches this run's report and not
			// one appended earlier to reports.txt.
			string description = "Crashed " + Guid.NewGuid();
			Exception error = new InvalidOperationException("outer failure", new ArgumentException("inner failure"));

			Assert.Equal("The report has been sent. Thank you.", Send(error, description));
			string reports = File.ReadAllText(Data("reports.txt"));
			Assert.Contains(description, reports);
			Assert.Contains("alice@mail.example", reports);
			Assert.Contains("inner failure", reports);

			// With the service gone, the same dialog flow must report failure.
			_web.Dispose();
			Assert.Equal("The report could not be sent.", Send(error, description));
		}

		private static string Send(Exception error, string description)
		{
			using (ExceptionForm dialog = new ExceptionForm(error))
			{
				dialog.Show();
				((Control)Field(dialog, "textBoxName")).Text = "Alice";
				((Control)Field(dialog, "textBoxEmail")).Text = "alice@mail.example";
				((Control)Field(dialog, "textBoxDescription")).Text = description;
				Click(dialog, "buttonSend");
				// The status is read straight after the click, so the test expects Click to have
				// finished sending and set the label.
				return ((Control)Field(dialog, "labelStatus")).Text;
			}
		}
	}
}
