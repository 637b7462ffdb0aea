using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace DRAVEVIO.Robotics.GTPU.SDK.Tools
{
    /// <summary>
    /// Used for analysing the referensed assemblys and code in an assembly.
    /// </summary>
    public class GtpuComplAnalyzer
    {
        #region private declaration

        const int
			// prolog exit codes
			_ASSEMBLY_NOT_FOUND_ERR = -5200,
			_NOT_ALLOWED_CODE_ERR = -5201,
			_DISASSEMBLY_ERR = -5202;

		static string _asmPath, _asmName;
        static string _ILDASM_EXE = "ildasm.exe";
        static StringBuilder _regPattern = null;

        static StringBuilder _sbMessage = null;

        // Hold an DirectoryInfo to the directory containing the IL-files
        static DirectoryInfo _ilDirectory = null;
        #endregion

        static GtpuComplAnalyzer()
        {
            // Any IL line containing one of these names is flagged, e.g. a call into
            // System.IO.File or a type deriving from System.Windows.Forms.Form.
            _regPattern = new StringBuilder(@"DRAVEVIO\.Robotics\.Dcl");
            _regPattern.Append("|");
            _regPattern.Append(@"System\.IO\.");
            _regPattern.Append("|");
            _regPattern.Append(@"System\.Runtime\.InteropServices");
            _regPattern.Append("|");
            _regPattern.Append(@"System\.Windows\.Forms\.Form");
            _regPattern.Append("|");
            // Flags calls on System.Reflection.Assembly; the trailing dot matches any one
            // character after the double colon.
            _regPattern.Append(@"System\.Reflection\.Assembly::."); //Usage of Reflection other than Reflect;DRAVEVIO.Robotics.Tps.SDK.Base

            if (_ilDirectory == null)
            {
                // The same temp folder as the view builder, so Analyze's cleanup also removes that
                // builder's files.
                string tempDir = Path.GetTempPath() + "GtpuSDK";
                if (!Directory.Exists(tempDir))
                    _ilDirectory = Directory.CreateDirectory(tempDir);
                else
                    _ilDirectory = new DirectoryInfo(tempDir);
            }
        }

        /// <summary>
        /// Gets error messages in textual form.
        /// </summary>
        /// <param name="code">The error code to get a message from.</param>
        /// <returns>The error message paired with the error code.</returns>
        public static string GetErrorMessage(int code)
        {
            string sMsg = "[GtpuComplAnalyzer]: Unknown error";
            switch (code)
            {
                case _ASSEMBLY_NOT_FOUND_ERR:
                    sMsg = "[GtpuComplAnalyzer]: Can't find assembly.";
                    break;
                case _NOT_ALLOWED_CODE_ERR:
                    // Valid only after Analyze found forbidden code; _sbMessage is null otherwise
                    // and this line would throw.
                    sMsg = "[GtpuComplAnalyzer]: Found not allowed code:" + _sbMessage.ToString();
                    break;
                case _DISASSEMBLY_ERR:
                    sMsg = "[GtpuComplAnalyzer]: Can't dissasembly assembly";
                    break;
            }
            return sMsg;
        }

        /// <summary>
        /// Analyzes an assembly to see if it can be used in the GTPU envirnment of DRAVEVIO Robotics.
        /// </summary>
        /// <param name="assemblyFilePath">Path to the assembly to be analyzed.</param>
        /// <returns>0 if OK, otherwise error code.</returns>
        public static int Analyze(string assemblyFilePath)
        {
            int rtVal = 0;
            if (File.Exists(assemblyFilePath))
            {
                // Reset per run so messages from an earlier assembly are not repeated.
                _sbMessage = null;

                _asmPath = assemblyFilePath;
                _asmName = Path.GetFileNameWithoutExtension(assemblyFilePath);

                FileStream ilFile;
                rtVal = generateMSIL(out ilFile);

                if (rtVal >= 0)
                    rtVal = readMSIL(ilFile);
                
                // Close and delete il file
                if (ilFile != null)
                {
                    ilFile.Close();
                    //Clean up directory..
                    foreach (FileInfo fi in _ilDirectory.GetFiles())
                        fi.Delete();
                }
            }
            else
            {
                rtVal = _ASSEMBLY_NOT_FOUND_ERR;
            }
            return rtVal;
        }

        /// <summary>
        /// Reads the generated MSIL produced from input assembly.
        /// </summary>
        /// <param name="stream">The stream containing the MSIL.</param>
        /// <returns>0 if OK, otherwise error code.</returns>
        private static int readMSIL(FileStream stream)
        {
            int rtVal=0;
            StreamReader sr = new StreamReader(stream);
            string line;
            // Every line is scanned and every match appended, so the message lists all
            // occurrences, duplicates included.
            while ((line = sr.ReadLine()) != null)
            {
                MatchCollection matches = Regex.Matches(line, _regPattern.ToString());
                if (matches.Count > 0)
                {
                    rtVal = _NOT_ALLOWED_CODE_ERR;
                    if (_sbMessage == null)
                        _sbMessage = new StringBuilder("The DRAVEVIO GTPU Compliance Tool found:\r\n");

                    foreach (Match m in matches)
                    {
                        _sbMessage.Append("\t");
                        _sbMessage.Append(m.Value);
                        _sbMessage.Append("\r\n");
                    }
                }
            }
            return rtVal;
        }

        /// <summary>
        /// ask the os to execute ILdasm.exe to
        /// generate MSIL from input assembly.
        /// </summary>
        /// <param name="msilStream">A output-file-stream containing the MSIL from input assembly.</param>
        /// <returns>0 if OK, otherwise error code.</returns>
        private static int generateMSIL(out FileStream msilStream)
        {
            int rtVal = 0;
            StringBuilder sbMsilFile = new StringBuilder(_ilDirectory.FullName);
            sbMsilFile.Append("\\");
            sbMsilFile.Append(_asmName);
            sbMsilFile.Append(".il");
            StringBuilder sbIldasmArgs = new StringBuilder("/bytes ");
            sbIldasmArgs.Append("/nobar ");
            sbIldasmArgs.Append(string.Format("{0}{1}{2}", (char)34, _asmPath, (char)34));
            sbIldasmArgs.Append(" /out=");
            sbIldasmArgs.Append(string.Format("{0}{1}{2}", (char)34, sbMsilFile.ToString(), (char)34));

            Process proc = new Process();
            proc.StartInfo.FileName = _ILDASM_EXE;
            proc.StartInfo.Arguments = sbIldasmArgs.ToString();
            // The ildasm exit code is not checked; if it wrote no file, the FileStream open throws
            // out of Analyze.
            if (proc.Start())
            { 
                proc.WaitForExit();
                // Left open for readMSIL; Analyze closes it before deleting the folder's files,
                // since an open file could not be deleted.
                msilStream = new FileStream(sbMsilFile.ToString(), FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            else
            {
                msilStream = null;
                rtVal = _DISASSEMBLY_ERR;
            }

            proc.Dispose();
            proc = null;

            return rtVal;
        }
    }
}
