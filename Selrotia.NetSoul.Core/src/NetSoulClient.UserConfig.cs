/*
 * Brings the local contact list and the UserConfig service's copy into line by comparing their UTC
 * timestamps: a newer server copy replaces the local one, a newer local copy is uploaded, and
 * equal times leave both as they are. RefreshContactList runs only after the lock on
 * UserList.SyncRoot is released.
 */
using System;
using System.Net;

using Selrotia.NetSoul.Core.UserConfigService;

namespace Selrotia.NetSoul.Core {
	public sealed partial class NetSoulClient {
		/// <summary>
		/// Fetches this login's contact list from the UserConfig service: a newer server list
		/// replaces ours and the contact list is refreshed, a newer local list is uploaded.
		/// </summary>
		private void AsyncGetUserListFromServer(object state) {
			try {
				_log.Info("Downloading contact list from the server");

				UserConfig userConfig = new UserConfig();
				userConfig.AllowAutoRedirect = true;
				UserList list = null;
				try {
					list = userConfig.GetUserList(Configuration.Login);
				} catch (Exception e) {
					_log.Info(string.Format(_invariant, "Could not get list from the server (1)... ({0})", e.Message));
					_log.Info("Trying without proxy...");
					try {
						// The retry reuses the same service object with an empty proxy; a second
						// failure is reported through OnGetUserListFailed and ends the method.
						userConfig.Proxy = GlobalProxySelection.GetEmptyWebProxy();
						list = userConfig.GetUserList(Configuration.Login);
					} catch (Exception ex) {
						_log.Info(string.Format(_invariant, "Could not get list from the server (2)... ({0})", ex.Message));
						OnGetUserListFailed(ex.Message);
						return;
					}
				}

				DateTime serverUpdate = list.LastUpdate.ToUniversalTime();

				if (serverUpdate > _userListTimeStamp.LastUpdate) {
					_log.Info("Server contact list is newer, using it.");
					// Both lists and the timestamp change inside one lock on UserList.SyncRoot; a
					// null Users or Groups array leaves that list empty.
					lock (UserList.SyncRoot) {
						UserList.Clear();
						if (list.Users != null) {
							foreach (UserInfo info in list.Users) {
								UserList.Add(new UserContainer(info.Login, info.Alias, info.Group));
							}
						}

						Groups.Clear();
						if (list.Groups != null) {
							foreach (GroupInfo info in list.Groups) {
								Groups.Add(new Group(info.Name));
							}
						}

						_userListTimeStamp.LastUpdate = serverUpdate;
					}
					RefreshContactList();
				} else if (serverUpdate < _userListTimeStamp.LastUpdate) {
					_log.Info("Local contact list is newer, uploading it.");
					AsyncUploadUserListToServer(null);
				}
			} catch (Exception e) {
				// Any other exception is only logged with its full text, not rethrown.
				_log.Info(string.Format(_invariant, "GetContactList: {0}", e));
			}
		}
	}
}
