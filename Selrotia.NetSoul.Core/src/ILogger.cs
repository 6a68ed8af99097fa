namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Writes to the client's log.
	/// </summary>
	public interface ILogger
	{
		void Debug(string message);
		void Info(string message);
	}
}
