using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NetSoul.Forms;
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI;
using Xunit;
using static NetSoul.Tests.Helpers;

namespace NetSoul.Tests
{
	/// <summary>
	/// The plugins' jobs, as the main window loads them from the Plugins folder beside the
	/// tests.
	/// </summary>
	public class PluginTests
	{
		/// <summary>
		/// Waits until what the window was asked to do before now has run on its thread.
		/// </summary>
		private static void Drain(Control form)
		{
			bool drained = false;
			form.BeginInvoke(new MethodInvoker(delegate { drained = true; }));
			Pump(delegate { return drained; });
		}

		/// <summary>
		/// Whether a window shows a label holding the text.
		/// </summary>
		private static bool Shown(string text)
		{
			foreach (Form form in OpenForms())
			{
				foreach (Control control in form.Controls)
				{
					if (control is Label && control.Text.IndexOf(text) >= 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		[Fact]
		public void PluginsMenuListsTheThreePlugins()
		{
			MainForm form = Start(null, "alice_a", "");
			ArrayList texts = new ArrayList();
			foreach (ToolStripItem item in ((ToolStripMenuItem)Field(form, "menuItemPlugins")).DropDownItems)
			{
				texts.Add(item.Text);
			}
			Exit(form);

			texts.Sort();
			Assert.Equal(new object[] { "Event Notifier Plugin", "File Transfert Plugin", "Network status plugin" }, texts.ToArray());
		}

		[Fact]
		public void MailAndMessagesShowANoticeUntilTurnedOff()
		{
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			using (NetSoulClient alice = LogIn(server, "alice_a", "alice-pass"))
			{
				MainForm form = Start(server, "bob_b", "bob-pass");
				try
				{
					SendMailNotice(server, "bob_b", "carol@mail.example", "First%20mail");
					Pump(delegate { return Shown("First mail"); });
					alice.SendMessage("bob_b", "First message", false);
					Pump(delegate { return Shown("First message"); });

					// Plugins > Event Notifier Plugin: both kinds turned off.
					Answer("EventNotifier", delegate(Form settings)
					{
						((CheckBox)Field(settings, "checkBoxMail")).Checked = false;
						((CheckBox)Field(settings, "checkBoxMessage")).Checked = false;
						Click(settings, "buttonClose");
					});
					foreach (ToolStripItem item in ((ToolStripMenuItem)Field(form, "menuItemPlugins")).DropDownItems)
					{
						if (item.Text == "Event Notifier Plugin")
						{
							item.PerformClick();
						}
					}

					int events = 0;
					form.NsClient.NewMail += delegate { events++; };
					form.NsClient.MessageReceived += delegate { events++; };
					SendMailNotice(server, "bob_b", "carol@mail.example", "Second%20mail");
					alice.SendMessage("bob_b", "Second message", false);
					Pump(delegate { return events == 2; });
					Drain(form);
					Assert.False(Shown("Second mail"));
					Assert.False(Shown("Second message"));
				}
				finally
				{
					Exit(form);
				}
			}
		}

		[Fact]
		public void FileSentToAContactArrivesWholeWithProgress()
		{
			string name = Guid.NewGuid() + ".bin";
			string source = Path.Combine(Path.GetTempPath(), name);
			string received = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dotnetSoul", "Received files", name);
			byte[] content = new byte[200000];
			new Random().NextBytes(content);
			File.WriteAllBytes(source, content);
			// Only one program on a machine receives: no other may hold the port.
			TcpListener free = new TcpListener(IPAddress.Any, 4243);
			free.Start();
			free.Stop();
			using (StandIn server = new StandIn("NetSoulServer.exe"))
			{
				// The first window holds port 4243: the file is sent to it.
				MainForm bob = Start(server, "bob_b", "bob-pass");
				MainForm alice = Start(server, "alice_a", "alice-pass");
				try
				{
					alice.NsClient.UserList.Add(new UserContainer("bob_b", "bob_b", ""));
					alice.NsClient.RefreshContactList();
					TreeListControl contacts = (TreeListControl)Field(Field(alice, "userList"), "viewControl");
					Pump(delegate { return alice.NsClient.UserList.GetContainerFromLogin("bob_b").Count == 1 && contacts.Nodes.Count == 1; });

					// Right-click on the contact (row 1, under its group), then "Send file...".
					MouseEventArgs right = new MouseEventArgs(MouseButtons.Right, 1, 40, 27, 0);
					typeof(Control).GetMethod("OnMouseDown", Members).Invoke(contacts, new object[] { right });
					typeof(Control).GetMethod("OnMouseUp", Members).Invoke(contacts, new object[] { right });
					((ToolStripItem)Field(alice, "menuItemSendFile")).PerformClick();
					Form send = OpenForm("Send a file to bob_b");
					((TextBox)Field(send, "textBoxFile")).Text = source;
					Click(send, "buttonSend");

					// The receiving side asks with a message box on its own thread, then shows the
					// progress on another: they are answered on their threads, and this one draws
					// nothing meanwhile (Mono's GDI+ is not safe to draw from two threads at once).
					Pump(delegate { return OpenForm("File") != null; }, false);
					Form ask = OpenForm("File");
					ask.Invoke(new MethodInvoker(delegate { ask.DialogResult = DialogResult.Yes; }));
					Pump(delegate { return OpenForm("FileReceiveDialog") != null; }, false);
					Form progress = OpenForm("FileReceiveDialog");
					Label done = (Label)Field(progress, "labelProgress");
					Pump(delegate { return done.Text == "Done: 200000 bytes."; }, false);
					progress.Invoke(new MethodInvoker(progress.Close));
					Pump(delegate { return OpenForm("FileReceiveDialog") == null; }, false);

					Label sent = (Label)Field(send, "labelProgress");
					Pump(delegate { return sent.Text == "Sent."; });
					Assert.Equal(content, File.ReadAllBytes(received));

					// Another contact's file is asked about first, and alice's waits for its turn: it
					// is gone when accepted, so it fails. A third stops halfway, which ends its
					// transfer. One window of bob's is open at a time.
					Func<string, TcpClient> other = delegate(string file)
					{
						TcpClient peer = new TcpClient("127.0.0.1", 4243);
						peer.ReceiveTimeout = 10000;
						BinaryWriter writer = new BinaryWriter(peer.GetStream());
						foreach (string text in new string[] { "carol_c", file })
						{
							writer.Write(text.Length);
							writer.Write(Encoding.ASCII.GetBytes(text));
						}
						return peer;
					};
					Action<DialogResult> reply = delegate(DialogResult result)
					{
						Form asked = ask;
						Pump(delegate { return OpenForm("File") != null && OpenForm("File") != asked; }, false);
						ask = OpenForm("File");
						ask.Invoke(new MethodInvoker(delegate { ask.DialogResult = result; }));
					};
					MethodInvoker closeProgress = delegate
					{
						Pump(delegate { progress = OpenForm("FileReceiveDialog"); return progress != null && ((Label)Field(progress, "labelProgress")).Text.EndsWith("bytes"); }, false);
						progress.Invoke(new MethodInvoker(progress.Close));
						Pump(delegate { return OpenForm("FileReceiveDialog") == null; }, false);
					};
					using (TcpClient carol = other("carol-" + name))
					{
						Pump(delegate { return OpenForm("File") != null && OpenForm("File") != ask; }, false);
						// Bob's box disables every window of this process, alice's too: her click is
						// made as her own program would take it.
						File.WriteAllBytes(source, content);
						typeof(Control).GetMethod("OnClick", Members).Invoke(Field(send, "buttonSend"), new object[] { EventArgs.Empty });
						Thread.Sleep(500);
						File.Delete(source);
						reply(DialogResult.No);
						Assert.Equal(0, new BinaryReader(carol.GetStream()).ReadInt32());
					}
					reply(DialogResult.Yes);
					closeProgress();
					using (TcpClient half = other("half-" + name))
					{
						reply(DialogResult.Yes);
						Assert.Equal(1, new BinaryReader(half.GetStream()).ReadInt32());
						new BinaryWriter(half.GetStream()).Write(10);
						half.GetStream().Write(new byte[5], 0, 5);
					}
					Pump(delegate { return File.Exists(Path.Combine(Path.GetDirectoryName(received), "half-" + name + ":Zone.Identifier")); }, false);
					closeProgress();
					Pump(delegate { return sent.Text == "Failed."; });
					send.Close();
				}
				finally
				{
					Exit(alice);
					Exit(bob);
					File.Delete(source);
					foreach (string file in Directory.GetFiles(Path.GetDirectoryName(received), "*" + name + "*"))
					{
						File.Delete(file);
					}
				}
			}
		}

		[Fact]
		public void NetworkStatusTellsWhetherTheHostSetAnswers()
		{
			MainForm form = Start(null, "alice_a", "");
			try
			{
				StatusBar bar = (StatusBar)Field(form, "statusBar");
				StatusBarPanel item = bar.Panels[bar.Panels.Count - 1];
				MethodInfo panelClick = typeof(StatusBar).GetMethod("OnPanelClick", Members);

				string[] hosts = { "127.0.0.1", "no-such-host.invalid" };
				string[] states = { "reachable. (", "unreachable." };
				for (int i = 0; i < hosts.Length; i++)
				{
					string host = hosts[i];
					Answer("HostConfigurationForm", delegate(Form config)
					{
						((TextBox)Field(config, "textBoxHostname")).Text = host;
						Click(config, "buttonApply");
					});
					panelClick.Invoke(bar, new object[] { new StatusBarPanelClickEventArgs(item, MouseButtons.Left, 1, 0, 0) });
					Pump(delegate { return item.ToolTipText.StartsWith("Host " + host + " is "); });
					Assert.StartsWith("Host " + host + " is " + states[i], item.ToolTipText);
				}
			}
			finally
			{
				Exit(form);
			}
		}
	}
}
