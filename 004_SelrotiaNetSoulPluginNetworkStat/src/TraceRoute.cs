#region Using directives

using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;

#endregion

namespace Selrotia.NetSoul.Client
{
	/// <summary>
	/// Tells whether a host answers, and how fast.
	/// </summary>
	public class TraceRoute
	{
		/// <summary>
		/// The NetSoul server's port, knocked at when no ICMP echo can be sent.
		/// </summary>
		private const int _port = 4242;

		/// <summary>
		/// Sends one echo request to the host.
		/// </summary>
		/// <returns>The round trip in seconds; negative when the host is unreachable.</returns>
		public double Ping(string host, int timeoutMs)
		{
			try
			{
				PingReply reply = new Ping().Send(host, timeoutMs);
				if (reply.Status != IPStatus.Success)
				{
					return -1;
				}
				return reply.RoundtripTime / 1000.0;
			}
			catch (InvalidOperationException)
			{
				// Mono sends ICMP itself only with root rights, otherwise it runs a ping program; with
				// neither, a TCP connection tells the same: a refusal is an answer too.
				return Connect(host, timeoutMs);
			}
			catch (Exception)
			{
				return -1;
			}
		}

		private double Connect(string host, int timeoutMs)
		{
			Stopwatch watch = Stopwatch.StartNew();
			using (TcpClient client = new TcpClient())
			{
				try
				{
					IAsyncResult result = client.BeginConnect(host, _port, null, null);
					if (!result.AsyncWaitHandle.WaitOne(timeoutMs))
					{
						return -1;
					}
					client.EndConnect(result);
				}
				catch (SocketException e)
				{
					if (e.SocketErrorCode != SocketError.ConnectionRefused)
					{
						return -1;
					}
				}
			}
			return watch.Elapsed.TotalSeconds;
		}
	}
}
