using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace Selrotia.NetSoul.Core
{
	public class SocksException : ApplicationException
	{
		public SocksException(string message) : base( message ) {}
	}

	internal class SocksTcpClient: TcpClient
	{
		public SocksTcpClient( IPAddress address, int port ): 
			base( address.ToString(), port ) {}
                        
		public Socket Socket { get { return this.Client; } }
	}

	/// <summary>
	/// Opens a TCP connection through a SOCKS5 proxy to an IP endpoint. It returns the client
	/// positioned at the destination's first byte, or throws.
	/// </summary>
	public sealed class Socks5
	{
		private Socks5() {}

		public static TcpClient CreateConnection(
			IPEndPoint proxyEndPoint, 
			IPEndPoint destEndPoint,
			string userName, 
			string password)
		{		
			SocksTcpClient sock  = new SocksTcpClient( 
                proxyEndPoint.Address,
                proxyEndPoint.Port);
			
			// The stream does not own the socket, so closing it in finally leaves the returned
			// client connected.
			NetworkStream nwStream = new NetworkStream( sock.Socket, false );
			try
			{
			
				//Use defaut encoding for string literals
				//Buffered and flushed before each read, so each message leaves in one segment
				BinaryWriter writer = new BinaryWriter(new BufferedStream(nwStream), Encoding.Default);
			
				// The reader is unbuffered, so it consumes no byte past the proxy's replies.
				BinaryReader reader = new BinaryReader(nwStream, Encoding.Default);
     
				/*
					Write the authentication methods the program supports.
					+----+----------+----------+
					|VER | NMETHODS | METHODS  |
					+----+----------+----------+
					| 1  |    1     | 1 to 255 |
					+----+----------+----------+
					Client sends: {0x05(The protocol version), 
									0x02(the number of authentication methods supported),
									0x00(the value assigned by IANA for "No Authentication"),
									0x02(the value assigned by IANA for "Username/Password")}
				*/
				writer.Write( (byte)0x05 );
				writer.Write( (byte)0x02 );
				writer.Write( (byte)0x00 );
				writer.Write( (byte)0x02 );

				/*
					Read the authentication methods the proxy server replied is the
					second byte.The first byte is the version number.
					+----+--------+
					|VER | METHOD |
					+----+--------+
					| 1  |   1    |
					+----+--------+
					Result: {0x05(The protocol version)}{0x00/0x02(Answer)}
				*/
				writer.Flush();
				byte[] ret = reader.ReadBytes(2);
				// ReadBytes returns fewer bytes when the proxy closes early.
				if(ret.Length != 2)
					throw new SocksException("Socks: Bad response received from proxy server.");

				/* 
					0xFF = NO ACCEPTABLE METHODS = non of the authentication methods in
					sent to server is accepted by the server.Don't know how to interpret
					any other value in here.
				*/			
				if(ret[1] == 0xFF)
				{
					sock.Close();
					throw new SocksException("Socks: None of the authentication method was accepted by proxy server.");
				}

				/*
					0x00  = No authentication required.
					0x01  = GSSAPI
					0x02  = Username / Password
					0x03  - 0x7F  = IANA assigned
					0x80  - 0xFE = Reserved for private use
					0xFF = No acceptable methods
				*/
				if(ret[1] == 0x02)
				{
					//VER 0x01, then ULEN UNAME PLEN PASSWD (Write(string) puts the length first)
					writer.Write( (byte)0x01 );
					// The one-byte length prefix holds only while the encoded name or password is
					// under 128 bytes.
					writer.Write( userName );
					writer.Write( password );
					writer.Flush();
					ret = reader.ReadBytes(2);


					/*
						+----+--------+
						|VER | STATUS |
						+----+--------+
						| 1  |   1    |
						+----+--------+
					*/
					if(ret.Length != 2)
						throw new SocksException("Socks: Bad response received from proxy server.");
			
					//0x00 = SUCCESS
					if(ret[1] != 0)
					{
						sock.Close();
						throw new SocksException("Socks: Bad username/password.");
						
					}
				}
				
				/*
					Write the connect request
					+----+-----+-------+------+----------+----------+
					|VER | CMD |  RSV  | ATYP | DST.ADDR | DST.PORT |
					+----+-----+-------+------+----------+----------+
					| 1  |  1  | X'00' |  1   | Variable |    2     |
					+----+-----+-------+------+----------+----------+
				*/
				writer.Write( (byte)0x05 ); //VER version number
				writer.Write( (byte)0x01 ); // CMD Command code
				writer.Write( (byte)0x00 ); //RSV Reserved
				switch(destEndPoint.AddressFamily)
				{
					case AddressFamily.InterNetwork: /* ATYP Address Type */
						writer.Write((byte)0x01);
						writer.Write( destEndPoint.Address.GetAddressBytes() ); //DST.ADDR Address
						break; 
						
					case AddressFamily.InterNetworkV6:
						writer.Write((byte)0x04);                        
						writer.Write( destEndPoint.Address.GetAddressBytes() ); //DST.ADDR Address							
						break;
				}
				// The port is cast to short and swapped to big-endian. 8080 (0x1F90) goes out as
				// 1F 90. Ports above 32767 become negative shorts but keep the same bits.
				writer.Write( IPAddress.HostToNetworkOrder((short)destEndPoint.Port) ); //DST.PORT Port

				/*
					+----+-----+-------+------+----------+----------+
					|VER | REP |  RSV  | ATYP | DST.ADDR | DST.PORT |
					+----+-----+-------+------+----------+----------+
					| 1  |  1  | X'00' |  1   | Variable |    2     |
					+----+-----+-------+------+----------+----------+
					Response packet from proxy server.
				*/
				
				//read acnowledgement
				writer.Flush();
				ret = reader.ReadBytes(4);
				if(ret.Length != 4)
					throw new SocksException("Socks: Bad response received from proxy server.");
				if(ret[1] != 0)
				{
					sock.Close();
					// Reply codes 9 and above all map to the last entry, "Unknown error".
					throw new SocksException("Socks: " + _errorMsgs[Math.Min((int)ret[1], _errorMsgs.Length-1)]);


				}
				//BND.ADDR (4 or 16 bytes, or a length byte and a name) and BND.PORT
				reader.ReadBytes((ret[3] == 0x04 ? 16 : ret[3] == 0x03 ? reader.ReadByte() : 4) + 2);
			}
			catch
			{
				// The socket is closed on any failure and the exception rethrown unchanged.
				sock.Close();
				throw;
			}
			finally
			{
				if(nwStream != null)
					nwStream.Close();
			}
			return sock;
		}

	    //Consider this array as a map between the possible byte codes and error messages
		private static string[] _errorMsgs = new String[]
		{
			"Operation completed successfully.",
			"General SOCKS server failure.",
			"Connection not allowed by ruleset.",
			"Network unreachable.",
			"Host unreachable.",
			"Connection refused.",
			"TTL expired.",
			"Command not supported.",
			"Address type not supported.",
			"Unknown error."
		};		
	}
}
