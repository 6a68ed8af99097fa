namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// A new mail notice.
	/// </summary>
	public interface INewMailEventArgs
	{
		string Sender { get; }
		string Subject { get; }
	}
}
