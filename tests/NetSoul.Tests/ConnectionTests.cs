using System;
using Selrotia.NetSoul.Core;
using Xunit;

namespace NetSoul.Tests
{
	public class ConnectionTests
	{
		[Fact]
		public void ConnectWithoutServerRaisesConnectionFailed()
		{
			NetSoulClient client = new NetSoulClient();
			client.Configuration.Server = "127.0.0.1";
			client.Configuration.Port = StandIn.FreePort();
			bool failed = false;
			client.ConnectionFailed += delegate { failed = true; };

			client.Connect();

			Assert.True(failed);
			Assert.False(client.IsConnected);
		}
	}
}
