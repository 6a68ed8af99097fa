using System;
using System.Globalization;
using System.Text;
using System.Web;
using System.Security.Cryptography;


namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// Various commonly used utilities, all static and non-instanceable.
	/// </summary>
	public sealed class Utils
	{
		/// <summary>
		/// Invariant culture - never changes.
		/// </summary>
		static readonly CultureInfo _invariant=CultureInfo.InvariantCulture;

		/// <summary>
		/// Private constructor, cannot instance this class.
		/// </summary>
		Utils()
		{
		}

		/// <summary>
		/// Formats a string the culture-invariant way.
		/// </summary>
		/// <param name="format">Format string.</param>
		/// <param name="values">Values to format into the string.</param>
		/// <returns>Formatted string.</returns>
		public static string FormatInvariant(string format, params object[] values)
		{
			return string.Format(_invariant, format, values);
		}

		/// <summary>
		/// Returns a 13:49:12 time-like string from timespan. Much nicer than span.ToString();
		/// NOTE: Does not work for days.
		/// </summary>
		/// <param name="span">Time span to format.</param>
		/// <returns>Formatted time span.</returns>
		public static string TimeSpanToFancyString(TimeSpan span)
		{
			// Intended to be converted from 13:01:10.9999758 or similar:
			string fancy=span.ToString();

			// If there's a dot (precision separator):
			int index=fancy.LastIndexOf(".");
			// With no dot, the string is returned whole; a span of one day or more keeps a leading
			// "d." prefix, for example 1.02:03:04.
			if(index!=-1)
			{
				// 13:01:10.9999758: remove .9999758
				// Intended to cut off "precision" values greater than seconds.
				fancy=fancy.Substring(0, index);
			}

			return fancy;
		}

		/// <summary>
		/// Capitalizes a string like #3: "foo bar abc 123" -> "Foo Bar Abc 123"
		/// </summary>
		/// <param name="value">String to capitalize.</param>
		/// <returns>Capitalized string.</returns>
		public static string Capitalize(string value)
		{
			// Runs of spaces produce empty parts, which are kept as spaces, so "a  b" becomes "A
			// B".
			string[] parts=value.Split(' ');

			StringBuilder builder=new StringBuilder();
			int i=0;

			foreach(string part in parts)
			{
				// Foo foo; Bar bar; Abc abc; 123
				if(part.Length>0)
					builder.AppendFormat("{0}{1}", part.Substring(0, 1).ToUpper(), part.Substring(1).ToLower());

				// Not last time - add space
				if(i!=parts.Length-1)
					builder.Append(" ");
				// i tracks the position so no trailing space is added after the last part.
				i++;
			}

			return builder.ToString();
		}

		/// <summary>
		/// Encodes the string to MD5 hash.
		/// </summary>
		/// <param name="s">String to hash.</param>
		/// <returns>String hash.</returns>
		public static string MD5Hash(string s)
		{
			MD5 hash=MD5.Create();
			// ASCII encoding turns any non-ASCII character into '?' before hashing; the output is
			// 32 lowercase hex digits.
			byte[] bytes=hash.ComputeHash(Encoding.ASCII.GetBytes(s));
			StringBuilder builder=new StringBuilder();
			foreach(byte b in bytes)
				builder.Append(b.ToString("x2", _invariant));

			return builder.ToString();
		}

		/// <summary>
		/// Encodes with the default code page, not UTF-8.
		/// </summary>
		public static string EncodeNSString(string message)
		{
			return EncodeNSString(message, false);
		}

		/// <summary>
		/// Encodes the specified string to valid NsString.
		/// </summary>
		/// <param name="message">String to encode.</param>
		/// <param name="utf8">Whether to encode as UTF-8 rather than the default code page.</param>
		/// <returns>Encoded string.</returns>
		public static string EncodeNSString(string message, bool utf8)
		{
			// workaround:
			// http://discuss.develop.com/archives/wa.exe?A2=ind0405&L=DOTNET-CLR&P=R31935
			Encoding enc=utf8 ? Encoding.UTF8 : Encoding.Default;

			message=HttpUtility.UrlEncode(message, enc);
			// UrlEncode leaves space as '+' and leaves !()'* as they are; these are rewritten as
			// percent escapes, so "a b!" becomes "a%20b%21".
			message=message.Replace("+", "%20");
			message=message.Replace("!", "%21");
			message=message.Replace("(", "%28");
			message=message.Replace("'", "%27");
			message=message.Replace(")", "%29");
			message=message.Replace("*", "%2A");


			return message;
		}

		/// <summary>
		/// Decodes the specified NsString.
		/// </summary>
		/// <param name="message">String to decode.</param>
		/// <returns>Decoded string.</returns>
		public static string DecodeNSString(string message)
		{
			// Cannot throw exceptions that would break handling of incoming packets if unicode isn't imlemented correctly.
			// Try strict UTF-8 first and fall back to the default code page.
			UTF8Encoding utf=new UTF8Encoding(false, true);
			// The strict decoder throws on invalid UTF-8 bytes, and in that case the text is
			// decoded again with the default code page.
			try{message=HttpUtility.UrlDecode(message, utf);}
			catch{message=HttpUtility.UrlDecode(message, Encoding.Default);}
			// The two-character sequence backslash-n becomes a CRLF line break.
			message=message.Replace("\\n", "\r\n");

			return message;
		}
	}
}
