using System;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.IO;

namespace DRAVEVIO.Robotics.GTPU.SDK.Tools
{
	/// <summary>
	/// Summary description for FTPClient.
	/// </summary>
	internal class FTPWorker : IDisposable
	{
		private Socket _comSocket;
		private IPEndPoint _ipEndPnt;

		private static int _BUFFER_SIZE = 512;
		
		private static int _portNo = 21;

		public FTPWorker(string ipAddress, int portNo)
		{
			_comSocket = new Socket(	AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			_ipEndPnt  = new IPEndPoint(IPAddress.Parse(ipAddress), portNo);
		}

		public FTPWorker(string ipAddress) : this(ipAddress, _portNo)
		{

		}

		/// <summary>
		/// The finalizer closes the control socket too, so a worker that is not disposed still
		/// frees it.
		/// </summary>
		~FTPWorker()
		{
			((IDisposable)this).Dispose();
		}

		public FtpInfo Close()
		{
			FtpInfo info;

			if(_comSocket.Connected)
			{
				// Close only sends QUIT; the socket itself is released in Dispose.
				info = Command("quit");
			}
			else
			{
				info = new FtpInfo(new FtpMessage(-1, "Not connect"));
			}

			return info;
		}

		public FtpInfo Open()
		{
			try
			{
				// Connection errors are swallowed; the result is read from Connected and reported
				// as code -1.
				_comSocket.Connect(_ipEndPnt);
			}
			catch{}

			FtpMessage message;

			if(_comSocket.Connected)
			{
				message = readFromSocket(_comSocket);
			}
			else
			{
				message = new FtpMessage(-1,string.Format("Failed to connect to {0}", _ipEndPnt.ToString()));
			}

			return new FtpInfo(message);
		}

		/// <summary>
		/// STOR and RETR first open a passive data connection, which sends PASV on the control
		/// socket before the main command. For STOR, args[0] is the local file and args[1] the
		/// remote name sent to the server.
		/// </summary>
		public FtpInfo Command(string cmd, params string[] args)
		{
			Socket dataSocket = null;
			bool isUpload = false;
			string fileLocal = string.Empty;
			
			switch(cmd.ToLower())
			{
				case "stor":
					isUpload = true;
					fileLocal = args[1];
					dataSocket = createDataSocket();
					break;
			
				case "retr":
					fileLocal = args[0];
					isUpload = false;
					dataSocket = createDataSocket();
					break;
			
				default:

					if(args.Length > 0)
					{
						fileLocal = args[0];
					}
					break;
			}

			FtpInfo info = SendCmd(cmd, fileLocal);

			// Error codes (400 or more) skip the data transfer; the data socket is still closed below.
			if(info.Prelog.Code < 400)
			{
				if(dataSocket != null && !isUpload)
				{
					// The data is read up to the end of its connection first, because the server
					// sends 226 only after all of it has been taken.
					info.Data = parseData(new StreamReader(new NetworkStream(dataSocket), Encoding.ASCII).ReadToEnd().Trim());

					// A fast server's 226 can come in the same read as its first reply.
					if(info.Prelog.Message.IndexOf("\n226") != -1)
					{
						info.Postlog = new FtpMessage(226, string.Empty);
					}
					else
					{
						info.Postlog = readFromSocket(_comSocket);
					}

					// Replies are read until the final one (226, or an error) arrives, so a server
					// that never sends it blocks here.
					while(info.Postlog.Code < 200)
					{
						info.Postlog = readFromSocket(_comSocket);
					}
				}
				else if(dataSocket != null)
				{
					if(isUpload)
					{
						Stream file = new FileStream(args[0],
							FileMode.Open, FileAccess.Read, FileShare.Read);

						writeToSocket(dataSocket, file);

						// The data socket is closed before reading the reply, because the end of
						// the connection marks the end of the file for the server.
						dataSocket.Close();

						info.Postlog = readFromSocket(_comSocket);

						while(info.Postlog.Code < 200)
						{
							info.Postlog = readFromSocket(_comSocket);
						}

						file.Close();
					}
				}
			}

			if(dataSocket != null)
			{
				dataSocket.Close();
			}
		
			dataSocket = null;

			return info;
		}

		private FtpInfo SendCmd(string cmd, string arg)
		{
			FtpMessage message;

			// For a command with no argument, a space still follows it, as in "QUIT \r\n".
			string cmdStr = string.Format("{0} {1}\r\n", cmd.ToUpper(), arg);

			int bytesSent = _comSocket.Send(System.Text.Encoding.ASCII.GetBytes(cmdStr),
				cmdStr.Length, System.Net.Sockets.SocketFlags.None);

			// The count is compared with the string length, which matches the ASCII byte count
			// only for ASCII text.
			if(bytesSent >= cmdStr.Length)
			{
				message = readFromSocket(_comSocket);
			}
			else
			{
				message = new FtpMessage(-1,string.Format("Failed to connect to {0}", _ipEndPnt.ToString()));
			}

			return new FtpInfo(message);
		}

		private string[] parseData(string data)
		{
			// Lines and commas both become separators, so "a\r\nb,c" gives ["a","b","c"].
			data = data.Replace("\r\n",",");

			return data.Split(new char[] {','});
		}

		private void writeToSocket(Socket s, Stream strm)
		{
			int idx = 0;
			int sendSize = _BUFFER_SIZE;

			// The whole file is read into memory and sent in 512-byte pieces; a 1300-byte file
			// goes out as 512, 512 and 276 bytes.
			byte[] data = new byte[strm.Length];
			int lenRead = strm.Read(data, 0, data.Length);

			do 
			{
				if((data.Length - idx) >= _BUFFER_SIZE)
				{
					sendSize = _BUFFER_SIZE;
				}
				else
				{
					sendSize = data.Length - idx;
				}

				s.Send(data, idx, sendSize, SocketFlags.None);

				idx += sendSize;

			} while(idx < data.Length);
		}

		private FtpMessage readFromSocket(Socket s)
		{
			byte[] buf;
			string resp = string.Empty;

			do
			{
				buf = new byte[_BUFFER_SIZE];

				// Each pass adds only the bytes received, so a reply that fills the buffer or comes
				// in several pieces is kept whole.
				int len = s.Receive(buf, buf.Length, SocketFlags.None);

				resp += System.Text.Encoding.ASCII.GetString(buf, 0, len);

			} while(s.Available > 0);

			resp = resp.Trim();

			int spIdx = resp.IndexOf(' ');

			string respCode;
			int intResp = 0;
		
			// The code is the text before the first space, and the message keeps its leading
			// space. A reply with no space gives code 0.
			if(spIdx > 0)
			{
				respCode = resp.Substring(0, spIdx);
				resp = resp.Remove(0, spIdx);
				intResp = int.Parse(respCode);
			}

			return new FtpMessage(intResp, resp);
		}

		private Socket createDataSocket()
		{
			FtpInfo info = Command("pasv", string.Empty);
		
			// Parses the PASV reply "(h1,h2,h3,h4,p1,p2)", ignoring any text after it. For example
			// p1=19 and p2=137 give port 19*256+137 = 5001.
			int start = info.Prelog.Message.IndexOf('(');

			string resp = info.Prelog.Message.Remove (0, start + 1);
			resp = resp.Substring (0, resp.IndexOf (')'));

			string[] data = resp.Split (new char[] {','});

			string ipAddress = string.Format("{0}.{1}.{2}.{3}", data[0],data[1],data[2],data[3]);
			int hostPort = (int.Parse(data[4]) << 8) + int.Parse (data[5]);

			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			IPEndPoint endPnt = new IPEndPoint(IPAddress.Parse(ipAddress), hostPort); 

			socket.Connect(endPnt);

			return socket;
		}

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			if(_comSocket != null)
			{
				_comSocket.Close();
			}
			_comSocket = null;
		}

		#endregion
	}
}
