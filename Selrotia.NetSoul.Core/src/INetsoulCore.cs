using System;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// The NetSoul client as the plugins see it.
	/// </summary>
	public interface INetsoulCore
	{
		event EventHandler NewMail;
		event EventHandler MessageReceived;

		IConfiguration Configuration { get; }
		IUserContainerList UserList { get; }

		IUser[] GetUserList(string filter);
		IAsyncResult BeginGetUserList(string filter, AsyncCallback callback, object state);
		IUser[] EndGetUserList(IAsyncResult result);
	}
}
