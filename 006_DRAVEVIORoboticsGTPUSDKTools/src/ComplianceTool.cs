/*
 * Runs the tool either as a modal window or as a command-line program. With no arguments it shows
 * MainForm. With arguments it prints a banner, checks that a "bin" folder and the config file sit
 * beside the executable, and takes a command from the first argument. "build" or "check" validates
 * a TpsView assembly, builds its SDKView proxy through SDKViewBuilder, and can then send both
 * files to the controller through SDKFileTransfer. "deploy" only sends files. Failures never leave
 * runConsoleApp: they are printed and stored in the static _bError and _strErrorText fields, which
 * MainForm reads after each call.
 */
using System;

using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace DRAVEVIO.Robotics.GTPU.SDK.Tools
{
	/// <summary>
	///		ComplToolEntry class. 
	/// </summary>
	internal class ComplToolEntry
	{
		/// <summary>
		/// Set to true by every failing path in runConsoleApp, check and deploy. It is cleared only
		/// at the start of runConsoleApp.
		/// </summary>
		internal static bool _bError = false;
		internal static string _strErrorText = "";
        /// <summary>
        /// Matched against each argument after ToUpper, so any letter case counts.
        /// </summary>
        private const string _EXTERNALPROCESS_COMPILE = "/EXTERNALPROCESSCOMPILE";

      /// <summary>
      /// Non-null only while the dialog opened by Main is showing; check skips its own
      /// .NET-assembly test while this is set.
      /// </summary>
      private static MainForm _gMainForm = null;

        /// <summary>
        /// Written by check on each build: true unless the arguments contain the external-process
        /// switch.
        /// </summary>
        internal static bool _inprocessCompile = true;

        private const string _LANDEREL_CONFIG_FILE = "landerel.exe.config";

        /// <summary>
        /// Stays empty until checkPrivatePath runs; it is filled in before that method's checks, so
        /// it holds the path even when a check then throws.
        /// </summary>
        private static string _stBinFullPath = "";

		/// <summary>
		///		The main entry point for the application.
		/// </summary>
		[STAThread]
		private static void Main(string[] args) 
		{
            // A modal form is not disposed when it closes, so the dispose call after ShowDialog
            // releases it.
            if (args.Length == 0)
            {
               _gMainForm = new MainForm();
               _gMainForm.ShowDialog();
               _gMainForm.Dispose();
               _gMainForm = null;
               return;
            }

			if (args.Length != 0)
			{
				runConsoleApp(args);
			}
		}

		internal static void runConsoleApp(string[] args)
		{
			try
			{
				// Clearing these here lets the GUI run the tool many times without an earlier
				// error being reported again.
				_bError =false;
				_strErrorText = string.Empty;

                Console.WriteLine("\r\n\tDRAVEVIO Robotics FlexPendant ComplianceTool");
                Console.WriteLine("\tVersion    : {0}", Application.ProductVersion);
                Console.WriteLine("\tRW Version : {0}", GetRWVersion());
                Console.WriteLine("\tRuntime    : {0}", Environment.Version.ToString());
                Console.WriteLine();

                // A missing bin folder or config file throws here and is caught below, so no
                // command runs.
                checkPrivatePath(args);

                string cmd = getFirstCmd(args);

                switch(cmd.ToLower())
                {
                    case "help":
                    case "?":
                        Console.WriteLine(getHelpText());
                        break;

                    case "deploy":
                        deploy(args);
                        break;

                    case "check" :
                    case "build":
                        check(args);
                        break;

                    default:
                        Console.WriteLine("\tError: Unknown command");
                        _strErrorText = "Error: Unknown command";
                        _bError = true;
                        break;
                }
			}
			catch(Exception e)
			{
				// This catch sees the exceptions from checkPrivatePath and from the banner. check
				// and deploy catch their own exceptions.
				Console.WriteLine(string.Format("\tError: {0}", e.Message));
				_strErrorText = string.Format("\tError: {0}", e.Message);
				_bError =true;
			}
		}

          internal static string GetBinPath()
          {
             return _stBinFullPath;
          }

          /// <summary>
          /// The arguments are not used. A missing bin folder throws ArgumentException, and a
          /// missing config file throws ApplicationException; the config file is only checked when
          /// the folder exists.
          /// </summary>
          private static void checkPrivatePath(string[] args)
		  {
              string binPath = "bin";

              _stBinFullPath = Path.Combine(Application.StartupPath, binPath);

              if (Directory.Exists(_stBinFullPath))
              {
                  if (!File.Exists(Path.Combine(Application.StartupPath, _LANDEREL_CONFIG_FILE)))
                  {
                      throw new ApplicationException(string.Format("Can't find configuration file '{0}'\n", _LANDEREL_CONFIG_FILE));
                  }
              }
              else
              {
                  throw new ArgumentException(string.Format("Can't find bin path {0}", _stBinFullPath));
              }
          }

          /// <summary>
          /// Only the file-name part is tested, ignoring case, so "C:\x\TPSVIEWabc.dll" passes.
          /// Null or empty input gives false.
          /// </summary>
          private static bool CheckAsmName(string asmName)
          {
              if (asmName != null && asmName.Length > 0)
              {
                  FileInfo fi = new FileInfo(asmName);
                  return fi.Name.ToLower().StartsWith("tpsview");
              }

              return false;
          }


		private static void check(string[] args) 
		{
			try
			{
				// The first argument that names an existing file is taken. Switches like "/build"
				// are passed over unless a file of that name exists in the current directory.
				string asmName = getAssemblyPath(args);
				
				if (asmName == string.Empty)
				{
					throw new Exception("Can't find assembly.");
				}

                if (!CheckAsmName(asmName))
                {
                    throw new Exception("Invalid assembly name. Make sure it starts with 'TpsView'.");
                }

              _inprocessCompile = CheckIfInprocessCompile(args);

              if (_gMainForm == null)
              {
                try
                {
                  // GetAssemblyName throws for a file that has no .NET assembly manifest. That
                  // turns into the "NOT a .NET assembly" error.
                  AssemblyName.GetAssemblyName(asmName);
                }
                catch
                {
                  throw new Exception(string.Format("{0} is NOT a .NET assembly.", asmName));
                }
              }
				    
				int code;
				string proxyFileName;

				code = SDKViewBuilder.Build(asmName, out proxyFileName);
        

				// A negative builder code means failure, and the builder turns it into the
				// message.
				if (code < 0)
				{
					throw new Exception(SDKViewBuilder.GetErrorMessage(code));
				}

				Console.WriteLine("\tSuccess: Build of SDKView proxy succeeded.");
				Console.WriteLine();

				string cmdDeploy = getArgument("/deploy", args);

				if(cmdDeploy != string.Empty)
				{
                    // The assembly and its generated proxy go in one FTP session, in this order.
                    string[] files = new string[] {asmName, proxyFileName};

					code = SDKFileTransfer.Transfer(files, getDeployAddress(cmdDeploy));

					if (code < 0)
					{
						throw new Exception(SDKFileTransfer.GetErrorMessage(code));
					}

					Console.WriteLine("\tSuccess: Deploy of files to robot controller succeeded.");
					Console.WriteLine();
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(string.Format("\tError: {0}", e.Message));
				_strErrorText = string.Format("\tError: {0}", e.Message);
				_bError =true;
			}
		}

		private static void deploy(string[] args)
		{
			try
			{
				// This path is only reached when the first argument trims to "deploy". The address
				// comes from that argument, and the files come from the arguments after it.
				string cmd = getArgument("/deploy", args);

				string ipAddress = getDeployAddress(cmd);

				string[] files = getFiles(args);

				int code = SDKFileTransfer.Transfer(files, ipAddress);

				if (code < 0)
				{
					throw new Exception(SDKFileTransfer.GetErrorMessage(code));
				}

				Console.WriteLine("\tSuccess: File(s) successfully deployed to the controller.");
			}
			catch(Exception e)
			{
				Console.WriteLine(string.Format("\tError: {0}", e.Message));
				_strErrorText = string.Format("\tError: {0}", e.Message);
				_bError =true;
			}
		}

		/// <summary>
		/// Every non-empty argument after the first one starting with "/deploy" (any case) is taken as a file.
		/// The array is sized to the count of later arguments, so empty ones leave null slots at
		/// the end.
		/// </summary>
		private static string[] getFiles(string[] args)
		{
			string[] files = null;
			int idx = -1;

			for(int n = 0; n < args.Length; n++)
			{
				if(files != null && args[n] != string.Empty)
				{
					files[++idx] = args[n];
				}

				if(args[n].ToLower().StartsWith("/deploy"))
				{
					files = new string[args.Length - n - 1];
				}
			}
			return files;
		}

		private static string getDeployAddress(string arg)
		{
			string ipaddress = string.Empty;

			int idx = arg.IndexOf('=');

			if(idx != -1)
			{
				ipaddress = arg.Remove(0, idx + 1);
			}

			return ipaddress.Trim();
		}

		private static string getFirstCmd(string[] args)
		{
			string cmd = string.Empty;
            // Trimming removes these characters from both ends only, so the letters of the command
            // stop it. "/build" becomes "build".
            char[] trimChars = {'.', '=', '/', '0', '1', '2', '3', '4', '4', '5', '6', '7', '8', '9'};

			if(args.Length > 0)
			{
				cmd = args[0];

				if(cmd.StartsWith("/"))
				{
                    cmd = cmd.Trim(trimChars);
				}
                else
                {
                    cmd = "build";
                }
			}
			return cmd;
		}

		private static string getHelpText() 
		{
			StringBuilder helpText = new StringBuilder("Compliance Tool command-line options:\r\n\r\n");
      helpText.Append("\t/build\t\tBuild a SDKView proxy assembly.\r\n");
			helpText.Append("\r\n");
			helpText.Append("\t/deploy=Adr\tIn combination with /build, deploys the\r\n");
			helpText.Append("\t\t\tassemblies to the system directory of the robot\r\n");
			helpText.Append("\t\t\tcontroller with provided IP-address.\r\n");
			helpText.Append("\r\n");
			helpText.Append("\t\t\tNOTE: It's NOT allowed to have a space between\r\n");
			helpText.Append("\t\t\tthe equal sign (=) and the IP-address.\r\n");
            helpText.Append("\r\n");
            helpText.Append("\t\t\tTo execute as a GUI pass NO command-line options.\r\n");
			helpText.Append("\r\n");
			helpText.Append("\t/help or /?\tDisplay Help\r\n");
			helpText.Append("\r\n");
			helpText.Append("\tEx.1)\tlanderel.exe .\\TpsViewMy.dll\r\n");
			helpText.Append("\r\n");
			helpText.Append("\tEx.2)\tlanderel.exe /build .\\TpsViewMy.dll\r\n");
			helpText.Append("\r\n");
			helpText.Append("\tEx.3)\tlanderel.exe /build .\\TpsViewMy.dll /deploy=192.168.8.141\r\n");
			helpText.Append("\r\n");
            helpText.Append("\tEx.4)\tlanderel.exe\r\n");
            helpText.Append("\r\n");

			return helpText.ToString();
		}

		/// <summary>
		/// Only the arguments are lowercased, so arg must be passed in lowercase. The first
		/// argument that starts with it wins, and an empty string means none did.
		/// </summary>
		private static string getArgument(string arg, string[] args)
		{
			string value = string.Empty;

			for(int n = 0; n < args.Length; n++)
			{
				if(args[n].ToLower().StartsWith(arg))
				{
					value = args[n];
					break;
				}
			}

			return value;
		}

      private static bool CheckIfInprocessCompile(string[] args)
      {
        foreach (string arg in args)
        {
          if (arg.ToUpper().Equals(_EXTERNALPROCESS_COMPILE))
          {
            return false;
          }

        }

        return true;
      }

		/// <summary>
		/// File.Exists resolves relative paths against the current directory, and it gives false
		/// for empty strings.
		/// </summary>
		private static string getAssemblyPath(string[] args)
		{
			string path = string.Empty;

			foreach(string file in args)
			{
				if(File.Exists(file))
				{
					path = file;
					break;
				}
			}

			return path;
		}

        /// <summary> Returns the version of the landerel license key version. Empty string 
        ///           if no license key found.</summary>
        internal static string GetLicenceKeyVersion()
        {
            // Gives the result of GetRABVersion, which is an empty string when the registry key or
            // value cannot be read.
            string versionStr = "";

            try
            {
                versionStr = GetRABVersion();
            }
            catch(System.SystemException)
            {
                // Do nothing.
            }

            return versionStr;
        }

        /// <summary>Returns the version of the RAB application when installed.</summary>
        internal static string GetRABVersion()
        {
            string versionStr = "";

            try
            {
                // A missing subkey or value leads to a NullReferenceException, which is a
                // SystemException, so the catch turns it into an empty string.
                versionStr = OpenFPSDKKey().GetValue("Version").ToString();
            }
            catch(System.SystemException)
            {
                // Do nothing.
            }

            return versionStr;
        }

        /// <summary>Returns the version of the used FlexPendant SDK.</summary>
        internal static string GetRWVersion()
        {
            string versionStr = "";

            try
            {
                // Read from the same key as GetRABVersion; an empty string is printed in the
                // banner when it is absent.
                versionStr = OpenFPSDKKey().GetValue("RWVersion").ToString();
            }
            catch(System.SystemException)
            {
                // Do nothing.
            }

            return versionStr;
        }

        /// <summary>Opens and reads the Application - Robot Application Builder - 
        ///          FlexPendant SDK registry key.</summary>
        private static Microsoft.Win32.RegistryKey OpenFPSDKKey()
        {
            // -- Open the key to "HKLM\SOFTWARE\DRAVEVIO\
            //                      Robotics IT\\Applications\Robot Application Builder\FlexPendant SDK"
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("DRAVEVIO").
                                                         OpenSubKey("Robotics IT").OpenSubKey("Applications").
                                                         OpenSubKey("Robot Application Builder 5.11").OpenSubKey("FP SDK");
        }
	}

    /// <summary>
    /// Handles the communication with the RAB Licence Manager.
    /// </summary>
    internal class LicenseInspector
    {
        private const string LIC_FEATURE_DRAVEVIO_INTERNAL_ID = "ID_DRAVEVIO_INTERNAL";
        private const string LIC_FEATURE_DRAVEVIO_INTERNAL_VERSION = "1.0";
        private const string LIC_FEATURE_FP_SDK_ID = "ID_FLEXPENDANT_SDK";
        internal const string LIC_FEATURE_FP_SDK_VERSION = "5.10";

        public LicenseInspector()
        {
            // Empty public constructor
        }

        /// <summary>
        /// The result is true unless acquiring the FlexPendant SDK feature at
        /// LIC_FEATURE_FP_SDK_VERSION throws. A new validator is created on each call.
        /// </summary>
        public static bool AnyValidLicense()
        {
          bool isValid = true;

          LICENSEMANAGERLib.LicenseValidatorClass validator = new LICENSEMANAGERLib.LicenseValidatorClass();

          if (LicenseExist( validator, LIC_FEATURE_FP_SDK_ID, LIC_FEATURE_FP_SDK_VERSION ) < 0)
          {
            isValid = false;
          }

          return isValid;
        }

        /// <summary>
        /// Returns 0 when AcquireLicense returns normally and -1 for any exception; the exception's
        /// message is not kept.
        /// </summary>
        private static int LicenseExist( LICENSEMANAGERLib.LicenseValidatorClass lValidator, string featureID, string productVersion )
        {
          int retCode = 0;

          try
          {
            lValidator.AcquireLicense( featureID, productVersion );
          }
          catch (Exception e)
          {
            _ = e.Message;
            retCode = -1;
          }
          return retCode;
        }
    }
}
