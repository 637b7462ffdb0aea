using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.Taf;


namespace DRAVEVIO.Robotics.GTPU.SDK.Tools
{
    /// <summary>
    /// Generates an SDK-view from an assembly file. 
    /// The name of the SDK-view assembly file is [sdk-viewname].gtpu.dll
    /// </summary>
    public class SDKViewBuilder : MarshalByRefObject
    {
        #region private declaration

        /// <summary>
        /// All codes are negative so callers can test success with rtVal &gt;= 0; 0 means success.
        /// </summary>
        const int
            _ASSEMBLY_NOT_FOUND_ERR = -5300,
            _ASSEMBLY_LOAD_ERR = -5301,
            _CREATE_CSFILE_ERR = -5302,
            _COMPILE_CSFILE_ERR = -5303,
            _WINCE_ASSEMBLY_DIR_ERR = -5304,
            _TAC_ATTRIBUTE_NOT_FOUND_ERR = -5305,
            _STARTPANEL_ATTRIBUTE_NOT_FOUND_ERR = -5306,
            _TPSVIEW_ATTRIBUTE_NOT_FOUND_ERR = -5307;

        static string _idString = string.Empty;

        static string _loadDir;
        static string _asmPath, _asmName;

        static TacViewInfo _tacViewInfo;

        static string _csFile;
        static StringBuilder _sbCSharpCode;

        // Hold an DirectoryInfo to the directory containing the compiled c# file
        static DirectoryInfo _csDirectory = null;

        static string _CSC_EXE = "csc.exe";
        #endregion

        /// <summary>
        /// Runs once per AppDomain, before the first static member is used, so the temp directory
        /// exists before Build writes or deletes files in it.
        /// </summary>
        static SDKViewBuilder()
        {
            AppDomainSetup ads = new AppDomainSetup();
            ads.ShadowCopyFiles = "true";            
            // The analyser uses the same folder, and Build deletes every file in it on exit, so
            // files placed there by anything else are removed too.
            string tempDir = Path.GetTempPath()+"GtpuSDK";
            if (!Directory.Exists(tempDir))
                _csDirectory = Directory.CreateDirectory(tempDir);
            else
                _csDirectory = new DirectoryInfo(tempDir);
        }

        #region GetErrorMessage
        /// <summary>
        /// Gets error messages in textual form.
        /// </summary>
        /// <param name="code">The error code to get a message from.</param>
        /// <returns>The error message paired with the error code.</returns>
        public static string GetErrorMessage(int code)
        {
            string sMsg = "Unknown error";
            switch (code)
            {
                case _ASSEMBLY_NOT_FOUND_ERR:
                    sMsg = "Can't find assembly.";
                    break;
                case _ASSEMBLY_LOAD_ERR:
                    sMsg = "Can't load assembly.";
                    break;
                case _CREATE_CSFILE_ERR:
                    sMsg = "Can't create C# file.";
                    break;
                case _COMPILE_CSFILE_ERR:
                    sMsg = "Can't start c-sharp compilator, csc.exe\r\n\tMake sure csc.exe is reachable from the the command-line.";
                    break;
                case _WINCE_ASSEMBLY_DIR_ERR:
                    sMsg = "Can't find .Net CompactFramework install directory.";
                    break;
                case _TAC_ATTRIBUTE_NOT_FOUND_ERR:
                    sMsg = "Can't find TacAttribute in assembly.\r\n\tHave you added TacAttribute to assemblyInfo.cs?";
                    break;
                case _STARTPANEL_ATTRIBUTE_NOT_FOUND_ERR:
                    sMsg = "Can't find TacStartPanelInfoAttribute in assembly.\r\n\tHave you added TacStartPanelInfoAttribute to assemblyInfo.cs?";
                    break;
                case _TPSVIEW_ATTRIBUTE_NOT_FOUND_ERR:
                    sMsg = "Can't find TpsViewAttribute in assembly.\r\n\tHave you added TpsViewAttribute to assemblyInfo.cs?";
                    break;
            }
            return sMsg;
        }
        #endregion

        /// <summary>
        /// Build method. Takes a .net assembly and generates an SDKView assembly. This assembly can be read by the GTPU.
        /// </summary>
        /// <param name="assemblyFilePath">Path to the assembly to build from.</param>
        /// <param name="sdkViewPath">Path to the generated SDKView file.</param>
        /// <returns>0 if OK, otherwise error code.</returns>
        public static int Build(string assemblyFilePath, out string sdkViewPath)
        {
            sdkViewPath = string.Empty;
            int rtVal = 0;

            //Make sure the assembly exists
            if (!File.Exists(assemblyFilePath))
                return _ASSEMBLY_NOT_FOUND_ERR;

            // Lets assemblies referenced by the view assembly load from the view's own folder
            // while its attributes are read; it is removed again before Build returns.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Resolve);

            // These statics carry state between steps and Resolve, so concurrent Build calls in
            // one AppDomain would overwrite each other.
            _asmPath = assemblyFilePath;
            _asmName = Path.GetFileNameWithoutExtension(assemblyFilePath);
            _loadDir = Path.GetDirectoryName(_asmPath);

            // Make id
            rtVal = SDKIdMaker.MakeId(assemblyFilePath, out _idString);

            ///
            /// Check/copy tac/xml attributes
            /// 
            if (rtVal >= 0)
                rtVal = copyTacAttributes(assemblyFilePath, out _tacViewInfo);

            ///
            /// Create c# file
            /// 
            if (rtVal >= 0)
            {
                // The same flag must pick both the create and the compile overload, because the
                // file path and the StringBuilder are filled only by their own branch.
                if (!ComplToolEntry._inprocessCompile)
                {
                    rtVal = createCSfile(_asmName, _idString, _tacViewInfo, out _csFile);
                }
                else
                {
                    rtVal = createCSfile(_asmName, _idString, _tacViewInfo, out _sbCSharpCode);
                }
            }

            ///
            /// Compile c# file
            /// 
            if (rtVal >= 0)
            {
                if (!ComplToolEntry._inprocessCompile)
                {
                    // The output goes next to the input assembly, named [asmName].gtpu.dll,
                    // matching the path returned in sdkViewPath.
                    rtVal = compileCSfile(_csFile, _asmName, Path.GetDirectoryName(assemblyFilePath));
                }
                else
                {
                    rtVal = compileCSfile(_sbCSharpCode, _asmName, Path.GetDirectoryName(assemblyFilePath));
                }
            }

            // Return SDKView path
            if (rtVal >= 0)
                sdkViewPath = string.Format(@"{0}\{1}.gtpu.dll", Path.GetDirectoryName(assemblyFilePath), _asmName);

            // Removing a new delegate works because delegates compare by target method, so this
            // detaches the handler added above.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(Resolve);

            //Clean up
            foreach ( FileInfo fi in _csDirectory.GetFiles() )
                fi.Delete();

            return rtVal;
        }

        #region Resolve
        /// <summary>
        /// Handles bulded views without the need to move them in mem or on disk to default asm resolver folder (GAC etc).
        /// </summary>
        /// <param name="sender">Sender object, not used.</param>
        /// <param name="args">Argument containing name of the assembly to be loaded.</param>
        /// <returns>The loaded assembly or null if assembly not found and/or failed to load.</returns>
        private static Assembly Resolve(Object sender, ResolveEventArgs args)
        {
            // _loadDir must be set in Build...

            string[] parts = args.Name.Split(new char[] { ',' });
            string loadedAsmFile = parts[0];

            string fileToLoad = string.Format(@"{0}\{1}.dll", _loadDir, loadedAsmFile);
            // A file that is not in the view's folder gives null, so resolution goes on elsewhere.
            if (!File.Exists(fileToLoad))
                return null;
            return Assembly.LoadFrom(fileToLoad);
        }
        #endregion

        #region C# code methods
        /// <summary>
        /// Produces the constructor for the SDK view.
        /// </summary>
        /// <param name="sdkViewTypeName">The SDK view we are building an assembly for.</param>
        /// <param name="tacInfo">Meta data about the actual view.</param>
        /// <returns>The constructor string for the current SDK view we are generating.</returns>
        private static string cmpsConstructor(string sdkViewTypeName, TacViewInfo tacInfo)
        {
            StringBuilder sb = new StringBuilder("public ");
            sb.Append(sdkViewTypeName);
            // Generates a parameterless constructor that passes the view's assembly name and full
            // control type to the wrapper base, e.g. public
            // MyView():base("MyView.dll","Ns.MyView"){}.
            sb.Append("():base(\"");
            sb.Append(tacInfo.AssemblyName);
            sb.Append("\",\"");
            sb.Append(tacInfo.ControlType);
            sb.Append("\"){}");
            return sb.ToString();
        }

        /// <summary>
        /// Produces the class header for the SDK view wrapper class.
        /// </summary>
        /// <param name="sdkViewTypeName">The SDK view we are building an assembly for.</param>
        /// <returns>The class header.</returns>
        private static string cmpsClassHeader(string sdkViewTypeName)
        {
            StringBuilder sb = new StringBuilder("public class ");
            sb.Append(sdkViewTypeName);
            // The wrapper must implement these three interfaces so the pendant can install,
            // activate and switch context on it; the generated new methods forward to the base.
            sb.Append(":DRAVEVIO.Robotics.Tps.SDK.Base.SDKViewWrapper, ITacSetup, ITacActivation, ITacContext");
            return sb.ToString();
        }

        /// <summary>
        /// Produces the ID attribute for the SDK view.
        /// </summary>
        /// <param name="idString">The ID we are producing an
        /// attribute from.</param>
        /// <returns>The ID attribute.</returns>
        private static string cmpsIdAttribute(string idString)
        {
            StringBuilder sb = new StringBuilder("[GtpuAsmId(\"");
            sb.Append(idString);
            sb.Append("\")]");
            return sb.ToString();
        }

        /// <summary>
        /// Produces the C# code for the pnlinfo-attribute.
        /// The (assembly resource) culture (language) to use is determined from the RAPID program running.
        /// </summary>
        /// <param name="tacInfo">The TACViewInfo containing some meta data for the view.</param>
        /// <param name="sdkViewAsmName">Generated SDK view assembly.</param>
        /// <param name="sdkViewTypeName">A string representation of the SDK view type name.</param>
        /// <returns>The text containing the source code to compile.</returns>
        private static string cmpsPnlInfoAttribute(TacViewInfo tacInfo, string sdkViewAsmName, string sdkViewTypeName)
        {
            StringBuilder sb = new StringBuilder("[TacStartPanelInfo(\"");
            sb.Append(tacInfo.PanelText);
            sb.Append("\",\"");
            sb.Append(sdkViewAsmName);
            sb.Append("\",\"");
            sb.Append(sdkViewTypeName);
            // Compared only with the empty string, so a null PanelImage still adds nothing, and
            // the ImagePath argument is left out.
            if (tacInfo.PanelImage != string.Empty)
            {
                sb.Append("\",ImagePath=@\"");
                sb.Append(tacInfo.PanelImage);
            }
            // Any tag other than Main, File or Config falls back to Main so the generated code
            // always names a valid enum member.
            if(!(tacInfo.PanelItemTag== TacStartPanelItemTag.Main || tacInfo.PanelItemTag == TacStartPanelItemTag.File || tacInfo.PanelItemTag == TacStartPanelItemTag.Config))
                sb.Append("\",ItemTag=TacStartPanelItemTag.Main");
            else {
                sb.Append("\",ItemTag=TacStartPanelItemTag.");
                sb.Append(tacInfo.PanelItemTag.ToString());
            }
            //Add accessor to resources
            //Compose resource strings to identify assembly and resource base name
            sb.Append(",ResourceAssembly = \"");
            string resAssemblyFilename=null;
            if (tacInfo.ResourceAssemblyName != null)
            {
                resAssemblyFilename = tacInfo.ResourceAssemblyName;
            } 
            else 
            {
                resAssemblyFilename = tacInfo.AssemblyName;
                // Replaces the last four characters, assumed to be ".dll", e.g. "MyView.dll"
                // becomes "MyView.resources.dll".
                resAssemblyFilename = resAssemblyFilename.Substring(0, resAssemblyFilename.Length - 4) + ".resources.dll";
            }
            sb.Append(resAssemblyFilename);
            sb.Append("\"");

            //Extract namespace from class name (cut class)
            int idx = tacInfo.ControlType.LastIndexOf('.');

            // Throws if ControlType has no dot, since LastIndexOf returns -1; e.g. "Ns.Sub.MyView"
            // gives namespace "Ns.Sub" and base name "Ns.Sub.strings".
            string nameSpace = tacInfo.ControlType.Substring(0, idx);
            //Add .strings to resource base name
            string resBaseName = nameSpace + ".strings";
            
            sb.Append(",ResourceBaseName = \"");
            sb.Append(resBaseName);
            sb.Append("\"");

            // Closeable is written only when false, leaving the attribute's own default for the
            // true case.
            if (!tacInfo.Closeable) {
                sb.Append(",Closeable = false");
            }
             
            sb.Append(")]");
            return sb.ToString();
        }

        /// <summary>
        /// Produces the tac attribute for the SDK view wrapper class.
        /// </summary>
        /// <param name="tacInfo">The TACViewInfo containing some meta data for the view.</param>
        /// <returns>A string containing the text of the TacAttribute for the SDK view.</returns>
        private static string cmpsTacAttribute(TacViewInfo tacInfo)
        {
            StringBuilder sb = new StringBuilder("[Tac(TacContainerType.");
            sb.Append(tacInfo.TacContainerType.ToString());
            sb.Append(",\"");
            // Text values are inserted without escaping, so a quote or backslash in them would
            // break the generated source; image paths go into verbatim strings, keeping their
            // backslashes.
            sb.Append(tacInfo.ButtonText);
            sb.Append("\",@\"");
            sb.Append(tacInfo.ButtonImage);
            sb.Append("\",");
            if (tacInfo.StartupMode == TacStartupMode.Manual) {
                sb.Append("StartupMode = TacStartupMode.Manual");
            } else {
                sb.Append("StartupMode = TacStartupMode.Automatic");
            }
            sb.Append(")]");
            return sb.ToString();
        }

        /// <summary>
        /// Creates the C# sourcefile from a template.
        /// </summary>
        /// <param name="asmName">The SDK-view assembly name.</param>
        /// <param name="idString">The ID-string identifying the SDK-view.</param>
        /// <param name="tacInfo">The tac info for the view.</param>
        /// <param name="cSharpPath">File path to the file that was created.</param>
        /// <returns>Integer that is less than zero if an error has occurred.</returns>
        private static int createCSfile(string asmName, string idString, TacViewInfo tacInfo, out string cSharpPath)
        {
            cSharpPath = string.Empty;
            int rtVal = 0;
            try
            {
                // The file name is fixed, so each Build overwrites the previous sdkview.cs in the
                // shared temp folder.
                cSharpPath = _csDirectory.FullName+@"\sdkview.cs";
                using (StreamWriter cSharpSourceFile = new StreamWriter(cSharpPath))
                {
                    // Get class name from control type
                    string cn = ".";
                    char[] cna = cn.ToCharArray();
                    string[] ctsa = tacInfo.ClassName.Split(cna);
                    // The last dot-separated segment becomes the generated class name, e.g.
                    // "Ns.Sub.MyView" gives "MyView".
                    string className = ctsa[ctsa.Length - 1];


                    // Flushing after each line means a failure partway still leaves the lines
                    // written so far on disk.
                    cSharpSourceFile.AutoFlush = true;
                    cSharpSourceFile.WriteLine("using System;");
                    cSharpSourceFile.WriteLine("using System.Windows.Forms;");
                    cSharpSourceFile.WriteLine("using DRAVEVIO.Robotics.Taf.Base;");
                    cSharpSourceFile.WriteLine("using DRAVEVIO.Robotics.Tps.SDK.Base;");
                    cSharpSourceFile.WriteLine("namespace DRAVEVIO.Robotics.SDK.Views");
                    cSharpSourceFile.WriteLine("{");
                    cSharpSourceFile.WriteLine(cmpsTacAttribute(tacInfo));
                    cSharpSourceFile.WriteLine(cmpsPnlInfoAttribute(tacInfo, asmName + ".gtpu.dll", "DRAVEVIO.Robotics.SDK.Views." + className));
                    // Uses the static _idString that Build set, not the idString parameter.
                    cSharpSourceFile.WriteLine(cmpsIdAttribute(_idString));
                    cSharpSourceFile.WriteLine(cmpsClassHeader(className));
                    cSharpSourceFile.WriteLine("{");
                    cSharpSourceFile.WriteLine(cmpsConstructor(className, tacInfo));
                    cSharpSourceFile.WriteLine("public new void Uninstall(){base.Uninstall();}");
                    cSharpSourceFile.WriteLine("public new bool Install(object tafSite, object initData){return base.Install(tafSite, initData);}");
                    cSharpSourceFile.WriteLine("public new void Deactivate(){base.Deactivate();}");
                    cSharpSourceFile.WriteLine("public new void Activate(){base.Activate();}");
                    cSharpSourceFile.WriteLine("public new void InitNewContext(object o){base.InitNewContext(o);}");
                    cSharpSourceFile.WriteLine("}");
                    cSharpSourceFile.WriteLine("}");
                }
            }
            catch
            {
                rtVal = _CREATE_CSFILE_ERR;
            }
            return rtVal;
        }

        /// <summary>
        /// Creates the C# sourcefile from a template and places it in StringBuilder.
        /// </summary>
        /// <param name="asmName">The SDK-view assembly name.</param>
        /// <param name="idString">The ID-string identifying the SDK-view.</param>
        /// <param name="tacInfo">The tac info for the view.</param>
        /// <param name="cSharpSource">The C# source ready for compilation.</param>
        /// <returns>Integer that is less than zero if an error has occurred.</returns>
        private static int createCSfile(string asmName, string idString, TacViewInfo tacInfo, out StringBuilder cSharpSource)
        {
            cSharpSource = new StringBuilder();
            int rtVal = 0;
            try
            {
                // Get class name from control type
                string cn = ".";
                char[] cna = cn.ToCharArray();
                string[] ctsa = tacInfo.ClassName.Split(cna);
                string className = ctsa[ctsa.Length - 1];

                cSharpSource.Append("using System;\r\n");
                cSharpSource.Append("using System.Windows.Forms;\r\n");
                cSharpSource.Append("using DRAVEVIO.Robotics.Taf.Base;\r\n");
                cSharpSource.Append("using DRAVEVIO.Robotics.Tps.SDK.Base;\r\n");
                cSharpSource.Append("namespace DRAVEVIO.Robotics.SDK.Views\r\n");
                cSharpSource.Append("{\r\n");
                cSharpSource.Append(cmpsTacAttribute(tacInfo));
                cSharpSource.Append("\r\n");
                cSharpSource.Append(cmpsPnlInfoAttribute(tacInfo, asmName + ".gtpu.dll", "DRAVEVIO.Robotics.SDK.Views." + className));
                cSharpSource.Append("\r\n");
                cSharpSource.Append(cmpsIdAttribute(_idString));
                cSharpSource.Append("\r\n");
                cSharpSource.Append(cmpsClassHeader(className));
                cSharpSource.Append("\r\n");
                cSharpSource.Append("{\r\n");
                cSharpSource.Append(cmpsConstructor(className, tacInfo));
                cSharpSource.Append("\r\n");
                cSharpSource.Append("public new void Uninstall(){base.Uninstall();}\r\n");
                cSharpSource.Append("public new bool Install(object tafSite, object initData){return base.Install(tafSite, initData);}\r\n");
                cSharpSource.Append("public new void Deactivate(){base.Deactivate();}\r\n");
                cSharpSource.Append("public new void Activate(){base.Activate();}\r\n");
                cSharpSource.Append("public new void InitNewContext(object o){base.InitNewContext(o);}\r\n");
                cSharpSource.Append("}\r\n");
                cSharpSource.Append("}\r\n");
            }
            catch
            {
                rtVal = _CREATE_CSFILE_ERR;
            }
            return rtVal;
        }

        /// <summary>
        /// Copies the TAC attributes from the input assembly.
        /// </summary>
        /// <param name="assemblyFilePath">Path to assembly to copy attributes from.</param>
        /// <param name="tacViewInfo">An object wrapping the TAC attributes.</param>
        /// <returns>0 if OK. Otherwise a error code.</returns>
        private static int copyTacAttributes(string assemblyFilePath, out TacViewInfo tacViewInfo)
        {
            tacViewInfo = new TacViewInfo();
            int rtVal = 0;
            try
            {
                Assembly asm = Assembly.LoadFrom(assemblyFilePath);

                // LoadFrom throws rather than returning null, so a load failure usually reaches
                // the catch as a non-numeric message and becomes -1.
                if (asm == null)
                    throw new Exception(_ASSEMBLY_LOAD_ERR.ToString());

                
                object[] attrs = asm.GetCustomAttributes(typeof(TpsViewAttribute), false);
                // Exactly one TpsViewAttribute is required; none or several both give the TPSVIEW
                // error.
                if (attrs.Length != 1)
                    throw new Exception(_TPSVIEW_ATTRIBUTE_NOT_FOUND_ERR.ToString());
                TpsViewAttribute tpsViewAttr = (TpsViewAttribute)attrs[0];

                //Tac Button info
                tacViewInfo.ButtonText = tpsViewAttr.Text;
                tacViewInfo.ButtonImage = tpsViewAttr.TaskBarImagePath;
                     


                if (tpsViewAttr.TpsViewType == TpsViewType.File)
                    tacViewInfo.TacContainerType = TacContainerType.FileView;
                else if (tpsViewAttr.TpsViewType == TpsViewType.Settings)
                    tacViewInfo.TacContainerType = TacContainerType.ConfigurationView;
                else
                    tacViewInfo.TacContainerType = TacContainerType.SystemView;

                //Startpanel info
                tacViewInfo.PanelText = tpsViewAttr.Text;
                tacViewInfo.PanelImage = tpsViewAttr.DRAVEVIOMenuImagePath;
                if (tpsViewAttr.StartPanelLocation == StartPanelLocation.File)
                    tacViewInfo.PanelItemTag = TacStartPanelItemTag.File;
                else if (tpsViewAttr.StartPanelLocation == StartPanelLocation.Settings)
                    tacViewInfo.PanelItemTag = TacStartPanelItemTag.Config;
                else
                    tacViewInfo.PanelItemTag = TacStartPanelItemTag.Main;

                tacViewInfo.AssemblyName = tpsViewAttr.AssemblyName;
                tacViewInfo.ControlType = tpsViewAttr.TpsViewClassName;
   


                if (tpsViewAttr.StartupType == TpsViewStartupTypes.Manual)
                    tacViewInfo.StartupMode = TacStartupMode.Manual;
                else
                    tacViewInfo.StartupMode = TacStartupMode.Automatic;
                
                //Add resource assembly name (can contain path)
                tacViewInfo.ResourceAssemblyName = tpsViewAttr.ResourceAssembly;                

                tacViewInfo.ClassName = tpsViewAttr.TpsViewClassName;

                tacViewInfo.Closeable = tpsViewAttr.Closeable;
            }
            catch (Exception ex)
            {
                // Error codes travel as exception message text; any message that is not one of the
                // listed codes maps to -1.
                if (!Int32.TryParse(ex.Message, out rtVal))
                    rtVal = -1;
                switch (rtVal)
                {
                    case _ASSEMBLY_LOAD_ERR:
                        rtVal = _ASSEMBLY_LOAD_ERR;
                        break;
                    case _TAC_ATTRIBUTE_NOT_FOUND_ERR:
                        rtVal = _TAC_ATTRIBUTE_NOT_FOUND_ERR;
                        break;
                    case _STARTPANEL_ATTRIBUTE_NOT_FOUND_ERR:
                        rtVal = _STARTPANEL_ATTRIBUTE_NOT_FOUND_ERR;
                        break;
                    case _TPSVIEW_ATTRIBUTE_NOT_FOUND_ERR:
                        rtVal = _TPSVIEW_ATTRIBUTE_NOT_FOUND_ERR;
                        break;
                    default:
                        rtVal = -1;
                        break;
                }
            }
            return rtVal;
        }

        /// <summary>
        /// Asks the OS to execute csc.exe to compile given file.
        /// </summary>
        /// <param name="csFilePath">C# cource file to compile.</param>
        /// <param name="asmName">Name of the assembly to be created. (omit .gtpu.dll)</param>
        /// <param name="outPutPath">Path to directory where the assembly is to be stored.</param>
        /// <returns>0 if OK, otherwise error code.</returns>
        private static int compileCSfile(string csFilePath, string asmName, string outPutPath)
        {
            int rtVal = 0;
            try
            {
                string refPath = "";
                string sdkRefPath = ComplToolEntry.GetBinPath();
                string args = cscArguments(asmName, csFilePath, outPutPath, refPath, sdkRefPath);

                Process proc = new Process();
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.FileName = _CSC_EXE;
                proc.StartInfo.Arguments = args;
                // UseShellExecute false makes Start search csc.exe on the PATH; if it cannot be
                // started Start throws, giving the compile error code. csc prints its own errors,
                // and a failed compile (non-zero exit code) produces no assembly.
                if (proc.Start())
                {
                    proc.WaitForExit();
                    if (proc.ExitCode != 0)
                        rtVal = -1;
                }
                else
                    rtVal = -1;

                proc.Dispose();
                proc = null;
            }
            catch
            {
                rtVal = _COMPILE_CSFILE_ERR;
            }
            return rtVal;
        }

        /// <summary>
        /// Compile the c-sharp source.
        /// </summary>
        /// <param name="sbCSharpSource">StringBuilder containing the C# source.</param>
        /// <param name="asmName">Name of the assembly to be created. (omit .gtpu.dll)</param>
        /// <param name="outPutPath">Path to directory where the assembly is to be stored.</param>
        /// <returns>0 if OK, otherwise error code.</returns>
        private static int compileCSfile(StringBuilder sbCSharpSource, string asmName, string outPutPath) 
        {
            int rtVal = 0;
            try
            {                
                string refPath = "";
                string sdkRefPath = ComplToolEntry.GetBinPath();
                string args = cscArguments(asmName, outPutPath, refPath, sdkRefPath);

                Microsoft.CSharp.CSharpCodeProvider codeProvider = new Microsoft.CSharp.CSharpCodeProvider();
                System.CodeDom.Compiler.CompilerParameters compilerParams = new System.CodeDom.Compiler.CompilerParameters();

                // /out is passed through CompilerOptions, which sets the output path on disk; only
                // framework and SDK references are added.
                compilerParams.CompilerOptions = args;
                // The same path as /out, so a compiler host that checks its own output file
                // (Mono's does) finds the assembly there.
                compilerParams.OutputAssembly = string.Format(@"{0}\{1}.gtpu.dll", outPutPath, asmName);

                System.CodeDom.Compiler.CompilerResults crs = codeProvider.CompileAssemblyFromSource(compilerParams,sbCSharpSource.ToString());
                               
                if (crs.Errors.HasErrors)
                {
                    Console.WriteLine(string.Format("\tFailed to generate assembly: {0}.gtpu.dll", asmName));
                    System.CodeDom.Compiler.CompilerError crsErr = null;
                    // Warnings are printed and the first real error is kept; only that first error
                    // is reported.
                    foreach (System.CodeDom.Compiler.CompilerError ce in crs.Errors)
                    {
                        if(ce.IsWarning) 
                            Console.WriteLine(string.Format("\tWARNING #{0}: {1}", ce.ErrorNumber, ce.ErrorText));
                        else if(crsErr == null)
                            crsErr = ce;
                    }
                    if (crsErr != null) {
                        // Compile errors surface as an exception to the caller of Build rather
                        // than as a return code, and the cleanup in Build is skipped.
                        throw new System.Exception(string.Format("\tERROR #{0}: {1}", crsErr.ErrorNumber, crsErr.ErrorText));
                        
                    }
                    // Not reached: with HasErrors an error is kept and thrown above; warnings alone pass.
                    rtVal = _COMPILE_CSFILE_ERR;
                }
                else
                    Console.WriteLine(string.Format("\tGenerated assembly: {0}.gtpu.dll", asmName));
                Console.WriteLine();
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return rtVal;
        }

        /// <summary>
        /// Generate compilator args from parameters.
        /// </summary>
        /// <param name="asmName">Name of the assembly to be created.</param>
        /// <param name="csFile">Path to source file to compile.</param>
        /// <param name="outPutPath">Path to directory where the assembly is to be stored.</param>
        /// <param name="refPath">Path to directory where the assembly imports triggering id is to be found.</param>
        /// <param name="sdkRefPath">Path to directory where the import trigger id assembly is to be found.</param>
        /// <returns>Compiler args.</returns>
        private static string cscArguments(string asmName, string csFile, string outPutPath, string refPath, string sdkRefPath)
        {
            StringBuilder sb = new StringBuilder(
                string.Format(@"/noconfig /nostdlib+ /t:library {0}/out:", (char)34));
            sb.Append(outPutPath);
            sb.Append("\\");
            sb.Append(asmName);
            sb.Append(string.Format(".gtpu.dll{0}", (char)34));
            sb.Append(string.Format(" {0}{1}{2}", (char)34, csFile, (char)34));
            sb.Append(cmpsReferenceArg(refPath, "mscorlib.dll"));
            sb.Append(cmpsReferenceArg(refPath, "System.dll"));
            sb.Append(cmpsReferenceArg(refPath, "System.Windows.Forms.dll"));
            sb.Append(cmpsReferenceArg(sdkRefPath, "DRAVEVIO.Robotics.Tps.SDK.Base.dll"));
            sb.Append(cmpsReferenceArg(sdkRefPath, "DRAVEVIO.Robotics.Taf.Base.dll"));
            return sb.ToString();
        }

        /// <summary>
        /// Set up compiler arguments from parameters for in-process compilation.
        /// </summary>
        /// <param name="asmName">Name of the assembly to be created.</param>
        /// <param name="outPutPath">Path to directory where the assembly is to be stored.</param>
        /// <param name="refPath">Path to directory where the assembly imports triggering id is to be found.</param>
        /// <param name="sdkRefPath">Path to directory where the import trigger id assembly is to be found.</param>
        /// <returns>Compiler args.</returns>
        private static string cscArguments(string asmName, string outPutPath, string refPath, string sdkRefPath)
        {
            StringBuilder sb = new StringBuilder(
                string.Format(@"/noconfig /t:library {0}/out:", (char)34));
            sb.Append(outPutPath);
            sb.Append("\\");
            sb.Append(asmName);
            sb.Append(string.Format(".gtpu.dll{0}", (char)34));
            
            sb.Append(cmpsReferenceArg(refPath, "System.dll"));
            sb.Append(cmpsReferenceArg(refPath, "System.Windows.Forms.dll"));

            sb.Append(cmpsReferenceArg(sdkRefPath, "DRAVEVIO.Robotics.Tps.SDK.Base.dll"));
            sb.Append(cmpsReferenceArg(sdkRefPath, "DRAVEVIO.Robotics.Taf.Base.dll"));

            return sb.ToString();
        }

        /// <summary>
        /// Compose reference argument from given arguments.
        /// </summary>
        /// <param name="refPath">Path to reference dll.</param>
        /// <param name="refAsmName">Name of the reference assembly.</param>
        /// <returns>Reference arguemnt.</returns>
        private static string cmpsReferenceArg(string refPath, string refAsmName)
        {
            StringBuilder sb = new StringBuilder(string.Format(" {0}/r:", (char)34));
            // An empty refPath yields a bare file name, which the compiler resolves from its own
            // default search folders.
            if(refPath.Length > 0) {
                sb.Append(refPath);
                sb.Append("\\");
            }
            sb.Append(refAsmName);
            sb.Append((char)34);
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Gets the directory containing sdkview binaries.
        /// </summary>
        /// <returns>Path to SDkview binaries.</returns>
        private static string getSdkBinDirectory() {
            return Application.StartupPath;
        }
    }
}
