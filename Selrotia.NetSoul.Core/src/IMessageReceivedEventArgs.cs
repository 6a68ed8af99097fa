namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// A message received from a user.
	/// </summary>
	public interface IMessageReceivedEventArgs
	{
		IUser User { get; }
		string Message { get; }
	}
}
