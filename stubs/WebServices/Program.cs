// Stand-in for the project's web services, which the code calls by fixed URL: the UserConfig
// SOAP service, locations.xml, the photo service, the update feed and its files, and the
// UserSupportService SOAP service. It is an HTTP proxy on 127.0.0.1:<port> (first argument):
// point http_proxy at it and it answers those URLs itself, from the files of its data folder.
// The update host is reached over HTTPS (CONNECT): the stand-in answers it with its own
// certificate, data/updates.pfx, which it has this user's Mono trust (cert-sync --user).
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;

namespace WebServices
{
	/// <summary>
	/// One HTTP/1.1 request and its answer; the connection is closed after each answer.
	/// </summary>
	internal sealed class Exchange
	{
		public Uri Url;
		public Hashtable Headers = new Hashtable(StringComparer.OrdinalIgnoreCase);
		public byte[] Body = new byte[0];

		public int Status = 200;
		public string ContentType = "text/xml; charset=utf-8";
		public byte[] Answer = new byte[0];

		public void AnswerText(string text)
		{
			Answer = Encoding.UTF8.GetBytes(text);
		}
	}

	internal static class Program
	{
		const string UserConfigNs = "http://www.messaging.example/ns";
		const string SupportNs = "http://www.netsoul.example/netsoul";
		const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		const string UpdatesRoot = "updates.example/netsoul/dotnetsoul/";

		static readonly object _dataLock = new object();
		static string _data;
		static X509Certificate2 _certificate;

		static void Main(string[] args)
		{
			_data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			_certificate = new X509Certificate2(Path.Combine(_data, "updates.pfx"), "");
			ProcessStartInfo trust = new ProcessStartInfo("cert-sync", "--quiet --user \"" + Path.Combine(_data, "updates.pem") + "\"");
			trust.UseShellExecute = false;
			Process.Start(trust).WaitForExit();
			TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0], CultureInfo.InvariantCulture));
			listener.Start();
			Console.WriteLine("Web services stand-in on 127.0.0.1:{0}, data in {1}", args[0], _data);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				ThreadPool.QueueUserWorkItem(new WaitCallback(Serve), client);
			}
		}

		static void Serve(object state)
		{
			using (TcpClient client = (TcpClient)state)
			{
				try
				{
					Stream stream = client.GetStream();
					string line = ReadLine(stream);
					string scheme = "http://";
					if (line.StartsWith("CONNECT "))
					{
						// HTTPS through the proxy: the request comes inside TLS, on the stand-in's certificate.
						while (ReadLine(stream).Length > 0)
						{
						}
						byte[] established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
						stream.Write(established, 0, established.Length);
						SslStream tls = new SslStream(stream);
						tls.AuthenticateAsServer(_certificate);
						stream = tls;
						line = ReadLine(stream);
						scheme = "https://";
					}
					Exchange exchange = ReadRequest(stream, line, scheme);
					if (exchange == null)
					{
						return;
					}
					try
					{
						lock (_dataLock)
						{
							Route(exchange);
						}
					}
					catch (Exception e)
					{
						exchange.Status = 500;
						exchange.ContentType = "text/plain";
						exchange.AnswerText(e.Message);
					}
					Console.WriteLine("{0} -> {1}", exchange.Url, exchange.Status);
					string head = string.Format(CultureInfo.InvariantCulture, "HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
						exchange.Status, exchange.Status == 200 ? "OK" : "Error", exchange.ContentType, exchange.Answer.Length);
					byte[] headBytes = Encoding.ASCII.GetBytes(head);
					stream.Write(headBytes, 0, headBytes.Length);
					stream.Write(exchange.Answer, 0, exchange.Answer.Length);
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}
			}
		}

		/// <summary>
		/// Reads what follows the request line (absolute form from a proxy client, or a path with
		/// a Host header, on the scheme given): the headers and a Content-Length body.
		/// </summary>
		static Exchange ReadRequest(Stream stream, string line, string scheme)
		{
			if (string.IsNullOrEmpty(line))
			{
				return null;
			}
			Exchange exchange = new Exchange();
			string target = line.Split(' ')[1];
			while ((line = ReadLine(stream)).Length > 0)
			{
				int colon = line.IndexOf(':');
				exchange.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
			}
			exchange.Url = target.StartsWith("/") ? new Uri(scheme + exchange.Headers["Host"] + target) : new Uri(target);

			// A request body sent with Transfer-Encoding: chunked and no Content-Length is left
			// unread here and taken as empty, unlike an HTTP/1.1 server, which must decode chunked
			// request bodies.
			if (exchange.Headers.ContainsKey("Content-Length"))
			{
				if (("" + exchange.Headers["Expect"]).ToLowerInvariant() == "100-continue")
				{
					byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
					stream.Write(go, 0, go.Length);
				}
				exchange.Body = new byte[int.Parse((string)exchange.Headers["Content-Length"], CultureInfo.InvariantCulture)];
				int read = 0;
				while (read < exchange.Body.Length)
				{
					int n = stream.Read(exchange.Body, read, exchange.Body.Length - read);
					if (n == 0)
					{
						return null;
					}
					read += n;
				}
			}
			return exchange;
		}

		static string ReadLine(Stream stream)
		{
			StringBuilder line = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) != -1 && b != '\n')
			{
				if (b != '\r')
				{
					line.Append((char)b);
				}
			}
			return line.ToString();
		}

		static void Route(Exchange exchange)
		{
			string where = exchange.Url.Host + exchange.Url.AbsolutePath;
			if (where.StartsWith(UpdatesRoot) && exchange.Url.Scheme != Uri.UriSchemeHttps)
			{
				// The update host answers over HTTPS only.
				exchange.Status = 404;
				return;
			}
			switch (where)
			{
				case "service.messaging.example/ns/UserConfig.asmx":
					UserConfig(exchange);
					break;
				case "locations.example/netsoul/locations.xml":
					SendFile(exchange, Path.Combine(_data, "locations.xml"), "text/xml");
					break;
				case "www.school.example/intra/photo.php":
					Photo(exchange);
					break;
				case UpdatesRoot + "dotnetsoul.xml":
					UpdateFeed(exchange);
					break;
				case "support.netsoul.example/netsoul/UserSupportService.asmx":
					UserSupport(exchange);
					break;
				default:
					if (where.StartsWith(UpdatesRoot))
					{
						SendFile(exchange, Path.Combine(Path.Combine(_data, "releases"), Path.GetFileName(where)), "application/octet-stream");
					}
					else
					{
						exchange.Status = 404;
					}
					break;
			}
		}

		static void SendFile(Exchange exchange, string file, string contentType)
		{
			if (File.Exists(file))
			{
				exchange.ContentType = contentType;
				exchange.Answer = File.ReadAllBytes(file);
			}
			else
			{
				exchange.Status = 404;
			}
		}

		#region Photos

		/// <summary>
		/// photo.php?login=x: photos/x.jpg, or the "no picture" image when there is none.
		/// </summary>
		static void Photo(Exchange exchange)
		{
			string login = "";
			foreach (string pair in exchange.Url.Query.TrimStart('?').Split('&'))
			{
				if (pair.StartsWith("login="))
				{
					login = Uri.UnescapeDataString(pair.Substring(6));
				}
			}
			string photo = Path.Combine(Path.Combine(_data, "photos"), Path.GetFileName(login) + ".jpg");
			SendFile(exchange, File.Exists(photo) ? photo : Path.Combine(_data, "nopic.jpg"), "image/jpeg");
		}

		#endregion

		#region Update feed

		/// <summary>
		/// Builds the feed from releases.xml: for each edition, its release with the highest
		/// version becomes the latestRelease, its file served from the releases folder.
		/// </summary>
		static void UpdateFeed(Exchange exchange)
		{
			XmlDocument releases = new XmlDocument();
			releases.Load(Path.Combine(_data, "releases.xml"));
			Hashtable latest = new Hashtable();
			foreach (XmlElement release in releases.DocumentElement.SelectNodes("release"))
			{
				string edition = release.GetAttribute("edition");
				XmlElement known = (XmlElement)latest[edition];
				if (known == null || new Version(known.GetAttribute("version")) < new Version(release.GetAttribute("version")))
				{
					latest[edition] = release;
				}
			}

			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter feed = new XmlTextWriter(text);
			feed.WriteStartElement("dotnetSoul");
			feed.WriteStartElement("editions");
			foreach (DictionaryEntry entry in latest)
			{
				XmlElement release = (XmlElement)entry.Value;
				feed.WriteStartElement("edition");
				feed.WriteAttributeString("name", (string)entry.Key);
				feed.WriteStartElement("latestRelease");
				foreach (string name in new string[] { "version", "date", "beta" })
				{
					feed.WriteAttributeString(name, release.GetAttribute(name));
				}
				feed.WriteElementString("file", "https://" + UpdatesRoot + release.GetAttribute("file"));
				feed.WriteElementString("description", release.InnerText.Trim());
				feed.WriteEndElement();
				feed.WriteEndElement();
			}
			feed.WriteEndElement();
			feed.WriteEndElement();
			exchange.AnswerText(text.ToString());
		}

		#endregion

		#region SOAP services

		/// <summary>
		/// UserConfig: GetUserList(login) answers the list stored for the login (an unknown login
		/// has an empty one); SetUserList(login, userList) stores it, dated now, and answers true.
		/// </summary>
		static void UserConfig(Exchange exchange)
		{
			XmlElement call = SoapCall(exchange);
			string login = Parameter(call, "login");
			string file = Path.Combine(Path.Combine(_data, "userlists"), Path.GetFileName(login) + ".xml");
			switch (call.LocalName)
			{
				case "GetUserList":
					string list = "<LastUpdate>" + XmlConvert.ToString(DateTime.MinValue, XmlDateTimeSerializationMode.Unspecified) + "</LastUpdate>";
					if (File.Exists(file))
					{
						XmlDocument stored = new XmlDocument();
						stored.Load(file);
						list = stored.DocumentElement.InnerXml;
					}
					SoapAnswer(exchange, "<GetUserListResponse xmlns=\"" + UserConfigNs + "\"><GetUserListResult>" + list + "</GetUserListResult></GetUserListResponse>");
					break;
				case "SetUserList":
					XmlElement userList = call["userList", UserConfigNs];
					XmlElement lastUpdate = userList["LastUpdate", UserConfigNs];
					if (lastUpdate == null)
					{
						lastUpdate = (XmlElement)userList.AppendChild(userList.OwnerDocument.CreateElement("LastUpdate", UserConfigNs));
					}
					lastUpdate.InnerText = XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);
					Directory.CreateDirectory(Path.GetDirectoryName(file));
					File.WriteAllText(file, userList.OuterXml);
					SoapAnswer(exchange, "<SetUserListResponse xmlns=\"" + UserConfigNs + "\"><SetUserListResult>true</SetUserListResult></SetUserListResponse>");
					break;
				default:
					SoapFault(exchange, call.LocalName);
					break;
			}
		}

		/// <summary>
		/// UserSupportService: SubmitReport appends the report to reports.txt.
		/// </summary>
		static void UserSupport(Exchange exchange)
		{
			XmlElement call = SoapCall(exchange);
			if (call.LocalName != "SubmitReport")
			{
				SoapFault(exchange, call.LocalName);
				return;
			}
			StringBuilder report = new StringBuilder();
			report.AppendFormat(CultureInfo.InvariantCulture, "--- report received {0:u}\n", DateTime.UtcNow);
			foreach (string name in new string[] { "name", "email", "subject", "description", "stacktrace" })
			{
				report.AppendFormat("{0}: {1}\n", name, Parameter(call, name));
			}
			File.AppendAllText(Path.Combine(_data, "reports.txt"), report.ToString());
			SoapAnswer(exchange, "<SubmitReportResponse xmlns=\"" + SupportNs + "\" />");
		}

		/// <summary>
		/// The operation element inside the request's SOAP body.
		/// </summary>
		static XmlElement SoapCall(Exchange exchange)
		{
			XmlDocument request = new XmlDocument();
			request.XmlResolver = null;
			request.Load(new MemoryStream(exchange.Body));
			XmlNode body = request.DocumentElement["Body", SoapNs];
			foreach (XmlNode node in body.ChildNodes)
			{
				if (node is XmlElement)
				{
					return (XmlElement)node;
				}
			}
			throw new InvalidDataException("Empty SOAP body.");
		}

		static string Parameter(XmlElement call, string name)
		{
			XmlElement parameter = call[name, call.NamespaceURI];
			return parameter == null ? null : parameter.InnerText;
		}

		static void SoapAnswer(Exchange exchange, string bodyXml)
		{
			exchange.AnswerText("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
				+ bodyXml + "</soap:Body></soap:Envelope>");
		}

		static void SoapFault(Exchange exchange, string operation)
		{
			exchange.Status = 500;
			SoapAnswer(exchange, "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>Unknown operation " + operation + "</faultstring></soap:Fault>");
		}

		#endregion
	}
}
