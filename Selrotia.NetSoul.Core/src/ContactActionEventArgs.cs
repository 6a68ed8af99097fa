using System;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Event args for a general contact action event
	/// </summary>
	public class ContactActionEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the user container
		/// </summary>
		private UserContainer _container;
		/// <summary>
		/// Holds and user id
		/// </summary>
		private int _userID;
		/// <summary>
		/// Holds the user state
		/// </summary>
		private string _oldState;

		/// <summary>
		/// The old state comes before the user id, unlike the field order. Both are stored exactly
		/// as passed.
		/// </summary>
		internal ContactActionEventArgs(UserContainer container,string OldState, int userID)
		{
			_container = container;
			_userID  = userID;
			_oldState = OldState;
		}

		/// <summary>
		/// Gets the user of the event
		/// </summary>
		public UserContainer User
		{
			get
			{
				return _container;
			}
		}

		/// <summary>
		/// Gets the old state of the event
		/// </summary>
		public string OldState
		{
			get
			{
				return _oldState;
			}
		}

		/// <summary>
		/// Gets the userID of the event
		/// </summary>
		public int UserID
		{
			get
			{
				return _userID;
			}
		}
	}
}
