/*
 * Plain record of an address, netmask and description, all public fields.
 */
namespace Selrotia.NetSoul.Core
{
	public class Location
	{
		public string Address;
		public int NetMask;
		public string Description;
	}
}
