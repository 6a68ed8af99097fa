namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Proxy transfer method.
	/// </summary>
	public enum ConnectMethod
	{
		/// <summary>
		/// Direct connect.
		/// </summary>
		Direct,
		
		/// <summary>
		/// SOCKS5 connect signal is sent through a proxy socket.
		/// </summary>
		Socks5
	}
}
