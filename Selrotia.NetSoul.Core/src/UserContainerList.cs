using System.Collections;
using System.Text;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Used to handle list of user containers.
	/// </summary>
	public class UserContainerList : IUserContainerList, IEnumerable
	{
		private ArrayList _userContainers = new ArrayList();

		/// <summary>
		/// constructor
		/// </summary>
		public UserContainerList()
		{
		}

		public object SyncRoot
		{
			get { return _userContainers.SyncRoot; }
		}

		/// <summary>
		/// Method to add a user container into the list
		/// </summary>
		/// <param name="container"></param>
		public void Add(UserContainer container)
		{
			lock(SyncRoot)
			{
				if(GetContainerFromLogin(container.Login) == null)
					_userContainers.Add(container);
			}
		}

		/// <summary>
		/// Method to remove a user container from the list
		/// </summary>
		/// <param name="container"></param>
		public void Remove(UserContainer container)
		{
			lock(SyncRoot)
			{
				_userContainers.Remove(container);
			}
		}

		/// <summary>
		/// Method to get a user container from the login Id
		/// </summary>
		/// <param name="login"></param>
		/// <returns></returns>
		public UserContainer GetContainerFromLogin(string login)
		{
			lock(SyncRoot)
			{
				foreach(UserContainer container in _userContainers)
				{
					if(container.Login == login)
						return container;
				}
				return null;
			}
		}

		/// <summary>
		/// Method to get the alias of a login, or the login itself if unknown
		/// </summary>
		/// <param name="login"></param>
		/// <returns></returns>
		public string GetPrettyNameFromLogin(string login)
		{
			lock(SyncRoot)
			{
				UserContainer container = GetContainerFromLogin(login);
				return (container != null) ? container.Alias : login;
			}
		}

		/// <summary>
		/// Method to get a user from its user id
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		public User GetUserFromId(int userId)
		{
			lock(SyncRoot)
			{
				foreach(UserContainer container in _userContainers)
				{
					foreach(User user in container)
					{
						if( user.UserId == userId )
							return user;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Method to get a user from its login
		/// </summary>
		/// <param name="login"></param>
		/// <returns></returns>
		public User GetUserFromLogin(string login)
		{
			lock(SyncRoot)
			{
				foreach(UserContainer container in _userContainers)
				{
					foreach(User user in container)
					{
						if( user.Login == login )
							return user;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Debug method
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder strBuild = new StringBuilder();
			int counter = 0;
			foreach(UserContainer container in _userContainers)
			{
				strBuild.Append(container.Login);
				if(counter < _userContainers.Count -1)
				{
					strBuild.Append(",");
				}
				counter++;
			}
			return strBuild.ToString();
		}

		/// <summary>
		/// Counts the amount of userContainers
		/// </summary>
		public int Count
		{
			get	{ return _userContainers.Count; }
		}

		/// <summary>
		/// Method to enumerate the userContainers
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return _userContainers.GetEnumerator();
		}

		/// <summary>
		/// Method to clear all 
		/// </summary>
		public void Clear()
		{
			lock(SyncRoot)
			{
				_userContainers.Clear();
			}
		}
		#region IUserContainerList Implementation
		IUserContainer IUserContainerList.GetContainerFromLogin(string login)
		{
			return GetContainerFromLogin(login);
		}

		string IUserContainerList.GetPrettyNameFromLogin(string login)
		{
			return GetPrettyNameFromLogin(login);
		}

		IUser IUserContainerList.GetUserFromId(int userID)
		{
			return GetUserFromId(userID);
		}

		IUser IUserContainerList.GetUserFromLogin(string login)
		{
			return GetUserFromLogin(login);
		}
		#endregion
	}
}
