/*
 * Pairs a chat window with the user it belongs to.
 */
using Selrotia.NetSoul.Core;
using NetSoul.Forms;

namespace NetSoul
{
	class ChatWin
	{
		public ChatWin()
		{
		}

		public ChatWindow				Window;
		public User						UserInfo;
	}
}
