/*
 * Checks the core client's connection handling without the main window. It tries a port with
 * nothing listening, then uses a small TCP listener on a pool thread. The listener greets the
 * connector and drops it mid-command, or the connector cannot send at all; either way the pending
 * command must still complete.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Selrotia.NetSoul.Core;
using Xunit;
using static NetSoul.Tests.Helpers;

namespace NetSoul.Tests
{
	public class ConnectionTests
	{
		[Fact]
		public void ConnectWithoutServerRaisesConnectionFailed()
		{
			NetSoulClient client = new NetSoulClient();
			client.Configuration.Server = "127.0.0.1";
			// The assert directly after Connect expects ConnectionFailed to be raised before
			// Connect returns.
			client.Configuration.Port = StandIn.FreePort();
			bool failed = false;
			client.ConnectionFailed += delegate { failed = true; };

			client.Connect();

			Assert.True(failed);
			Assert.False(client.IsConnected);
		}

		[Fact]
		public void CommandEndsWhenTheConnectionBreaks()
		{
			// A server that greets, reads a command and closes; it stays open if the client closes.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			ManualResetEvent done = new ManualResetEvent(false);
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					// Two connections are served, one per connector below. When ReadLine returns
					// null the client has closed, and the thread blocks on done until finally sets
					// it.
					for (int i = 0; i < 2; i++)
					{
						using (TcpClient peer = listener.AcceptTcpClient())
						{
							new StreamWriter(peer.GetStream()) { AutoFlush = true }.WriteLine("salut 1 hash 127.0.0.1 1 1");
							if (new StreamReader(peer.GetStream()).ReadLine() == null)
							{
								done.WaitOne();
							}
						}
					}
				}
				catch (SocketException)
				{
					// The test failed before the second connection.
				}
			});
			try
			{
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				using (NetSoulConnector connector = new NetSoulConnector("127.0.0.1", port))
				{
					// The server drops the connection while the reply is awaited.
					Assert.True(connector.BeginExecuteCommand("list_users", null, null).AsyncWaitHandle.WaitOne(10000));
				}
				using (NetSoulConnector connector = new NetSoulConnector("127.0.0.1", port))
				{
					// The command cannot be written.
					((TcpClient)Field(connector, "_client")).Client.Shutdown(SocketShutdown.Send);
					IAsyncResult result = connector.BeginExecuteCommand("list_users", null, null);
					Assert.True(result.AsyncWaitHandle.WaitOne(10000));
					Assert.NotNull(connector.EndExecuteCommand(result).Exception);
				}
			}
			finally
			{
				done.Set();
				listener.Stop();
			}
		}
	}
}
