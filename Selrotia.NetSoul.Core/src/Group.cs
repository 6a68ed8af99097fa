/*
 * Holds one group name in a public, writable field.
 */
namespace Selrotia.NetSoul.Core
{
	public class Group
	{
		public string Name;
		public Group(string name)
		{
			Name = name;
		}
	}
}
