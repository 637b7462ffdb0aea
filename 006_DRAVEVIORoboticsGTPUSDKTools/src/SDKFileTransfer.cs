using System;
using System.IO;
using System.Net.Sockets;
using System.Net;

namespace DRAVEVIO.Robotics.GTPU.SDK.Tools
{
	/// <summary>
	/// SDKFileTransfer handles deploy to robot controller.
	/// </summary>
	internal class SDKFileTransfer
	{
		private const int _CONNECT_ERR           = -5100;
		private const int _LOGIN_ERR             = -5101;
		private const int _GET_CUR_SYS_ERR       = -5102;
		private const int _FILE_NOT_FOUND_ERR    = -5103;
		private const int _COPY_FILE_ERR         = -5104;
        private const int _BAD_FORMAT_IP_ADDRESS_ERR = -5105;

		/// <summary>
		/// Returns an error message from a given code.
		/// </summary>
		public static string GetErrorMessage(int code)
		{
			// Codes not listed below, including the builder's own codes, get "Unknown error".
			string msg = "Unknown error";

			switch(code)
			{
				case _CONNECT_ERR:
					msg = "Can't connect to robot controller.";
					break;

				case _LOGIN_ERR:
					msg = "Can't login on robot controller's FTP-server.";
					break;

				case _GET_CUR_SYS_ERR:
					msg = "Can't get robot controller's current system.";
					break;

				case _FILE_NOT_FOUND_ERR:
					msg = "Can't find file";
					break;

				case _COPY_FILE_ERR:
					msg = "Can't copy file to robot controller.";
					break;

                case _BAD_FORMAT_IP_ADDRESS_ERR:
                    msg = "Can't connect to robot controller. Bad format IP-address.";
			        break;
			}
			return msg;
		}

		/// <summary>
		/// Transfers file(s) to robot controller.
		/// </summary>
		public static int Transfer(string[] files, string IPAddress)
		{
			int code = 0;

			// An empty array fails with _FILE_NOT_FOUND_ERR before any connection is made.
			if(files.Length > 0)
			{
				string curSys = string.Empty;

                code = ValidateIP(IPAddress);

                if (code >= 0)
				{
					FTPWorker ftp = new FTPWorker(IPAddress);

					FtpInfo info = ftp.Open();

					FtpMessage prelog = info.Prelog;

					// This is the server's greeting code, such as 220, or -1 when the connection
					// failed. A successful login later replaces it with 0.
					code = prelog.Code;
				
					if(code != -1)
					{
						code = login(ftp, "Default User", "PASSWORD_PLACEHOLDER");

						if(code >= 0)
						{
							code = getSystemName(ftp, out curSys);
						}

						if(code >= 0)
						{
							foreach(string file in files)
							{
								// For example ".\TpsViewMy.dll" with system name S goes to
								// "/hd0a/S/TpsViewMy.dll".
								code = copyFile(ftp,
												file, 
												string.Format("/hd0a/{0}/{1}", curSys, Path.GetFileName(file)));

								if(code < 0)
								{
									break;
								}
							}
						}
					}
					else
					{
						code = _CONNECT_ERR;
					}

					// QUIT is sent even after an earlier failure. Close reports -1 when the socket
					// is not connected, and that case overrides any earlier code with
					// _CONNECT_ERR.
					info = ftp.Close();

					if(info.Prelog.Code < 0)
					{
                        code = _CONNECT_ERR;
					}

					if(ftp != null)
					{
						((IDisposable)ftp).Dispose();
					}
				
					ftp = null;
				}
			}
			else
			{
				code = _FILE_NOT_FOUND_ERR;
			}

			return code;
		}

        /// <summary>
        /// Returns 0 for any string IPAddress.Parse accepts; an empty or malformed string gives
        /// _BAD_FORMAT_IP_ADDRESS_ERR.
        /// </summary>
        private static int ValidateIP(string address)
        {
            int code = 0;

            try
            {
                IPAddress.Parse(address);
            }
            catch
            {
                code = _BAD_FORMAT_IP_ADDRESS_ERR;
            }
            return code;
        }

        /// <summary>
        /// USER must get 331 and PASS must then get 230. Any other reply, including 230 straight
        /// after USER, gives _LOGIN_ERR.
        /// </summary>
        private static int login(FTPWorker ftp, string user, string password)
		{
			int code = 0;

			FTPWorker ftpWrk = ftp;
			string cmd = "USER";

			FtpInfo info = ftpWrk.Command(cmd, new string[] {user});

			FtpMessage log = info.Prelog;

			if(log.Code == 331)
			{
				ftpWrk = ftp;
				cmd = "PASS";

				info = ftpWrk.Command(cmd, new string[] {password});

				if(info.Prelog.Code != 230)
				{
					code = _LOGIN_ERR;
				}
			}
			else
			{
				code = _LOGIN_ERR;
			}

			return code;
		}

		private static int getSystemName(FTPWorker ftp, out string systemName)
		{
			int code = 0;

			FTPWorker ftpWrk = ftp;
			string cmd = "RETR";

			// The first data element is taken as the current system name. Only a transfer that ends
			// with 226 and names a system counts as success.
			FtpInfo info = ftpWrk.Command(cmd, new string[] {"/hd0a/system.dir"});

			// The listing is split on line breaks and commas, so Data[0] is the first line up to
			// its first comma. An empty first element counts as failure.
			if(info.Postlog.Code == 226 && info.Data[0].Length > 0)
			{
				systemName = info.Data[0];
			}
			else
			{
				code = _GET_CUR_SYS_ERR;
				systemName = string.Empty;
			}
			return code;
		}

		/// <summary>
		/// The local file is checked first, so a missing file never opens a data connection. Only a
		/// final 226 reply counts as a successful store.
		/// </summary>
		private static int copyFile(FTPWorker ftp, string localPath, string remotePath)
		{
			int code = 0;

			if(File.Exists(localPath))
			{
				FTPWorker ftpWrk = ftp;
				string cmd = "STOR";

				FtpInfo info = ftpWrk.Command(cmd, new string[] {localPath, remotePath});

				if(info.Postlog.Code != 226)
				{
					code = _COPY_FILE_ERR;
				}
			}
			else
			{
				code = _FILE_NOT_FOUND_ERR;
			}

			return code;
		}
	}
}
