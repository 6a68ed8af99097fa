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
		Socks5,

		/// <summary>
		/// HTTP/1.1 connection; Connect resolves no proxy address for it.
		/// </summary>
		HTTP_1_1
	}
}
