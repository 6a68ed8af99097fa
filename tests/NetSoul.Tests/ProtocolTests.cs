using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Selrotia.NetSoul.Core;
using Xunit;
using static NetSoul.Tests.Helpers;

namespace NetSoul.Tests
{
	/// <summary>
	/// The protocol jobs of NetSoulClient against the NetSoul server stand-in (accounts from
	/// stubs/NetSoulServer/accounts.txt).
	/// </summary>
	public class ProtocolTests
	{
		[Fact]
		public void LogInRaisesConnected()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient alice = Client(server, "alice_a", "alice-pass"))
			{
				ManualResetEvent connected = new ManualResetEvent(false);
				// The handler only signals; the check happens after Wait returns, whatever thread
				// raised Connected.
				alice.Connected += delegate { connected.Set(); };

				// The server's clock is kept whatever the local time zone.
				Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
				// ClearCachedData makes TimeZoneInfo read the local zone again, so the new TZ is
				// in force before Connect; the finally unsets TZ and clears the cache again for
				// later tests.
				TimeZoneInfo.ClearCachedData();
				try
				{
					alice.Connect();

					Wait(connected);
					Assert.True(alice.IsConnected);
					// A server time read as local Tokyo time would be about nine hours off, far
					// outside this window of one minute either way.
					Assert.InRange((alice.CurrentServerTime - DateTime.UtcNow).TotalMinutes, -1, 1);
				}
				finally
				{
					Environment.SetEnvironmentVariable("TZ", null);
					TimeZoneInfo.ClearCachedData();
				}
			}
		}

		[Fact]
		public void WrongPasswordRaisesPasswordVerificationFailed()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient alice = Client(server, "alice_a", "bob-pass"))
			{
				bool failed = false;
				alice.PasswordVerificationFailed += delegate { failed = true; };

				// Any exception type is accepted from the failed login, but the event must already
				// have been raised by the time it is thrown.
				Assert.ThrowsAny<Exception>(delegate { alice.Connect(); });

				Assert.True(failed);
				Assert.False(alice.IsConnected);
			}
		}

		[Fact]
		public void OnlineContactsGetTheirSessions()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient bob = LogIn(server, "bob_b", "bob-pass"))
			using (NetSoulClient alice = LogIn(server, "alice_a", "alice-pass"))
			{
				bool listed = false;
				alice.RefreshList += delegate { listed = true; };

				// bob_b is logged in, so his entry holds one session; carol_c is not, so hers
				// holds none.
				AddContacts(alice, "bob_b", "carol_c");

				Assert.True(listed);
				Assert.Equal(1, alice.UserList.GetContainerFromLogin("bob_b").Count);
				Assert.Equal(0, alice.UserList.GetContainerFromLogin("carol_c").Count);
			}
		}

		[Fact]
		public void ContactLoggingInAndOutRaisesOnlineAndOffline()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient alice = LogIn(server, "alice_a", "alice-pass"))
			{
				ManualResetEvent online = new ManualResetEvent(false);
				ManualResetEvent offline = new ManualResetEvent(false);
				// Both handlers filter on the login, so events about any other user cannot set the
				// handles.
				alice.ContactOnline += delegate(object sender, EventArgs e) { if (((ContactActionEventArgs)e).User.Login == "bob_b") online.Set(); };
				alice.ContactOffline += delegate(object sender, EventArgs e) { if (((ContactActionEventArgs)e).User.Login == "bob_b") offline.Set(); };
				AddContacts(alice, "bob_b");

				using (NetSoulClient bob = LogIn(server, "bob_b", "bob-pass"))
				{
					// Waiting inside the block keeps bob logged in until he is seen online;
					// leaving it disposes him, which is what the offline wait then expects.
					Wait(online);
				}

				Wait(offline);
			}
		}

		[Fact]
		public void MessageArrivesWithTheSameText()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient bob = LogIn(server, "bob_b", "bob-pass"))
			using (NetSoulClient alice = LogIn(server, "alice_a", "alice-pass"))
			{
				// The text mixes accented letters, a percent sign and parentheses, so the
				// comparison covers more than plain ASCII.
				const string text = "Salut Bob, ça va ? 100% (sûr) !";
				ManualResetEvent received = new ManualResetEvent(false);
				MessageReceivedEventArgs message = null;
				bob.MessageReceived += delegate(object sender, EventArgs e)
				{
					message = (MessageReceivedEventArgs)e;
					received.Set();
				};

				alice.SendMessage("bob_b", text, false);

				Wait(received);
				Assert.Equal(text, message.Message);
				Assert.Equal("alice_a", message.User.Login);
			}
		}

		[Fact]
		public void TypingNoticesArrive()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient bob = LogIn(server, "bob_b", "bob-pass"))
			using (NetSoulClient alice = LogIn(server, "alice_a", "alice-pass"))
			{
				ManualResetEvent typing = new ManualResetEvent(false);
				ManualResetEvent cancelled = new ManualResetEvent(false);
				bob.ContactTypingMessage += delegate(object sender, EventArgs e) { if (((TypingMessageEventArgs)e).User == "alice_a") typing.Set(); };
				bob.ContactTypingCancelled += delegate(object sender, EventArgs e) { if (((TypingMessageEventArgs)e).User == "alice_a") cancelled.Set(); };

				alice.SendTypingMessage("bob_b");
				Wait(typing);
				// The cancel goes out only after the typing notice has arrived, so the two are
				// seen in that order.
				alice.SendTypingCancel("bob_b");

				Wait(cancelled);
			}
		}

		[Fact]
		public void UserMessageReachesItsHandler()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient bob = LogIn(server, "bob_b", "bob-pass"))
			using (NetSoulClient alice = LogIn(server, "alice_a", "alice-pass"))
			{
				string text = Guid.NewGuid() + " une salle à deux";
				ManualResetEvent received = new ManualResetEvent(false);
				CustomUserMessageEventArgs message = null;
				// The handler is registered under the same name the sender passes below; the
				// message reaches it through that name.
				bob.RegisterUserMessageHandler("Netsoul_RoomMessage", delegate(object sender, EventArgs e)
				{
					message = (CustomUserMessageEventArgs)e;
					received.Set();
				});

				alice.SendUserMessage("bob_b", "Netsoul_RoomMessage", text);

				Wait(received);
				Assert.Equal("alice_a", message.User);
				Assert.Equal(text, message.Message);
			}
		}

		[Fact]
		public void NewMailNoticeRaisesNewMail()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient bob = LogIn(server, "bob_b", "bob-pass"))
			{
				ManualResetEvent mail = new ManualResetEvent(false);
				NewMailEventArgs notice = null;
				bob.NewMail += delegate(object sender, EventArgs e)
				{
					notice = (NewMailEventArgs)e;
					mail.Set();
				};

				// Sender and subject arrive as encoded words; the asserts expect them decoded.
				SendMailNotice(server, "bob_b", "=?utf-8?Q?Ren=C3=A9?=%20%3Crene@mail.example%3E", "=?utf-8?B?UsOpdW5pb24gw6AgMTRo?=");

				Wait(mail);
				Assert.Equal("René <rene@mail.example>", notice.Sender);
				Assert.Equal("Réunion à 14h", notice.Subject);

				// A subject in two encoded words.
				mail.Reset();
				// Two encoded words joined by an escaped space must decode to the same subject as
				// the single word above.
				SendMailNotice(server, "bob_b", "carol@mail.example", "=?utf-8?Q?R=C3=A9union?=%20=?utf-8?B?IMOgIDE0aA==?=");

				Wait(mail);
				Assert.Equal("Réunion à 14h", notice.Subject);
			}
		}

		/// <summary>
		/// Starts microsocks on a free port and waits until it accepts.
		/// </summary>
		private static Process StartProxy(int port, string arguments)
		{
			// The proxy listens on loopback only; the extra arguments, when given, make it require
			// a user name and password.
			ProcessStartInfo info = new ProcessStartInfo("microsocks", "-i 127.0.0.1 -p " + port + " " + arguments);
			info.UseShellExecute = false;
			Process proxy = Process.Start(info);
			// Up to 100 tries 100 ms apart, about ten seconds, before the proxy is killed and the
			// start reported as failed.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					// The probe connection is closed at once; it only shows the port accepts.
					using (new TcpClient("127.0.0.1", port))
					{
						return proxy;
					}
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			proxy.Kill();
			throw new InvalidOperationException("microsocks did not start.");
		}

		/// <summary>
		/// Three cases: no authentication, matching credentials the proxy requires, and credentials
		/// the client offers to a proxy that asks for none.
		/// </summary>
		[Theory]
		[InlineData("", "", "")]
		[InlineData("-u proxyuser -P proxypass", "proxyuser", "proxypass")]
		[InlineData("", "proxyuser", "proxypass")]
		public void Socks5ReachesTheServer(string proxyArguments, string user, string password)
		{
			int proxyPort = StandIn.FreePort();
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				Process proxy = StartProxy(proxyPort, proxyArguments);
				try
				{
					using (NetSoulClient alice = Client(server, "alice_a", "alice-pass"))
					{
						alice.Configuration.ConnectMethod = ConnectMethod.Socks5;
						alice.Configuration.ProxyAddress = "127.0.0.1";
						alice.Configuration.ProxyPort = proxyPort;
						alice.Configuration.ProxyUsername = user;
						alice.Configuration.ProxyPassword = password;

						alice.Connect();

						Assert.True(alice.IsConnected);
					}
				}
				finally
				{
					// The proxy is killed and waited for so no process outlives the test.
					proxy.Kill();
					proxy.WaitForExit();
				}
			}
		}
	}
}
