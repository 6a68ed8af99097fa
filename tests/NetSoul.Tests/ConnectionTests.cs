using System;
using System.Net;
using System.Net.Sockets;
using Selrotia.NetSoul.Core;
using Xunit;

namespace NetSoul.Tests
{
	public class ConnectionTests
	{
		[Fact]
		public void ConnectWithoutServerRaisesConnectionFailed()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			NetSoulClient client = new NetSoulClient();
			client.Configuration.Server = "127.0.0.1";
			client.Configuration.Port = port;
			bool failed = false;
			client.ConnectionFailed += delegate { failed = true; };

			client.Connect();

			Assert.True(failed);
			Assert.False(client.IsConnected);
		}
	}
}
