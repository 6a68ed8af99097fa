/*
 * Event data that carries a single failure message string, set at construction.
 */
using System;

namespace Selrotia.NetSoul.Core
{
	public class GetUserListFailedEventArgs : EventArgs
	{
		private string _message;

		public GetUserListFailedEventArgs(string message)
		{
			_message = message;
		}
	
		public string Message
		{
			get
			{
				return _message;
			}
		}
	}
}
