namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// The state the client sends to the server.
	/// </summary>
	public enum nsState
	{
		Active,
		Away,
		Locked
	}
}
