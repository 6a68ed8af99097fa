namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// A contact: a login with its alias and group.
	/// </summary>
	public interface IUserContainer
	{
		string Login { get; }
		string Alias { get; }
		string Group { get; }
	}
}
