using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NetSoul.Forms;
using Selrotia.NetSoul.Core;
using Xunit;

namespace NetSoul.Tests
{
	/// <summary>
	/// What the tests share: clients of the NetSoul server stand-in, the program's main window,
	/// waiting while windows run, and reaching the parts of a window.
	/// </summary>
	internal static class Helpers
	{
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		internal static NetSoulClient Client(StandIn server, string login, string password)
		{
			NetSoulClient client = new NetSoulClient();
			client.Configuration.Server = "127.0.0.1";
			client.Configuration.Port = server.Port;
			client.Configuration.Login = login;
			client.Configuration.Password = password;
			return client;
		}

		/// <summary>
		/// Connects and waits for the contact list refresh that Connect starts in the background.
		/// </summary>
		internal static NetSoulClient LogIn(StandIn server, string login, string password)
		{
			NetSoulClient client = Client(server, login, password);
			ManualResetEvent listed = new ManualResetEvent(false);
			EventHandler onListed = delegate { listed.Set(); };
			client.RefreshList += onListed;
			client.Connect();
			Wait(listed);
			client.RefreshList -= onListed;
			return client;
		}

		/// <summary>
		/// Adds contacts after Connect, as Options does, and refreshes the list.
		/// </summary>
		internal static void AddContacts(NetSoulClient client, params string[] logins)
		{
			foreach (string login in logins)
			{
				client.UserList.Add(new UserContainer(login, login, ""));
			}
			client.RefreshContactList();
		}

		/// <summary>
		/// Sends a login the notice a mail notifier logged in as dave_d sends:
		/// "new_mail -f &lt;sender&gt; (&lt;subject&gt;)", both encoded as the protocol has them.
		/// </summary>
		internal static void SendMailNotice(StandIn server, string login, string sender, string subject)
		{
			using (TcpClient tcp = new TcpClient("127.0.0.1", server.Port))
			{
				StreamReader reader = new StreamReader(tcp.GetStream());
				StreamWriter writer = new StreamWriter(tcp.GetStream());
				writer.AutoFlush = true;
				string[] hello = reader.ReadLine().Split(' ');
				writer.WriteLine("ext_user_log dave_d " + Utils.MD5Hash(hello[2] + "-" + hello[3] + "/" + hello[4] + "dave-pass") + " mail mail");
				Assert.StartsWith("rep 002", reader.ReadLine());
				writer.WriteLine("user_cmd msg_user " + login + " new_mail -f " + sender + " %28" + subject + "%29");
			}
		}

		internal static void Wait(WaitHandle handle)
		{
			Assert.True(handle.WaitOne(10000), "The event was not raised.");
		}

		/// <summary>
		/// Runs the thread's windows until the condition holds, fifteen seconds at most.
		/// </summary>
		internal static void Pump(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(15);
			while (!done())
			{
				Assert.True(DateTime.Now < end, "Timed out.");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		internal static object Field(object target, string name)
		{
			return target.GetType().GetField(name, Members).GetValue(target);
		}

		/// <summary>
		/// Clicks a window's button or menu item.
		/// </summary>
		internal static void Click(object target, string name)
		{
			object item = Field(target, name);
			if (item is ToolStripItem)
			{
				((ToolStripItem)item).PerformClick();
			}
			else
			{
				((Button)item).PerformClick();
			}
		}

		/// <summary>
		/// Shows the program's main window. With a server it logs in, and this waits until its
		/// contact list has been listed and its fetch from the (absent) web service has failed;
		/// without one, the password must be empty so that it does not try.
		/// </summary>
		internal static MainForm Start(StandIn server, string login, string password)
		{
			MainForm form = new MainForm();
			form.NsClient.Configuration.Login = login;
			form.NsClient.Configuration.Password = password;
			bool listed = server == null;
			bool fetched = server == null;
			if (server != null)
			{
				form.NsClient.Configuration.Server = "127.0.0.1";
				form.NsClient.Configuration.Port = server.Port;
				form.NsClient.RefreshList += delegate { listed = true; };
				form.NsClient.GetUserListFailed += delegate { fetched = true; };
			}
			form.Show();
			Pump(delegate { return listed && fetched; });
			return form;
		}

		/// <summary>
		/// File > Exit (which disposes the plugins), then runs what the window's thread still had
		/// queued.
		/// </summary>
		internal static void Exit(MainForm form)
		{
			Click(form, "menuItemExit");
			Application.DoEvents();
		}
	}
}
