/*
 * Drives the landerel tool end to end. Landerel compiles small view assemblies with CodeDOM into a
 * temp folder that is emptied first. It then runs landerel.exe under mono, with the folder
 * stubs/tools put first on PATH. The resulting NAME.gtpu.dll is loaded from its bytes so the test
 * can read the attributes of its proxy class. ToolTests checks the help text and error texts, and
 * how the view's TpsViewAttribute maps onto the Tac attributes. It also calls the private command
 * helpers through reflection and clicks through MainForm by way of a compiled driver program.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using DRAVEVIO.Robotics.GTPU.SDK.Tools;
using DRAVEVIO.Robotics.Taf.Base;
using DRAVEVIO.Robotics.Tps.SDK.Base;
using Xunit;

namespace DRAVEVIO.Tests
{
    /// <summary>Runs landerel.exe from its build folder as a user does, on views compiled here.</summary>
    public static class Landerel
    {
        /// <summary>
        /// Every other path here is derived from the folder that holds the test assembly.
        /// </summary>
        public static readonly string TestBin = Path.GetDirectoryName(typeof(Landerel).Assembly.Location);
        public static readonly string Root = Path.GetFullPath(Path.Combine(TestBin, "../../../.."));
        /// <summary>
        /// The configuration folder name is taken from the parent of TestBin. For example, TestBin
        /// R/tests/bin/Debug/net48 gives Root R and Dir
        /// R/006_DRAVEVIORoboticsGTPUSDKTools/bin/Debug/net48.
        /// </summary>
        public static readonly string Dir = Path.Combine(Root, "006_DRAVEVIORoboticsGTPUSDKTools/bin",
            Path.GetFileName(Path.GetDirectoryName(TestBin)), "net48");

        public static string TempDir(string name)
        {
            // Any earlier folder is deleted recursively, so a .gtpu.dll left by a previous run
            // cannot satisfy a later File.Exists check.
            string dir = Path.Combine(Path.GetTempPath(), "landerel-tests", name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Compiles a C# source into PATH with the given references from the test folder.</summary>
        public static void Compile(string path, string source, params string[] refs)
        {
            // An output path ending in ".exe", such as driver.exe, is compiled with an entry
            // point. Any other path becomes a library.
            var p = new CompilerParameters { OutputAssembly = path, GenerateExecutable = path.EndsWith(".exe") };
            p.ReferencedAssemblies.Add("System.dll");
            // A reference found in the test folder is passed by full path. Otherwise the bare
            // name, such as System.Windows.Forms.dll, is left for the compiler to resolve.
            foreach (string r in refs) p.ReferencedAssemblies.Add(File.Exists(Path.Combine(TestBin, r)) ? Path.Combine(TestBin, r) : r);
            CompilerResults res = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(p, source);
            // Only the first compiler error is reported in the failure message.
            Assert.False(res.Errors.HasErrors, res.Errors.Count > 0 ? res.Errors[0].ToString() : "");
        }

        /// <summary>A view assembly DIR/NAME.dll; ATTR is the rest of its TpsViewAttribute after the class name, or null for none.</summary>
        public static string View(string dir, string name, string attr)
        {
            string path = Path.Combine(dir, name + ".dll");
            // The generated attribute passes NAME without ".dll" as the assembly name and
            // "Ns.Sub.MyView" as the type, which matches the class declared below. When attr is
            // null no attribute is emitted, and BuildErrors uses that to trigger the "Can't find
            // TpsViewAttribute" error.
            Compile(path, "using DRAVEVIO.Robotics.Tps.Taf;\n"
                + (attr == null ? "" : "[assembly: TpsView(\"My View\", \"menu.gif\", \"tb.gif\", \"" + name + "\", \"Ns.Sub.MyView\", " + attr + ")]\n")
                + "namespace Ns.Sub { public class MyView : ITpsViewSetup { public bool Install(object s, object d) { return true; } public void Uninstall() { } } }",
                "DRAVEVIO.Robotics.Tps.Taf.dll");
            return path;
        }

        /// <summary>Runs EXE (landerel.exe by default) under Mono with the stand-ins of stubs/tools on PATH; returns its output.</summary>
        public static string Run(params string[] args)
        {
            // A null working directory makes RunExe fall back to TestBin.
            return RunExe(null, Path.Combine(Dir, "landerel.exe"), args);
        }

        public static string RunExe(string cwd, string exe, params string[] args)
        {
            // Each argument is wrapped in quotes. For example, {"/build", "/t/a.dll"} becomes
            // "exe" "/build" "/t/a.dll". With no arguments at all, a single empty quoted argument
            // is still appended.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + string.Join("\" \"", args) + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            psi.WorkingDirectory = cwd ?? TestBin;
            // MONO_IOMAP=all asks Mono to map path case and separators loosely for the tool.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // ":" is the Unix PATH separator. Putting stubs/tools first means programs there, such
            // as csc.exe, are found before the system ones.
            psi.EnvironmentVariables["PATH"] = Path.Combine(Root, "stubs/tools") + ":" + Environment.GetEnvironmentVariable("PATH");
            using (Process p = Process.Start(psi))
            {
                // Both streams are read asynchronously before the wait, so a full pipe on either
                // stream cannot stall the child while WaitForExit blocks.
                var output = p.StandardOutput.ReadToEndAsync();
                var err = p.StandardError.ReadToEndAsync();
                // The process gets 60 seconds, after which it is killed and the test fails.
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    Assert.Fail(exe + " did not finish");
                }
                // Stdout is followed by stderr, so asserts match text from either stream.
                return output.Result + err.Result;
            }
        }

        /// <summary>The attributes of the proxy class in DIR/NAME.gtpu.dll.</summary>
        public static object[] ProxyAttributes(string dir, string name)
        {
            // Loading from bytes avoids holding the file open, so TempDir can delete the folder on
            // the next run.
            Assembly proxy = Assembly.Load(File.ReadAllBytes(Path.Combine(dir, name + ".gtpu.dll")));
            // Passing true makes a missing proxy type throw instead of returning null.
            Type t = proxy.GetType("DRAVEVIO.Robotics.SDK.Views.MyView", true);
            Assert.True(typeof(SDKViewWrapper).IsAssignableFrom(t) && typeof(ITacSetup).IsAssignableFrom(t));
            // Passing false returns only the attributes declared on the proxy class itself.
            return t.GetCustomAttributes(false);
        }

        public static T Attr<T>(object[] attrs)
        {
            // Returns the first attribute of type T, or null when none matches.
            return (T)Array.Find(attrs, a => a is T);
        }

        public static object Private(Type t, string method, params object[] args)
        {
            // Finds a non-public static method by name and invokes it with a null target.
            return t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }
    }

    public class ToolTests
    {
        [Fact]
        public void HelpAndUnknownCommand()
        {
            Assert.Contains("Compliance Tool command-line options", Landerel.Run("/help"));
            Assert.Contains("/help or /?", Landerel.Run("/?"));
            Assert.Contains("Error: Unknown command", Landerel.Run("/nothing"));
        }

        [Fact]
        public void BuildWritesProxyWithTheViewsAttributes()
        {
            string dir = Landerel.TempDir("build");
            string view = Landerel.View(dir, "TpsViewA", "StartPanelLocation.Left, TpsViewType.Static");

            // The path is absolute, so the default working directory does not matter here.
            string output = Landerel.Run("/build", view);

            Assert.Contains("Success: Build of SDKView proxy succeeded.", output);
            object[] attrs = Landerel.ProxyAttributes(dir, "TpsViewA");
            TacAttribute tac = Landerel.Attr<TacAttribute>(attrs);
            // A Static view with Left location and no other settings yields SystemView, Main,
            // Manual startup and Closeable true.
            Assert.Equal(TacContainerType.SystemView, tac.ContainerType);
            Assert.Equal("My View", tac.ButtonText);
            Assert.Equal("tb.gif", tac.ButtonImage);
            Assert.Equal(TacStartupMode.Manual, tac.StartupMode);
            TacStartPanelInfoAttribute panel = Landerel.Attr<TacStartPanelInfoAttribute>(attrs);
            Assert.Equal("TpsViewA.gtpu.dll", panel.Assembly);
            Assert.Equal("DRAVEVIO.Robotics.SDK.Views.MyView", panel.Type);
            Assert.Equal("menu.gif", panel.ImagePath);
            Assert.Equal(TacStartPanelItemTag.Main, panel.ItemTag);
            // A resources assembly name is derived from NAME even though the view declared none.
            // The base name is the view type's namespace "Ns.Sub" plus ".strings".
            Assert.Equal("TpsViewA.resources.dll", panel.ResourceAssembly);
            Assert.Equal("Ns.Sub.strings", panel.ResourceBaseName);
            Assert.True(panel.Closeable);
            // The Id is the view DLL's length in bytes, written as a decimal string.
            Assert.Equal(new FileInfo(view).Length.ToString(), Landerel.Attr<GtpuAsmIdAttribute>(attrs).Id);
        }

        [Fact]
        public void BarePathBuildsThroughExternalCompiler()
        {
            string dir = Landerel.TempDir("external");
            Landerel.View(dir, "TpsViewE", "StartPanelLocation.Right, TpsViewType.Dynamic");

            // The bare relative path, with no /build, still builds, because getFirstCmd treats a
            // non-slash argument as "build". The working directory is set to dir so
            // "./TpsViewE.dll" resolves.
            Assert.Contains("Success: Build of SDKView proxy succeeded.", Landerel.RunExe(dir, Path.Combine(Landerel.Dir, "landerel.exe"), "./TpsViewE.dll", "/EXTERNALPROCESSCOMPILE"));
            Assert.Equal("TpsViewE.gtpu.dll", Landerel.Attr<TacStartPanelInfoAttribute>(Landerel.ProxyAttributes(dir, "TpsViewE")).Assembly);
        }

        [Fact]
        public void BuildErrors()
        {
            string dir = Landerel.TempDir("errors");
            // This builds four failing inputs: no attribute, a name not starting with TpsView, a
            // file that is not an assembly, and a path that does not exist.
            string noAttr = Landerel.View(dir, "TpsViewNone", null);
            string other = Landerel.View(dir, "OtherView", "StartPanelLocation.Left, TpsViewType.Static");
            string junk = Path.Combine(dir, "TpsViewJunk.dll");
            File.WriteAllText(junk, "not an assembly");

            Assert.Contains("Can't find TpsViewAttribute in assembly.", Landerel.Run("/build", noAttr));
            Assert.Contains("Invalid assembly name. Make sure it starts with 'TpsView'.", Landerel.Run("/build", other));
            Assert.Contains("is NOT a .NET assembly.", Landerel.Run("/build", junk));
            Assert.Contains("Error: Can't find assembly.", Landerel.Run("/build", Path.Combine(dir, "TpsViewMissing.dll")));
            // A failed build writes no proxy.
            Assert.False(File.Exists(Path.Combine(dir, "TpsViewNone.gtpu.dll")));

            // The errors of the external compiler (csc.exe on PATH) fail the build.
            File.WriteAllText(Path.Combine(dir, "broken.cs"), "public class Broken {");
            // The private compileCSfile(string, string, string) is invoked directly.
            MethodInfo compile = typeof(SDKViewBuilder).GetMethod("compileCSfile", BindingFlags.NonPublic | BindingFlags.Static,
                null, new[] { typeof(string), typeof(string), typeof(string) }, null);
            string path = Environment.GetEnvironmentVariable("PATH");
            // PATH is changed in this process so the child compiler started by compileCSfile is
            // resolved from stubs/tools. The finally block restores it for the other tests.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Landerel.Root, "stubs/tools") + ":" + path);
            try
            {
                // A build broken by compiler errors returns -1.
                Assert.Equal(-1, compile.Invoke(null, new object[] { Path.Combine(dir, "broken.cs"), "TpsViewBroken", dir }));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void ViewTypeLocationStartupAndCloseableAreMapped()
        {
            string dir = Landerel.TempDir("mapping");
            // Covers the File location and File type, Automatic startup and Closeable = false.
            Landerel.View(dir, "TpsViewF", "StartPanelLocation.File, TpsViewType.File, StartupType = TpsViewStartupTypes.Automatic, Closeable = false");
            Landerel.View(dir, "TpsViewS", "StartPanelLocation.Settings, TpsViewType.Settings");
            // The tool's output is ignored here, and the results are checked through the proxy
            // attributes.
            Landerel.Run("/build", Path.Combine(dir, "TpsViewF.dll"));
            Landerel.Run("/build", Path.Combine(dir, "TpsViewS.dll"));

            object[] f = Landerel.ProxyAttributes(dir, "TpsViewF");
            Assert.Equal(TacContainerType.FileView, Landerel.Attr<TacAttribute>(f).ContainerType);
            Assert.Equal(TacStartupMode.Automatic, Landerel.Attr<TacAttribute>(f).StartupMode);
            Assert.Equal(TacStartPanelItemTag.File, Landerel.Attr<TacStartPanelInfoAttribute>(f).ItemTag);
            Assert.False(Landerel.Attr<TacStartPanelInfoAttribute>(f).Closeable);
            object[] s = Landerel.ProxyAttributes(dir, "TpsViewS");
            // Settings maps to ConfigurationView and to the Config item tag.
            Assert.Equal(TacContainerType.ConfigurationView, Landerel.Attr<TacAttribute>(s).ContainerType);
            Assert.Equal(TacStartPanelItemTag.Config, Landerel.Attr<TacStartPanelInfoAttribute>(s).ItemTag);
        }

        [Fact]
        public void CommandNameAndErrorRules()
        {
            // ComplToolEntry is non-public, so it is looked up by name in the tool's assembly.
            Type entry = typeof(SDKViewBuilder).Assembly.GetType("DRAVEVIO.Robotics.GTPU.SDK.Tools.ComplToolEntry");
            // The (object) cast passes the string[] as one argument; otherwise it would be taken
            // as the params array itself. The leading "/" is stripped, the text is cut at "=", a
            // bare file name counts as "build", and no arguments give "".
            Assert.Equal("build", Landerel.Private(entry, "getFirstCmd", (object)new[] { "/build" }));
            Assert.Equal("deploy", Landerel.Private(entry, "getFirstCmd", (object)new[] { "/deploy=10.0.0.1" }));
            Assert.Equal("?", Landerel.Private(entry, "getFirstCmd", (object)new[] { "/?" }));
            Assert.Equal("build", Landerel.Private(entry, "getFirstCmd", (object)new[] { "TpsViewMy.dll" }));
            Assert.Equal("", Landerel.Private(entry, "getFirstCmd", (object)new string[0]));

            // Only the file name is checked, without regard to case. "TPSVIEWMy.dll" passes, but a
            // "TpsView" folder with "My.dll" in it does not, and an empty path fails.
            Assert.Equal(true, Landerel.Private(entry, "CheckAsmName", "/x/TPSVIEWMy.dll"));
            Assert.Equal(false, Landerel.Private(entry, "CheckAsmName", "/TpsView/My.dll"));
            Assert.Equal(false, Landerel.Private(entry, "CheckAsmName", ""));

            // Unknown codes such as -1 fall back to "Unknown error".
            Assert.Equal("Can't find assembly.", SDKViewBuilder.GetErrorMessage(-5300));
            Assert.StartsWith("Can't find TpsViewAttribute", SDKViewBuilder.GetErrorMessage(-5307));
            Assert.Equal("Unknown error", SDKViewBuilder.GetErrorMessage(-1));
        }

        /// <summary>The window in a small program placed beside a copy of landerel.exe, which types, ticks and clicks Execute.</summary>
        public static string RunWindow(string install, params string[] input)
        {
            // The tool's build folder and its bin subfolder are copied beside the driver, so
            // MainForm runs with the same files as landerel.exe.
            foreach (string f in Directory.GetFiles(Landerel.Dir))
                File.Copy(f, Path.Combine(install, Path.GetFileName(f)), true);
            Directory.CreateDirectory(Path.Combine(install, "bin"));
            foreach (string f in Directory.GetFiles(Path.Combine(Landerel.Dir, "bin")))
                File.Copy(f, Path.Combine(install, "bin", Path.GetFileName(f)), true);
            string driver = Path.Combine(install, "driver.exe");
            // On Shown the driver fills the assembly box and ticks deploy only when an IP argument
            // is given. It prints whether the IP box is enabled, then clicks Execute. The 300 ms
            // timer closes the first other open form and prints its title, which lets a box opened
            // by Execute be dismissed. Afterwards it prints ComplToolEntry's static _bError and
            // _strErrorText.
            Landerel.Compile(driver, @"using System; using System.Reflection; using System.Windows.Forms;
class Driver {
  [STAThread] static void Main(string[] a) {
    Form f = new DRAVEVIO.Robotics.GTPU.SDK.Tools.MainForm();
    f.Shown += delegate {
      f.Controls[""assemblyNameTextBox""].Text = a[0];
      ((CheckBox)f.Controls[""deployCheckBox""]).Checked = a.Length > 1;
      Console.WriteLine(""ip enabled: "" + f.Controls[""ipAddressTextBox""].Enabled);
      if (a.Length > 1) f.Controls[""ipAddressTextBox""].Text = a[1];
      Timer t = new Timer(); t.Interval = 300;
      t.Tick += delegate { foreach (Form o in Application.OpenForms) if (o != f) { Console.WriteLine(""box: "" + o.Text); o.Close(); break; } };
      t.Start();
      ((Button)f.Controls[""btnExecute""]).PerformClick();
      Type e = f.GetType().Assembly.GetType(""DRAVEVIO.Robotics.GTPU.SDK.Tools.ComplToolEntry"");
      Console.WriteLine(""error: "" + e.GetField(""_bError"", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)
        + e.GetField(""_strErrorText"", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
      f.Close();
    };
    Application.Run(f);
  }
}", Path.Combine(install, "landerel.exe"), "System.Windows.Forms.dll", "System.Drawing.dll");
            // The input values become the driver's own arguments, and the working directory falls
            // back to TestBin.
            return Landerel.RunExe(null, driver, input);
        }

        [Fact]
        public void WindowExecuteBuildsOrShowsTheError()
        {
            string dir = Landerel.TempDir("window");
            string view = Landerel.View(dir, "TpsViewW", "StartPanelLocation.Left, TpsViewType.Static");

            // The view's folder doubles as the install folder, so the proxy is checked there.
            string output = RunWindow(dir, view);

            Assert.True(output.Contains("box: DRAVEVIO GTPU Compliance Tool"), output);
            Assert.Contains("Success: Build of SDKView proxy succeeded.", output);
            Assert.Contains("error: False", output);
            Assert.True(File.Exists(Path.Combine(dir, "TpsViewW.gtpu.dll")));
            // An empty assembly name fails. The driver prints _bError True followed by
            // _strErrorText, which starts with a tab, giving "error: True\tError: Can't find
            // assembly.".
            Assert.Contains("error: True\tError: Can't find assembly.", RunWindow(dir, ""));
        }
    }
}
