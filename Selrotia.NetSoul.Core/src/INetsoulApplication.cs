namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// What the program hands to its plugins.
	/// </summary>
	public interface INetsoulApplication
	{
		INetsoulCore Core { get; }
		IUserInterface UserInterface { get; }
	}
}
