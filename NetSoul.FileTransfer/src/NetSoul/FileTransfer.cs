/*
 * Sends or receives one file over TCP port 4243 using a small framed protocol. The receiver
 * listens on a background thread and handles one connection at a time. The sender sends its login
 * and the file name, each as a length-prefixed ASCII string. It then waits for a 4-byte answer: 0
 * means refused and 1 means accepted. After acceptance it sends the file length and then the raw
 * bytes. The TransSock field carries whichever single connection is active, and every read and
 * write goes through it.
 */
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
		private	Thread					TransmittingThread;
		private Thread					WindowThread;
		private	Thread					AcceptingThread;
		private FileReceiveDialog		ReceiveDialog;
		public	delegate bool	OnIncomingFile	(string User, string File);
		public	OnIncomingFile m_OnIncomingFile;
		public	delegate bool	OnPacketReceived	(int Position, int Total);
		public	OnPacketReceived m_OnPacketReceived;
		public	delegate void	OnTransferRefused ();
		public	OnTransferRefused m_OnTransferRefused;
		/// <summary>
		/// Set to 1 once the receiver accepts, and reset to 0 if reading or sending the file
		/// throws.
		/// </summary>
		public	int				Result = 0;
		private static string	_userPath;

		private	string Login;
		private	string FileName;
		private string Host;

		private	IPEndPoint RemoteEndPoint;

		static FileTransfer()
		{
			// Received files go under this per-user application data folder, in its "Received
			// files" subfolder.
			_userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dotnetSoul\\";
		}

		public FileTransfer()
		{
		}

		/// <summary>
		/// Exceptions are swallowed here, so calling this when InitReceiver never ran, and the
		/// fields are still null, does nothing visible.
		/// </summary>
		public void DestroyDaemon()
		{
			try
			{
				AcceptingThread.Abort();
				ListenSock.Close();
				TransSock.Close();
			}
			catch (Exception){}
		}

		/// <summary>
		/// Returns false only when the socket cannot be created or bound, for example when the port
		/// is already taken. The backlog of 1 matches the one-at-a-time accept loop.
		/// </summary>
		public bool InitReceiver()
		{
			try
			{
				ListenSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				IPEndPoint ipLocalEndPoint = new IPEndPoint(IPAddress.Any, 4243); 
				ListenSock.Bind(ipLocalEndPoint);
				ListenSock.Listen(1);
				AcceptingThread = new Thread(new ThreadStart(AcceptThread));
				AcceptingThread.Start();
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
					// Accept blocks until a peer connects. Once DestroyDaemon closes ListenSock,
					// Accept throws and the catch ends the loop.
					TransSock = ListenSock.Accept();
					if (TransSock == null)
						break;
					TransmittingThread = new Thread(new ThreadStart(TransmissionThread));
					TransmittingThread.Start();
					// One transfer at a time: the next peer waits until this one's socket is done.
					TransmittingThread.Join();
					TransSock.Close();
				}
			}
			catch (Exception){}
		}

		public void ShowThread()
		{
			ReceiveDialog.ShowDialog();
		}

		private void TransmissionThread()
		{
			string		User		= ReceiveString();
			// GetFileName strips any directories the sender put in the name, so "..\\x.txt"
			// becomes "x.txt".
			string		FileName	= Path.GetFileName(ReceiveString());

			string		ReceivedDir	= String.Format("{0}\\Received files", _userPath);
			string		TargetPath	= Path.GetFullPath(Path.Combine(ReceivedDir, FileName));
			string		ReceivedRoot = Path.GetFullPath(ReceivedDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			// The target must resolve inside the received folder. A name of ".." resolves to the
			// dotnetSoul folder, which lacks the "Received files\" prefix, so it is refused.
			if (FileName.Length == 0 || !TargetPath.StartsWith(ReceivedRoot, StringComparison.OrdinalIgnoreCase))
			{
				// This 0 is the refusal the sender reads before sending any file data.
				SendInt(0);
				return;
			}

			// The message box blocks this worker thread until the user answers, and the sender
			// waits at its ReceiveInt meanwhile.
			if (MessageBox.Show(null, String.Format("User : {0} sending {1}", User, FileName), "File", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				SendInt(0);
				return;
			}
			SendInt(1);
			// The progress dialog runs modally on its own thread. Its handler is attached before
			// the receive loop starts invoking m_OnPacketReceived.
			WindowThread = new Thread(new ThreadStart(ShowThread));
			ReceiveDialog = new FileReceiveDialog();
			m_OnPacketReceived	+= new OnPacketReceived(ReceiveDialog.OnPacketReceived);
			WindowThread.Start();
			if (!System.IO.Directory.Exists(ReceivedDir))
			{
				System.IO.Directory.CreateDirectory(ReceivedDir);
			}
			FileStream	Target = new FileStream(TargetPath, FileMode.Create);

			using(BinaryWriter	BW = new BinaryWriter(Target))
			{
				// The loop stops at the announced length or when the peer closes. A 2500-byte
				// file, for example, may arrive as 1024, 1024 and 452 bytes.
				int Length	= ReceiveInt();
				int Total = 0;
				int Count = 0;
				Byte [] Buffer = new Byte[1024];
				do
				{
					Count	= TransSock.Receive(Buffer);
					Total += Count;
					m_OnPacketReceived(Total, Length);
					BW.Write(Buffer, 0, Count);
				}
				while (Total < Length && Count != 0);
				Target.Close();
			}
			// This writes the Zone.Identifier alternate data stream, which Windows reads to tell
			// where a file came from.
			Target = new FileStream(String.Format("{0}:Zone.Identifier", TargetPath), FileMode.Create);
			using(StreamWriter SW = new StreamWriter(Target))
			{
				SW.WriteLine("[ZoneTransfer]");
				SW.WriteLine("ZoneId=3");
			}
			return;
		}

		/// <summary>
		/// Returns 0 only when the receiver answers 0, and 1 otherwise. Result tells whether the
		/// file was actually sent. m_OnPacketReceived is invoked without a null check, so a handler
		/// must already be attached.
		/// </summary>
		public int InitSender(string pLogin, string pFileName, string pHost)
		{
			Login = pLogin;
			FileName = pFileName;
			Host = pHost;

			IPAddress		ipAddr;
			IPHostEntry		ipHost = Dns.Resolve(Host);
	
			ipAddr					= ipHost.AddressList[0];
			TransSock				= new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			RemoteEndPoint			= new IPEndPoint(ipAddr, 4243);
			try
			{
				TransSock.Connect(RemoteEndPoint);
				SendString(Login);
				SendString(GetFileFromPath(FileName));
				if (ReceiveInt() == 0)
				{
					return 0;
				}
				Result = 1;
				FileStream		Source = null;
				BinaryReader	BR = null;

				int				Length;
				int				Total;
				byte [] Buffer;
				int Count;
				try
				{
					Source = new FileStream(FileName, System.IO.FileMode.Open);
					BR = new BinaryReader(Source);
					Source.Seek(0, System.IO.SeekOrigin.End);
					Length = (int)Source.Position;
					SendInt (Length);
					Source.Seek(0, System.IO.SeekOrigin.Begin);
					Count = 0;
					Total = 0;
					do
					{
						Buffer = BR.ReadBytes(1024);
						Count = TransSock.Send(Buffer);
						Total += Count;
						m_OnPacketReceived(Total, Length);
					} while (Buffer.Length != 0);
					BR.Close();
					Source.Close();
				}
				catch (Exception)
				{
					// The file could not be read or sent whole: the transfer failed.
					Result = 0;
					if (Source != null)
						Source.Close();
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

		/// <summary>
		/// Returns the text after the last backslash. With no backslash, LastIdx is -1 and the
		/// whole string is returned, for example "b.txt" from "C:\\a\\b.txt".
		/// </summary>
		private string GetFileFromPath(string		Str)
		{
			int			LastIdx = Str.LastIndexOf("\\");

			return (Str.Substring(LastIdx + 1, Str.Length - 1 - LastIdx));
		}

		private void SendString(string Str)
		{
			// Encoding.ASCII replaces characters outside ASCII with '?', so the receiver sees
			// those names altered.
			Byte [] Data = Encoding.ASCII.GetBytes(Str);
			SendInt(Data.Length);
			TransSock.Send(Data);
		}

		private void SendInt(int i)
		{
			// BitConverter uses the machine's byte order, so both ends must share it for lengths
			// to match.
			TransSock.Send(BitConverter.GetBytes(i));
		}

		private int ReceiveInt()
		{
			Byte [] Data = new Byte[4];
			int Got = 0;
			int Count;

			// The four bytes may come in several reads; an ended stream leaves the rest at zero.
			while (Got < 4 && (Count = TransSock.Receive(Data, Got, 4 - Got, SocketFlags.None)) > 0)
				Got += Count;
			return (BitConverter.ToInt32(Data, 0));
		}

		public string ReceiveString()
		{
			int Size = ReceiveInt();
			// A login or a file name: a negative length, or one past the longest path, gives an
			// empty string, which the receiver refuses.
			if (Size < 0 || Size > 4096)
				return "";
			Byte [] Data = new Byte[Size];
			TransSock.Receive(Data, 0, Size, SocketFlags.None);
			return Encoding.ASCII.GetString(Data);
		}
	}
}
