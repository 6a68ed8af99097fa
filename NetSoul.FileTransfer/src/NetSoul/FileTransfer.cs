namespace NetSoul
{
	using System;
	using System.Net;
	using System.Threading;
	using System.Net.Sockets;
	using System.Windows.Forms;
	using System.IO;
	using System.Drawing;
	using System.Text; 

	public class FileTransfer
	{ 
		private Socket					ListenSock;
		private Socket					TransSock;
		private	Thread					Th;
		private Thread					WindowThread;
		private	Thread					Acc;
		private FileReceiveDialog		fr;
		public	delegate bool	OnIncomingFile	(string User, string File);
		public	OnIncomingFile m_OnIncomingFile;
		public	delegate bool	OnPacketReceived	(int Position, int Total);
		public	OnPacketReceived m_OnPacketReceived;
		public	delegate void	OnTransferRefused ();
		public	OnTransferRefused m_OnTransferRefused;
		public	int				Result = 0;
		private static string	_userPath;

		private	string Login;
		private	string FileName;
		private string Host;

		private	IPEndPoint ipLocalEndPoint;

		static FileTransfer()
		{
			_userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dotnetSoul\\";
		}

		public FileTransfer()
		{
		}

		public void DestroyDeamon()
		{
			try
			{
				Acc.Abort();
				ListenSock.Close();
				TransSock.Close();
			}
			catch (Exception){}
		}

		public bool InitReceiver()
		{
			try
			{
				ListenSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				IPEndPoint ipLocalEndPoint = new IPEndPoint(IPAddress.Any, 4243); 
				ListenSock.Bind(ipLocalEndPoint);
				ListenSock.Listen(1);
				Acc = new Thread(new ThreadStart(AcceptThread));
				Acc.Start();
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		private void	AcceptThread()
		{
			try
			{
				while (true)
				{
					TransSock = ListenSock.Accept();
					if (TransSock == null)
						break;
					Th = new Thread(new ThreadStart(TransmitionThread));
					Th.Start();
					// One transfer at a time: the next peer waits until this one's socket is done.
					Th.Join();
					TransSock.Close();
				}
			}
			catch (Exception){}
		}

		public void ShowThread()
		{
			fr.ShowDialog();
		}

		private void TransmitionThread()
		{
			string		FileName	= string.Empty;
			string		User		= ReceiveString();
			FileName				= Path.GetFileName(ReceiveString());

			string		ReceivedDir	= String.Format("{0}\\Received files", _userPath);
			string		TargetPath	= Path.GetFullPath(Path.Combine(ReceivedDir, FileName));
			string		ReceivedRoot = Path.GetFullPath(ReceivedDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			if (FileName.Length == 0 || !TargetPath.StartsWith(ReceivedRoot, StringComparison.OrdinalIgnoreCase))
			{
				SendInt(0);
				return;
			}

			if (MessageBox.Show(null, String.Format("User : {0} sending {1}", User, FileName), "File", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				SendInt(0);
				return;
			}
			SendInt(1);
			WindowThread = new Thread(new ThreadStart(ShowThread));
			fr = new FileReceiveDialog();
			m_OnPacketReceived	+= new OnPacketReceived(fr.OnPacketReceived);
			WindowThread.Start();
			if (!System.IO.Directory.Exists(String.Format("{0}\\Received files", _userPath)))
			{
				System.IO.Directory.CreateDirectory(String.Format("{0}\\Received files", _userPath));
			}
			FileStream	r = new FileStream(TargetPath, FileMode.Create);

			using(BinaryWriter	BW = new BinaryWriter(r))
			{
				int Len		= ReceiveInt();
				int Tot = 0;
				int Tmp = 0;
				Byte [] t = new Byte[1024];
				do
				{
					Tmp	= TransSock.Receive(t);
					Tot += Tmp;
					m_OnPacketReceived(Tot, Len);
					BW.Write(t, 0, Tmp);
				}
				while (Tot < Len && Tmp != 0);
				r.Close();
			}
			r = new FileStream(String.Format("{0}:Zone.Identifier", TargetPath), FileMode.Create);
			using(StreamWriter SW = new StreamWriter(r))
			{
				SW.WriteLine("[ZoneTransfer]");
				SW.WriteLine("ZoneId=3");
			}
			return;
		}

		public int InitSender(string pLogin, string pFileName, string pHost)
		{
			Login = pLogin;
			FileName = pFileName;
			Host = pHost;

			IPAddress		ipAddr;
			IPHostEntry		ipHost = Dns.Resolve(Host);
	
			ipAddr					= ipHost.AddressList[0];
			TransSock				= new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			ipAddr					= ipHost.AddressList[0];
			ipLocalEndPoint			= new IPEndPoint(ipAddr, 4243);
			try
			{
				TransSock.Connect(ipLocalEndPoint);
				SendString(Login);
				SendString(GetFileFromPath(FileName));
				if (ReceiveInt() == 0)
				{
					return 0;
				}
				Result = 1;
				FileStream		r = null;
				BinaryReader	BR = null;

				int				Len;
				int				Tot;
				byte [] t;
				int Tmp;
				try
				{
					r = new FileStream(FileName, System.IO.FileMode.Open);
					BR = new BinaryReader(r);
					r.Seek(0, System.IO.SeekOrigin.End);
					Len = (int)r.Position;
					SendInt ((int)r.Position);
					r.Seek(0, System.IO.SeekOrigin.Begin);
					Tmp = 0;
					Tot = 0;
					do
					{
						t = BR.ReadBytes(1024);
						Tmp = TransSock.Send(t);
						Tot += Tmp;
						m_OnPacketReceived(Tot, Len);
					} while (t.Length != 0);
					BR.Close();
					r.Close();
				}
				catch (Exception)
				{
					// The file could not be read or sent whole: the transfer failed.
					Result = 0;
					if (r != null)
						r.Close();
				}
			}
			catch (Exception E)
			{
				MessageBox.Show(null, String.Format("File Transfer Failed.\r\n{0}", E.Message), "File", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				// Also tells a receiver still waiting for the rest that nothing more comes.
				TransSock.Close();
			}
			return 1;
		}

		private string GetFileFromPath(string		Str)
		{
			string		Dest = Str;
			int			LastIdx = Str.LastIndexOf("\\");

			Dest = Str.Substring(LastIdx + 1, Str.Length - 1 - LastIdx);
			return (Dest);
		}

		private void SendString(string Str)
		{
			Byte [] t = Encoding.ASCII.GetBytes(Str);
			SendInt(t.Length);
			TransSock.Send(t);
		}

		private void SendInt(int i)
		{
			Byte [] t = BitConverter.GetBytes(i);
			TransSock.Send(t);
		}

		private int ReceiveInt()
		{
			Byte [] t = new Byte[4];
			int Got = 0;
			int Tmp;

			// The four bytes may come in several reads; an ended stream leaves the rest at zero.
			while (Got < 4 && (Tmp = TransSock.Receive(t, Got, 4 - Got, SocketFlags.None)) > 0)
				Got += Tmp;
			return (BitConverter.ToInt32(t, 0));
		}

		public string ReceiveString()
		{
			int Size = ReceiveInt();
			String Str = "";
			// A login or a file name: a negative length, or one past the longest path, gives an
			// empty string, which the receiver refuses.
			if (Size < 0 || Size > 4096)
				return Str;
			Byte [] t = new Byte[Size];
			TransSock.Receive(t, 0, Size, SocketFlags.None);
			Str = Encoding.ASCII.GetString(t);
			return Str;
		}
	}
}
