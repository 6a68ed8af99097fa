using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NetSoul.Forms;
using Selrotia.NetSoul.Core;
using Xunit;

namespace NetSoul.Tests
{
	/// <summary>
	/// What the tests share: clients of the NetSoul server stand-in, the program's main window,
	/// waiting while windows run, reaching the parts of a window, answering its dialogs and
	/// putting the registry back.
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
		/// Runs the thread's windows until the condition holds, fifteen seconds at most; with
		/// runWindows false, only waits.
		/// </summary>
		internal static void Pump(Func<bool> done, bool runWindows = true)
		{
			DateTime end = DateTime.Now.AddSeconds(15);
			while (!done())
			{
				Assert.True(DateTime.Now < end, "Timed out.");
				if (runWindows)
				{
					Application.DoEvents();
				}
				Thread.Sleep(10);
			}
		}

		internal static object Field(object target, string name)
		{
			return target.GetType().GetField(name, Members).GetValue(target);
		}

		/// <summary>
		/// Clicks a window's button (the program's own drawn ones too) or menu item.
		/// </summary>
		internal static void Click(object target, string name)
		{
			object item = Field(target, name);
			if (item is ToolStripItem)
			{
				((ToolStripItem)item).PerformClick();
			}
			else if (item is Button)
			{
				((Button)item).PerformClick();
			}
			else
			{
				typeof(Control).GetMethod("OnClick", Members).Invoke(item, new object[] { EventArgs.Empty });
			}
		}

		/// <summary>
		/// The open windows; tests of other classes may open some meanwhile on their threads.
		/// </summary>
		internal static ArrayList OpenForms()
		{
			return new ArrayList(Application.OpenForms);
		}

		/// <summary>
		/// The open window of the given type, or whose text is the given one.
		/// </summary>
		internal static Form OpenForm(string typeOrText)
		{
			foreach (Form form in OpenForms())
			{
				if (form.GetType().Name == typeOrText || form.Text == typeOrText)
				{
					return form;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs an action on the first window of the type (or text) to open, from within the
		/// modal loop the code under test runs.
		/// </summary>
		internal static System.Windows.Forms.Timer Answer(string typeOrText, Action<Form> answer)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form dialog = OpenForm(typeOrText);
				if (dialog != null && dialog.Visible)
				{
					timer.Dispose();
					answer(dialog);
				}
			};
			timer.Start();
			return timer;
		}

		/// <summary>
		/// Answers Yes to the next message box.
		/// </summary>
		internal static void AnswerYes()
		{
			Answer("MessageBoxForm", delegate(Form box) { box.DialogResult = DialogResult.Yes; });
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

		/// <summary>
		/// Puts a key of the current user back as a test found it: the part of its path that was
		/// missing is deleted, or else its values are restored.
		/// </summary>
		internal sealed class RegistryKeep : IDisposable
		{
			private readonly string _path;
			private readonly string _created;
			private readonly Hashtable _values = new Hashtable();

			public RegistryKeep(string path)
			{
				_path = path;
				string part = null;
				foreach (string name in path.Split('\\'))
				{
					part = (part == null) ? name : part + "\\" + name;
					using (RegistryKey key = Registry.CurrentUser.OpenSubKey(part))
					{
						if (key == null)
						{
							_created = part;
							return;
						}
					}
				}
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
				{
					foreach (string name in key.GetValueNames())
					{
						_values[name] = key.GetValue(name);
					}
				}
			}

			public void Dispose()
			{
				if (_created != null)
				{
					Registry.CurrentUser.DeleteSubKeyTree(_created, false);
					return;
				}
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_path, true))
				{
					foreach (string name in key.GetValueNames())
					{
						key.DeleteValue(name);
					}
					foreach (DictionaryEntry value in _values)
					{
						key.SetValue((string) value.Key, value.Value);
					}
				}
			}
		}
	}
}
