using System;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Message received event argument class
	/// </summary>
	public class MessageReceivedEventArgs : EventArgs, IMessageReceivedEventArgs
	{
		/// <summary>
		/// Holds the sender of the event
		/// </summary>
		private User _user;
		/// <summary>
		/// Holds the message of the event
		/// </summary>
		private string _message;
		/// <summary>
		/// Holds the encrypted flag of the event
		/// </summary>
		private bool   _encrypted;

		/// <summary>
		/// The message is stored exactly as passed, with no decoding here. The encrypted flag only
		/// records what the caller reported.
		/// </summary>
		internal MessageReceivedEventArgs(User user, string message, bool encrypted)
		{
			_user    = user;
			_message = message;
			_encrypted = encrypted;
		}

		/// <summary>
		/// Gets the sender of the event
		/// </summary>
		public User User
		{
			get
			{
				return _user;
			}
		}

		/// <summary>
		/// The interface view returns the same object, typed as IUser. The public User property
		/// exposes the concrete type.
		/// </summary>
		IUser IMessageReceivedEventArgs.User
		{
			get { return _user; }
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

		/// <summary>
		/// Gets the encrypted flag of the event
		/// </summary>
		public bool Encrypted
		{
			get
			{
				return _encrypted;
			}
		}
	}
}
