namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// A custom user message.
	/// </summary>
	public interface ICustomUserMessageEventArgs
	{
		string User { get; }
		string Message { get; }
	}
}
