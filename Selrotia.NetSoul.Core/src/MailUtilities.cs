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
		/// One encoded word, with the white space that separates it from a following one; the
		/// text before, between and after the words is kept as it is.
		/// </summary>
		static Regex regex = new Regex(@"\=\?(?<encoding>[^?]*)\?(?<type>[BQbq])\?(?<body>[^?]*)\?\=(\s+(?=\=\?))?");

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
					StringBuilder decoded = new StringBuilder();
					int trailer = 0;
					for (; match.Success; match = match.NextMatch()) {
						string encoding = match.Groups["encoding"].Value;
						string type = match.Groups["type"].Value.ToLower(CultureInfo.InvariantCulture);
						string body = match.Groups["body"].Value;
						switch (type) {
							case "b":
								byte[] buffer = Convert.FromBase64String(body);
								body = Encoding.GetEncoding(encoding).GetString(buffer);
								break;
							case "q":
								// Q encoding writes bytes as =XX and a space as _. Turning them into %XX
								// lets UrlDecode rebuild the bytes in the named charset.
								body = body.Replace("_", " ");
								body = body.Replace("=", "%");
								body = HttpUtility.UrlDecode(body, Encoding.GetEncoding(encoding));
								break;
						}
						decoded.Append(message, trailer, match.Index - trailer).Append(body);
						trailer = match.Index + match.Length;
					}
					return decoded.Append(message, trailer, message.Length - trailer).ToString();
				} catch {
					return message;
				}
			} else {
				return message;
			}
		}
	}
}
