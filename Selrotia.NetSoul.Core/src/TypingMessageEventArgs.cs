using System;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Event args for a general typing action event
	/// </summary>
	public class TypingMessageEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the user sending this message
		/// </summary>
		private string _user;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="user">user sending the typing message</param>
		internal TypingMessageEventArgs(string user)
		{
			// The typing event carries only its sender and no message text.
			_user = user;
		}

		/// <summary>
		/// Gets the user of the event
		/// </summary>
		public string User
		{
			get
			{
				return _user;
			}
		}


	}
}
