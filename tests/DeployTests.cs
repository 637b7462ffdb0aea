using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DRAVEVIO.Robotics.GTPU.SDK.Tools;
using Xunit;

namespace DRAVEVIO.Tests
{
    /// <summary>The controller stand-in (stubs/controller/controller.py) on 127.0.0.1:21, stopped on Dispose.</summary>
    public sealed class Controller : IDisposable
    {
        /// <summary>
        /// Temporary directory passed to the script; deployed files land under hd0a/SYS1 here, and
        /// tests write hd0a/system.dir here to choose the current system.
        /// </summary>
        public readonly string Root;
        private readonly Process _server;

        public Controller(string name, string password = "")
        {
            Root = Landerel.TempDir(name);
            // The arguments are the quoted script path, the quoted root and the password as a bare
            // last word; UseShellExecute must be false for the redirect to work.
            var psi = new ProcessStartInfo("/usr/bin/python3", "\"" + Path.Combine(Landerel.Root, "stubs/controller/controller.py") + "\" \"" + Root + "\" " + password)
            {
                UseShellExecute = false, RedirectStandardError = true
            };
            _server = Process.Start(psi);
            // An empty handler drains standard error so the child never blocks on a full pipe, and
            // its output stays out of the test log.
            _server.ErrorDataReceived += delegate { };
            _server.BeginErrorReadLine();
            // Polls up to 100 times, 100 ms apart, about 10 seconds in all; the first accepted
            // connection is closed at once and returns from the constructor.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", 21)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            // Ends the process before throwing, because a constructor that throws leaves no object
            // for a using block to dispose.
            Dispose();
            throw new TimeoutException("the controller stand-in did not start");
        }

        /// <summary>
        /// Reads a deployed file back whole for a byte-for-byte comparison; throws if the deploy
        /// did not create it.
        /// </summary>
        public byte[] Stored(string file)
        {
            return File.ReadAllBytes(Path.Combine(Root, "hd0a/SYS1", file));
        }

        public void Dispose()
        {
            // HasExited guards Kill, which throws on a process that has already ended; the bounded
            // wait keeps a hung process from stalling the run.
            if (!_server.HasExited) _server.Kill();
            _server.WaitForExit(5000);
            _server.Dispose();
        }
    }

    public class DeployTests
    {
        [Fact]
        public void BuildThenDeployStoresViewAndProxy()
        {
            string dir = Landerel.TempDir("deploy-build");
            // The /build run writes its proxy TpsViewD.gtpu.dll next to this view, and both files
            // must reach the controller.
            string view = Landerel.View(dir, "TpsViewD", "StartPanelLocation.Left, TpsViewType.Static");
            using (var ctl = new Controller("controller-build"))
            {
                string output = Landerel.Run("/build", view, "/deploy=127.0.0.1");

                Assert.Contains("Success: Build of SDKView proxy succeeded.", output);
                Assert.Contains("Success: Deploy of files to robot controller succeeded.", output);
                Assert.Equal(File.ReadAllBytes(view), ctl.Stored("TpsViewD.dll"));
                Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "TpsViewD.gtpu.dll")), ctl.Stored("TpsViewD.gtpu.dll"));
            }
        }

        [Fact]
        public void DeployStoresFilesOrGivesItsError()
        {
            string dir = Landerel.TempDir("deploy");
            string a = Path.Combine(dir, "a.dll"), b = Path.Combine(dir, "b.txt");
            // Holds NUL, CR, LF and 0xFF bytes, so the exact comparison below shows that no byte
            // was changed in transfer.
            File.WriteAllBytes(a, new byte[] { 0, 13, 10, 10, 255 });
            File.WriteAllText(b, "b");

            // Runs before any server listens, so the failure is a refused connection, which must
            // not be reported as a malformed address.
            string down = Landerel.Run("/deploy=127.0.0.1", a);
            Assert.Contains("Error: Can't connect to robot controller.", down);
            Assert.DoesNotContain("Bad format", down);
            using (var ctl = new Controller("controller-deploy"))
            {
                Assert.Contains("Success: File(s) successfully deployed to the controller.", Landerel.Run("/deploy=127.0.0.1", a, b));
                Assert.Equal(File.ReadAllBytes(a), ctl.Stored("a.dll"));
                Assert.Equal(File.ReadAllBytes(b), ctl.Stored("b.txt"));

                // 300 is above 255, so the address is reported as malformed.
                Assert.Contains("Error: Can't connect to robot controller. Bad format IP-address.", Landerel.Run("/deploy=300.1.2.3", a));
                // With no file after the switch, the tool reports a missing file, as it does for a
                // path that does not exist.
                Assert.Contains("Error: Can't find file", Landerel.Run("/deploy=127.0.0.1"));
                Assert.Contains("Error: Can't find file", Landerel.Run("/deploy=127.0.0.1", Path.Combine(dir, "missing.dll")));

                // The system file is data: read whole, beyond the socket buffers, before the 226; a name is required.
                string system = Path.Combine(ctl.Root, "hd0a/system.dir");
                // The system name is the text before the comma, SYS1 here, so the deploy succeeds.
                File.WriteAllText(system, "SYS1,current system");
                Assert.Contains("Success: File(s) successfully deployed to the controller.", Landerel.Run("/deploy=127.0.0.1", b));
                // 16 << 20 puts 16,777,216 characters after SYS1 and its line break; the name is
                // still SYS1.
                File.WriteAllText(system, "SYS1\r\n" + new string('x', 16 << 20));
                Assert.Contains("Success: File(s) successfully deployed to the controller.", Landerel.Run("/deploy=127.0.0.1", b));
                // An empty file yields no name, so the deploy fails at finding the current system.
                File.WriteAllText(system, "");
                Assert.Contains("Error: Can't get robot controller's current system.", Landerel.Run("/deploy=127.0.0.1", b));
                // Another system name makes the copy step fail rather than the name lookup.
                File.WriteAllText(Path.Combine(ctl.Root, "hd0a/system.dir"), "SYS2");
                Assert.Contains("Error: Can't copy file to robot controller.", Landerel.Run("/deploy=127.0.0.1", a));
            }
            // A server started with the password "another" refuses the tool's login.
            using (new Controller("controller-login", "another"))
                Assert.Contains("Error: Can't login on robot controller's FTP-server.", Landerel.Run("/deploy=127.0.0.1", a));
        }

        [Fact]
        public void WindowBuildsAndDeploys()
        {
            string dir = Landerel.TempDir("window-deploy");
            string view = Landerel.View(dir, "TpsViewG", "StartPanelLocation.Left, TpsViewType.Static");
            using (var ctl = new Controller("controller-window"))
            {
                string output = ToolTests.RunWindow(dir, view, "127,0,0,1");

                Assert.True(output.Contains("ip enabled: True"), output);
                Assert.Contains("Success: Deploy of files to robot controller succeeded.", output);
                Assert.Contains("error: False", output);
                Assert.Equal(File.ReadAllBytes(view), ctl.Stored("TpsViewG.dll"));
            }
        }

        [Fact]
        public void DeployArgumentRules()
        {
            // The type is looked up by name through the assembly of a public type, and its methods
            // are called by name through Landerel.Private.
            Type entry = typeof(SDKViewBuilder).Assembly.GetType("DRAVEVIO.Robotics.GTPU.SDK.Tools.ComplToolEntry");
            // Files are the arguments after the /deploy switch: the expected array has a slot for
            // each of the three, the empty one is skipped, and the last slot stays null.
            Assert.Equal(new[] { "a.dll", "b.dll", null },
                Landerel.Private(entry, "getFiles", (object)new[] { "/build", "x.dll", "/deploy=1.1.1.1", "a.dll", "", "b.dll" }));
            // Without a /deploy switch the result is null, not an empty list.
            Assert.Null(Landerel.Private(entry, "getFiles", (object)new[] { "/build", "x.dll" }));
            // The address is the text after '=' with surrounding spaces trimmed; a switch with no
            // '=' gives an empty address.
            Assert.Equal("127.0.0.1", Landerel.Private(entry, "getDeployAddress", "/deploy= 127.0.0.1 "));
            Assert.Equal("", Landerel.Private(entry, "getDeployAddress", "/deploy"));
            Assert.Equal(0, Landerel.Private(typeof(SDKFileTransfer), "ValidateIP", "127.0.0.1"));
            Assert.Equal(-5105, Landerel.Private(typeof(SDKFileTransfer), "ValidateIP", "1.2.x"));
        }

        [Fact]
        public void LoginRepliesAndPassiveAddress()
        {
            var control = new TcpListener(IPAddress.Loopback, 0);
            var data = new TcpListener(IPAddress.Loopback, 0);
            control.Start();
            data.Start();
            // Port 0 above lets the system choose free ports. The 227 reply carries this port as
            // two bytes: for 40000, 40000 >> 8 is 156 and 40000 & 255 is 64, and 156 * 256 + 64
            // gives 40000 back.
            int dataPort = ((IPEndPoint)data.LocalEndpoint).Port;
            // One reply per command, in order: USER 230 (first login); USER 331, PASS 230
            // (second); USER 331, PASS 530 (third); PASV 227.
            string[] replies = { "230 no password asked", "331 password", "230 in", "331 password", "530 refused",
                string.Format("227 Entering passive mode (127,0,0,1,{0},{1}).", dataPort >> 8, dataPort & 255) };
            Task server = Task.Run(() =>
            {
                using (TcpClient c = control.AcceptTcpClient())
                {
                    var reader = new StreamReader(c.GetStream());
                    var writer = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                    // Open must read this whole banner before USER is sent: "220 " plus 506
                    // characters plus CRLF make 512 bytes.
                    writer.WriteLine("220 " + new string('r', 506)); // 512 bytes, a full buffer
                    foreach (string reply in replies)
                    {
                        reader.ReadLine();
                        writer.WriteLine(reply);
                    }
                    // Waits for one more line or the closed connection after Dispose, so the task
                    // ends only once the client is done.
                    reader.ReadLine();
                }
            });
            var ftp = new FTPWorker("127.0.0.1", ((IPEndPoint)control.LocalEndpoint).Port);
            Assert.Equal(220, ftp.Open().Prelog.Code);
            MethodInfo login = typeof(SDKFileTransfer).GetMethod("login", BindingFlags.NonPublic | BindingFlags.Static);

            // A 230 straight after USER counts as a failure, as does a 530 after PASS; only 331
            // followed by 230 returns 0.
            Assert.Equal(-5101, login.Invoke(null, new object[] { ftp, "u", "p" }));
            Assert.Equal(0, login.Invoke(null, new object[] { ftp, "u", "p" }));
            Assert.Equal(-5101, login.Invoke(null, new object[] { ftp, "u", "p" }));
            // createDataSocket sends PASV and connects to the port decoded from the 227 reply; the
            // socket's remote port proves the decoding.
            using (var socket = (Socket)typeof(FTPWorker).GetMethod("createDataSocket", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ftp, null))
                Assert.Equal(dataPort, ((IPEndPoint)socket.RemoteEndPoint).Port);

            ((IDisposable)ftp).Dispose();
            // Fails the test if the server task has not finished within 10 seconds.
            Assert.True(server.Wait(10000));
            control.Stop();
            data.Stop();
        }

        [Fact]
        public void ErrorRepliesEndTheTransfer()
        {
            var control = new TcpListener(IPAddress.Loopback, 0);
            var data = new TcpListener(IPAddress.Loopback, 0);
            control.Start();
            data.Start();
            int dataPort = ((IPEndPoint)data.LocalEndpoint).Port;
            string pasv = string.Format("227 Entering passive mode (127,0,0,1,{0},{1})", dataPort >> 8, dataPort & 255);
            // Commands in order: PASV, getSystemName's transfer answered with 450, PASV, the store
            // answered with 150, and then 451 once the data is in.
            string[] replies = { pasv, "450 file busy", pasv, "150 ok", "451 disk full" };
            Task server = Task.Run(() =>
            {
                using (TcpClient c = control.AcceptTcpClient())
                {
                    var reader = new StreamReader(c.GetStream());
                    var writer = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                    writer.WriteLine("220 ready");
                    TcpClient d = null;
                    foreach (string reply in replies)
                    {
                        if (reply == "451 disk full") d.GetStream().CopyTo(Stream.Null); // after the stored file
                        else reader.ReadLine();
                        writer.WriteLine(reply);
                        // Each 227 is followed by accepting the client's data connection; a reply
                        // starting with '4' closes it, so the client sees the data connection end
                        // along with the error reply.
                        if (reply == pasv) d = data.AcceptTcpClient();
                        else if (reply[0] == '4') d.Close();
                    }
                    reader.ReadLine();
                }
            });
            var ftp = new FTPWorker("127.0.0.1", ((IPEndPoint)control.LocalEndpoint).Port);
            ((Socket)TestControls.Field(ftp, "_comSocket")).ReceiveTimeout = 10000; // a wait for a 226 that never comes fails
            Assert.Equal(220, ftp.Open().Prelog.Code);
            string file = Path.Combine(Landerel.TempDir("stor-error"), "a.dll");
            File.WriteAllText(file, "a");

            // A 450 reply to getSystemName's transfer makes it return -5102.
            Assert.Equal(-5102, Landerel.Private(typeof(SDKFileTransfer), "getSystemName", ftp, null));
            // The store is accepted with 150 and answered with 451 after all bytes arrive;
            // copyFile must return an error instead of waiting for a 226.
            Assert.Equal(-5104, Landerel.Private(typeof(SDKFileTransfer), "copyFile", ftp, file, "/hd0a/SYS1/a.dll"));

            ((IDisposable)ftp).Dispose();
            Assert.True(server.Wait(10000));
            control.Stop();
            data.Stop();
        }

        [Fact]
        public void AnalyzerReportsNotAllowedCode()
        {
            string dir = Landerel.TempDir("analyzer");
            string bad = Path.Combine(dir, "Bad.dll"), clean = Path.Combine(dir, "Clean.dll");
            // Bad uses a Windows Forms base type, Marshal, Assembly.GetExecutingAssembly and
            // System.IO.File; each must appear in the analyzer's report.
            Landerel.Compile(bad, "public class Bad : System.Windows.Forms.Form { public static object R() { "
                + "System.Runtime.InteropServices.Marshal.SizeOf(typeof(int)); System.Reflection.Assembly.GetExecutingAssembly(); return System.IO.File.Exists(\"x\"); } }",
                "System.Windows.Forms.dll");
            Landerel.Compile(clean, "public class Clean { public static string R() { return typeof(Clean).Name; } }");
            string path = Environment.GetEnvironmentVariable("PATH");
            // Puts stubs/tools first on PATH, with ':' as the Unix separator, so programs started
            // by name come from there; the finally block restores the old value even when an
            // assertion fails.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Landerel.Root, "stubs/tools") + ":" + path);
            try
            {
                Assert.Equal(-5201, GtpuComplAnalyzer.Analyze(bad));
                string message = GtpuComplAnalyzer.GetErrorMessage(-5201);
                // Each finding must appear on its own line, indented by a tab and ended by CRLF.
                foreach (string found in new[] { "System.IO.", "System.Runtime.InteropServices", "System.Windows.Forms.Form", "System.Reflection.Assembly::G" })
                    Assert.Contains("\t" + found + "\r\n", message);
                Assert.Equal(0, GtpuComplAnalyzer.Analyze(clean));
                // A path that does not exist gets its own code instead of a report.
                Assert.Equal(-5200, GtpuComplAnalyzer.Analyze(Path.Combine(dir, "Missing.dll")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
