using System;
using Selrotia.NetSoul.Core;

namespace NetSoul {
	public partial class MessageArgs {
		/// <summary>
		/// Reads a room message of <paramref name="user"/>: "&lt;room guid&gt; &lt;rest&gt;", the rest
		/// being empty when the message is the guid alone (an invitation, a join or a leave).
		/// </summary>
		public MessageArgs(NetSoulClient nsClient, string user, string message) {
			_user = user;
			int space = message.IndexOf(' ');
			if (space < 0) {
				_roomId = new Guid(message);
				_message = String.Empty;
			}
			else {
				_roomId = new Guid(message.Substring(0, space));
				_message = message.Substring(space + 1);
			}
		}
	}
}
