using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// The tests share windows, the registry, the web proxy setting and the file transfer port.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NetSoul.Tests
{
	/// <summary>
	/// Runs a stand-in program from stubs/ (copied beside the tests) on a free loopback port
	/// for the length of a test.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		private readonly Process _process;

		public readonly int Port;

		public StandIn(string exeName, params string[] extraArguments)
		{
			Port = FreePort();
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName);
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " " + string.Join(" ", extraArguments));
			info.UseShellExecute = false;
			_process = Process.Start(info);

			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", Port))
					{
						return;
					}
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			Dispose();
			throw new InvalidOperationException(exeName + " did not start.");
		}

		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose()
		{
			if (!_process.HasExited)
			{
				_process.Kill();
			}
			_process.WaitForExit();
		}
	}
}
