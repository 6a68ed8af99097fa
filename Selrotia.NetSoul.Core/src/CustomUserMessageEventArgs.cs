using System;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Event args for a custom user message event
	/// </summary>
	public class CustomUserMessageEventArgs : EventArgs, ICustomUserMessageEventArgs
	{
		/// <summary>
		/// Holds the user sending this message
		/// </summary>
		private string _user;
		/// <summary>
		/// Holds the user message
		/// </summary>
		private string _message;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="user">user sending the message</param>
		internal CustomUserMessageEventArgs(string user, string message)
		{
			// The user name is kept as received. Only the message text is decoded.
			_user = user;

			// On decode le message avant l'envoi (ns bien ;p)
			_message = Utils.DecodeNSString(message);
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

		/// <summary>
		/// Gets the message of the event
		/// </summary>
		public string Message
		{
			get
			{
				return _message;
			}
		}
	}
}
