namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// The connection settings as the plugins see them.
	/// </summary>
	public interface IConfiguration
	{
		string Login { get; }
	}
}
