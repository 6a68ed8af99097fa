/*
 * Lets plugins look up a contact, its display name or a user session by login or id.
 */
namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// The contact list.
	/// </summary>
	public interface IUserContainerList
	{
		IUserContainer GetContainerFromLogin(string login);
		string GetPrettyNameFromLogin(string login);
		IUser GetUserFromId(int userID);
		IUser GetUserFromLogin(string login);
	}
}
