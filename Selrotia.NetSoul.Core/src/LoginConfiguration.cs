using System;
using System.Collections;

using Selrotia.NetSoul.Core;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Encapsulates remote login configuration stylesheet.
	/// </summary>
	public class LoginConfiguration
	{
		/// <summary>
		/// Users collection - required for dispatcher events as they use User objects as parameter holders,
		/// on login we just set them up here so that it doesn't get too big and that the object can be passed around easier.
		/// </summary>
		public UserContainerList Users = new UserContainerList();

		/// <summary>
		/// List of groups.
		/// </summary>
		public ArrayList Groups = new ArrayList();

		/// <summary>
		/// Last update.
		/// </summary>
		public DateTime LastUpdate;
	}
}
