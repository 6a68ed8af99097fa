#region Using directives

using System;
using System.Net.NetworkInformation;

#endregion

namespace Selrotia.NetSoul.Client
{
	/// <summary>
	/// Tells whether a host answers, and how fast.
	/// </summary>
	public class TraceRoute
	{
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
			catch (Exception)
			{
				return -1;
			}
		}
	}
}
