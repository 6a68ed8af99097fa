/*
 * Holds a command's response body, its status line and any exception, and parses the numeric
 * status from that line each time it is read.
 */
using System;
using System.Net.Sockets;
using System.Globalization;

namespace Selrotia.NetSoul.Core
{
	public class CommandResponse
	{
		private string _responseBody;
		private string _responseCodeMessage;
		private Exception _exception;

		public CommandResponse(string responseBody, string responseCodeMessage, Exception exception)
		{
			_exception	= exception;
			_responseBody = responseBody;
			_responseCodeMessage = responseCodeMessage;
		}

		public string ResponseBody
		{
			get
			{
				return _responseBody;
			}
		}

		public string ResponseCodeMessage
		{
			get
			{
				return _responseCodeMessage;
			}
		}

		public int ResponseCode
		{
			get
			{
				// Takes the second space-separated word, so "a 002 b" yields 2; a null message,
				// fewer than two words or a non-numeric word throws.
				string[] words = _responseCodeMessage.Split(' ');
                return Int32.Parse(words[1], CultureInfo.InvariantCulture);
			}
		}

		public Exception Exception
		{
			get
			{
				return _exception;
			}
		}
	}
}
