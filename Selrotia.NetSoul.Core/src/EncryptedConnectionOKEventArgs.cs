using System;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Event Arguments for the encrypted connection OK event
	/// </summary>
	public class EncryptedConnectionOKEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the User
		/// </summary>
		private string _User;

		/// <summary>
		/// Only this library can build these args, and the user string is kept unchanged.
		/// </summary>
		internal EncryptedConnectionOKEventArgs(string User)
		{
			_User = User;
		}

		/// <summary>
		/// Gets the User
		/// </summary>
		public string User
		{
			get
			{
				return _User;
			}
		}
	}
}
