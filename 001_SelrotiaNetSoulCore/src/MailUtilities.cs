namespace Selrotia.NetSoul.Core {
	using System;
	using System.Web;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Globalization;

	/// <summary>
	///   Class contains helper methods for dealing with MIME encoded strings.
	/// </summary>
	public sealed class MailUtilities {
		/// <summary>
		/// The groups are greedy, so only one encoded word is decoded, running to the last "?B?" or
		/// "?Q?" and the last "?=". Text before "=?" is dropped.
		/// </summary>
		static Regex regex = new Regex(@"\=\?(?<encoding>.*)\?(?<type>[BQbq])\?(?<body>.*)\?\=(?<trailer>.*)");

		private MailUtilities() {}

		/// <summary>
		///   Returns a unicode string from MIME encoded string
		/// </summary>
		/// <param name="message">The MIME encoded string to convert to unicode.</param>
		/// <returns>Unicode version of input.</returns>
		public static string GetMimeEncodedString(string message) {
			message = HttpUtility.UrlDecode(message);
			Match match = regex.Match(message);
			if (match.Success) {
				try {
					string encoding = match.Groups["encoding"].Value;
					string type = match.Groups["type"].Value.ToLower(CultureInfo.InvariantCulture);
					string body = match.Groups["body"].Value;
					string trailer = match.Groups["trailer"].Value;
					switch (type) {
						case "b":
							byte[] buffer = Convert.FromBase64String(body);
							body = Encoding.GetEncoding(encoding).GetString(buffer);
							break;
						case "q":
							// Q encoding writes bytes as =XX. Turning them into %XX lets UrlDecode
							// rebuild the bytes in the named charset.
							body = body.Replace("=", "%");
							body = HttpUtility.UrlDecode(body, Encoding.GetEncoding(encoding));
							break;
					}
					return body + trailer;
				} catch {
					return message;
				}
			} else {
				return message;
			}
		}
	}
}
