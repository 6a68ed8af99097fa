using System;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Event arguments for a new mail event
	/// </summary>
	public class NewMailEventArgs : EventArgs, INewMailEventArgs
	{
		/// <summary>
		/// Holds the sender of the mail
		/// </summary>
		private string _sender;
		/// <summary>
		/// Holds the subject of the mail
		/// </summary>
		private string _subject;

		/// <summary>
		/// Sender comes before subject in the parameter list. Both are strings, so a swapped call
		/// still compiles.
		/// </summary>
		internal NewMailEventArgs(string sender, string subject)
		{
			_subject = subject;
			_sender = sender;
		}

		/// <summary>
		/// Gets the subject of the mail
		/// </summary>
		public string Subject
		{
			get
			{
				return _subject;
			}
		}

		/// <summary>
		/// Gets the sender of the mail.
		/// </summary>
		public string Sender
		{
			get
			{
				return _sender;
			}
		}
	}
}
