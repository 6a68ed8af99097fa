// Stand-in for the NetSoul server (Configuration.Server, port 4242): a small working server for
// the protocol NetSoulClient and NetSoulConnector speak. It greets each connection with a
// challenge, checks ext_user_log's MD5 against the accounts in accounts.txt, answers list_users
// from the open sessions, forwards user_cmd msg_user and tells the watchers of a login about its
// login, logout and state. It listens on 127.0.0.1, on the port given first on the command line
// (4242 by default).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace NetSoulServer
{
	/// <summary>
	/// One connection and what the server keeps of it.
	/// </summary>
	internal class Session
	{
		public int Fd;
		public string Hash;
		public string Address;
		public int Port;
		/// <summary>
		/// Null until ext_user_log succeeds.
		/// </summary>
		public string Login;
		public string Group;
		public string Location;
		public string Client;
		public string State = "connection";
		public long LoginTime;
		public long StateTime;
		/// <summary>
		/// The logins this connection watches (watch_log_user).
		/// </summary>
		public string[] Watched = new string[0];
		public StreamWriter Writer;

		/// <summary>
		/// The sender field of a notice: "fd:user:1/3:login@ip:~:location:group".
		/// </summary>
		public string Info
		{
			get { return Server.Format("{0}:user:1/3:{1}@{2}:~:{3}:{4}", Fd, Login, Address, Location, Group); }
		}

		/// <summary>
		/// Writes whole lines; a connection already gone is left to its own reader to drop.
		/// </summary>
		public void Send(string lines)
		{
			lock (this)
			{
				try
				{
					Writer.Write(lines);
				}
				catch (Exception)
				{
				}
			}
		}
	}

	internal class Server
	{
		private const string CmdEnd = "rep 002 -- cmd end\n";
		private const string LoginFailed = "rep 033 -- ext user identification fail\n";

		/// <summary>
		/// login -> { password, unix group }
		/// </summary>
		private static Hashtable _accounts = new Hashtable();
		private static ArrayList _sessions = new ArrayList();
		private static int _nextFd = 1;

		private static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 4242;

			foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt")))
			{
				string[] fields = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 3 && !fields[0].StartsWith("#"))
				{
					_accounts[fields[0]] = new string[] { fields[1], fields[2] };
				}
			}

			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("NetSoul server stand-in listening on 127.0.0.1:" + port);

			while (true)
			{
				Thread thread = new Thread(new ParameterizedThreadStart(Serve));
				thread.IsBackground = true;
				thread.Start(listener.AcceptTcpClient());
			}
		}

		internal static string Format(string format, params object[] values)
		{
			return string.Format(CultureInfo.InvariantCulture, format, values);
		}

		private static long Now()
		{
			return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		private static string Md5(string s)
		{
			StringBuilder builder = new StringBuilder();
			foreach (byte b in MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(s)))
			{
				builder.Append(b.ToString("x2", CultureInfo.InvariantCulture));
			}
			return builder.ToString();
		}

		/// <summary>
		/// "{a,b}" or "a" -> { "a", "b" } / { "a" }.
		/// </summary>
		private static string[] Logins(string list)
		{
			return list.Trim('{', '}').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static Session[] Sessions()
		{
			lock (_sessions)
			{
				return (Session[])_sessions.ToArray(typeof(Session));
			}
		}

		private static void Serve(object state)
		{
			TcpClient client = (TcpClient)state;
			Session session = new Session();
			IPEndPoint remote = (IPEndPoint)client.Client.RemoteEndPoint;
			session.Address = remote.Address.ToString();
			session.Port = remote.Port;
			session.Hash = Md5(Guid.NewGuid().ToString());
			session.Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
			session.Writer.AutoFlush = true;
			lock (_sessions)
			{
				session.Fd = _nextFd++;
				_sessions.Add(session);
			}

			try
			{
				StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
				session.Send(Format("salut {0} {1} {2} {3} {4}\n", session.Fd, session.Hash, session.Address, session.Port, Now()));

				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string reply = Execute(session, line.Trim());
					if (reply != null)
					{
						session.Send(reply);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				lock (_sessions)
				{
					_sessions.Remove(session);
				}
				client.Close();
				if (session.Login != null)
				{
					Notify(session, "logout");
				}
			}
		}

		/// <summary>
		/// Runs one command and returns its reply lines, or null for the one-way commands
		/// (state, ping, msg_user, watch_log_user).
		/// </summary>
		private static string Execute(Session session, string line)
		{
			string[] words = line.Split(' ');

			if (words[0] == "auth_ag")
			{
				return CmdEnd;
			}
			if (words[0] == "ext_user_log")
			{
				return Login(session, words);
			}
			if (words[0] == "ping")
			{
				return null;
			}
			if (session.Login == null)
			{
				return LoginFailed;
			}

			switch (words[0])
			{
				case "state":
					string[] parts = words[1].Split(':');
					session.State = parts[0];
					session.StateTime = parts.Length > 1 ? long.Parse(parts[1], CultureInfo.InvariantCulture) : Now();
					Notify(session, "state " + words[1]);
					return null;

				case "list_users":
					return ListUsers(words.Length > 1 ? Logins(words[1]) : null);

				case "user_cmd":
					if (words.Length > 2 && words[1] == "watch_log_user")
					{
						session.Watched = Logins(words[2]);
						return null;
					}
					if (words.Length > 3 && words[1] == "msg_user")
					{
						string notice = "user_cmd " + session.Info + " | " + string.Join(" ", words, 3, words.Length - 3) + "\n";
						string[] logins = Logins(words[2]);
						foreach (Session target in Sessions())
						{
							if (target.Login != null && Array.IndexOf(logins, target.Login) != -1)
							{
								target.Send(notice);
							}
						}
						return null;
					}
					break;
			}
			return "rep 001 -- no such cmd\n";
		}

		/// <summary>
		/// ext_user_log login md5 location client: the md5 is that of "hash-ip/port" followed by
		/// the password, from the greeting this connection was given.
		/// </summary>
		private static string Login(Session session, string[] words)
		{
			string[] account = words.Length > 4 ? _accounts[words[1]] as string[] : null;
			if (account == null || session.Login != null
				|| words[2] != Md5(Format("{0}-{1}/{2}{3}", session.Hash, session.Address, session.Port, account[0])))
			{
				return LoginFailed;
			}

			session.Group = account[1];
			session.Location = words[3];
			session.Client = words[4];
			session.LoginTime = session.StateTime = Now();
			session.Login = words[1];
			Notify(session, "login");
			return CmdEnd;
		}

		/// <summary>
		/// One line per logged-in connection of the given logins (all of them when null):
		/// "fd login ip login_time state_time 3 1 ~ location group state:time client".
		/// </summary>
		private static string ListUsers(string[] logins)
		{
			StringBuilder reply = new StringBuilder();
			foreach (Session s in Sessions())
			{
				if (s.Login != null && (logins == null || Array.IndexOf(logins, s.Login) != -1))
				{
					reply.Append(Format("{0} {1} {2} {3} {4} 3 1 ~ {5} {6} {7}:{4} {8}\n",
						s.Fd, s.Login, s.Address, s.LoginTime, s.StateTime, s.Location, s.Group, s.State, s.Client));
				}
			}
			return reply.Append(CmdEnd).ToString();
		}

		/// <summary>
		/// Tells every connection watching the session's login: "user_cmd info | text".
		/// </summary>
		private static void Notify(Session session, string text)
		{
			string notice = "user_cmd " + session.Info + " | " + text + "\n";
			foreach (Session watcher in Sessions())
			{
				if (watcher.Login != null && Array.IndexOf(watcher.Watched, session.Login) != -1)
				{
					watcher.Send(notice);
				}
			}
		}
	}
}
