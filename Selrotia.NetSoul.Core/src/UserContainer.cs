using System;
using System.Collections;
using System.Net.Sockets;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Used to handle a group, login and contactList
	/// </summary>
	public class UserContainer : IUserContainer, IEnumerable
	{
		private string _login;
		private string _alias;
		private string _group;
		private ArrayList _contactList = new ArrayList();

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="login"></param>
		/// <param name="alias"></param>
		/// <param name="group"></param>
		public UserContainer(string login, string alias, string group)
		{
			_login = login;
			_group = group;
			_alias = alias;
		}

		public UserContainer()
		{
			_login = "";
			_group = "";
		}

		/// <summary>
		/// Get or sets the login id
		/// </summary>
		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}

		/// <summary>
		/// Gets or sets the login name
		/// </summary>
		public string Alias
		{
			get { return _alias; }
			set { _alias = value; }
		}

		/// <summary>
		/// Gets or sets the group
		/// </summary>
		public string Group
		{
			get { return _group; }
			set { _group = value; }
		}

		public User this[int index]
		{
			get { return _contactList[index] as User; }
		}

		/// <summary>
		/// Method to add a user to the contactList
		/// </summary>
		/// <param name="user"></param>
		public void Add(User user)
		{
			_contactList.Add(user);
		}

		/// <summary>
		/// Method to remove a user from the contactList
		/// </summary>
		/// <param name="user"></param>
		public void Remove(User user)
		{
			_contactList.Remove(user);
		}


		public void RemoveId(int id)
		{
			foreach( User user in _contactList )
			{
				if( user.UserId == id )
				{
					_contactList.Remove(user);
					return;
				}
			}
		}
		/// <summary>
		/// Counts the amount of contactLists
		/// </summary>
		public int Count
		{
			get	{ return _contactList.Count; }
		}

		public void Clear()
		{
			_contactList.Clear();
		}

		/// <summary>
		/// Method to enumerate the contactLists
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return _contactList.GetEnumerator();
		}

		/// <summary>
		/// Gets the most significant user
		/// </summary>
		public User MostSignificantUser
		{
			get
			{
				User mostSignificantUser = null;

				DateTime lastSeenDate = new DateTime();
				
				foreach( User user in this )
				{
					// Its the most significant user, return him immediatly
					if( user.State == "actif" )
						return user;
				
					if( lastSeenDate < user.Time )
					{
						lastSeenDate = user.Time;
						mostSignificantUser = user;
					}
				}

				return mostSignificantUser;
			}
		}

		/// <summary>
		/// Gets a bool indicating if their is only users supporting unicode.
		/// </summary>
		public bool SupportsUnicode
		{
			get
			{
				foreach( User user in _contactList )
				{
					if( !user.SupportsUnicode )
						return false;
				}

				// If we are here, it means all users are supporting unicode
				return true;
			}
		}
	}
}
