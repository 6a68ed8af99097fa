using System.Net;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// One session of a NetSoul user.
	/// </summary>
	public interface IUser
	{
		string Login { get; }
		IPAddress Address { get; }
	}
}
