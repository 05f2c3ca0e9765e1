/*
 * Starts the server program under Mono from a temporary copy of its build output. The constructor
 * copies the files and rewrites the config's appSettings. It fills the repository with standard
 * libraries and model types, picks free ports and starts the process. It then waits until the
 * server is ready, and on an "Address already in use" exit it retries, up to three attempts.
 * Callers connect through Connect, read the log with Log and poll with WaitFor. Dispose presses
 * Enter, kills the process after 20 seconds and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>
    /// The server program (059) started under Mono from a copy of its build output, with the
    /// test's own configuration: free ports on 127.0.0.1, its own repository folder and, when a
    /// licence is given, the test licence server setting that selects the fake licensing.
    /// </summary>
    internal sealed class ServerProcess : IDisposable
    {
        /// <summary>
        /// This holds the process of the last attempt; a retry assigns it again, which the
        /// constructor may do to a readonly field.
        /// </summary>
        private readonly Process process;
        private readonly string folder;

        public ServerProcess(string testLicenseServer = null, bool prompt = true)
        {
            // A unique folder per instance keeps servers running at the same time apart.
            folder = Path.Combine(Path.GetTempPath(), "scserver-" + Guid.NewGuid().ToString("N"));
            // Files under Logs are skipped, so Log only ever shows this run's output.
            foreach (var file in Directory.GetFiles(Output, "*", SearchOption.AllDirectories).Where(f => !f.Contains(Path.DirectorySeparatorChar + "Logs" + Path.DirectorySeparatorChar)))
            {
                // The +1 skips the separator after the output path; "/b/net48/x/y.dll" becomes
                // "x/y.dll".
                var target = Path.Combine(folder, file.Substring(Output.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            var configFile = Path.Combine(folder, "SimCentral.Server.ConsoleServiceHost.exe.config");
            var config = XDocument.Load(configFile);
            var settings = config.Root.Element("appSettings");
            // Overwrites the value of the add element with this key, or appends a new element when
            // none exists.
            void Set(string key, string value)
            {
                var element = settings.Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == key);
                if (element == null)
                {
                    settings.Add(element = new XElement("add", new XAttribute("key", key)));
                }

                element.SetAttributeValue("value", value);
            }

            // The repository lives inside the temporary folder, and the config receives its
            // absolute path.
            Set("RepositoryPath", Directory.CreateDirectory(Path.Combine(folder, "Repository")).FullName);

            // Installed as an installer would: the standard library's XML, which the server converts at start.
            var library = Directory.CreateDirectory(Path.Combine(folder, "Repository", "Library")).FullName;
            foreach (var file in Directory.GetFiles(StandardLibraries, "*.libx"))
            {
                File.Copy(file, Path.Combine(library, Path.GetFileName(file)));
            }

            // and the product's model types (the fluid types' panel layouts, which a new fluid type reads).
            var modelTypes = Path.Combine(Output, "DataFiles", "Product", "ModelTypes");
            foreach (var file in Directory.GetFiles(modelTypes, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(folder, "Repository", "ModelTypes", file.Substring(modelTypes.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            // The unique event name lets a test open this server's shutdown event and no other.
            ShutdownEventName = "ScServerTest" + Guid.NewGuid().ToString("N");
            Set("ServerShutdownEventName", ShutdownEventName);
            // Without a licence server, the copied config's own setting is left as it was.
            if (testLicenseServer != null)
            {
                Set("TestLicenseServer", testLicenseServer);
            }

            // Three different ports (a port freed may be handed out again at once); another test process may take one
            // before the server binds it, and then the server starts again on others.
            for (int attempt = 1; ; attempt++)
            {
                // The ports are released before the server binds them, so another process can take
                // one first.
                int[] free = FreePorts(3);
                SimSessionAddress = "net.tcp://127.0.0.1:" + free[0] + "/SimSession";
                Set("SimSessionBaseAddress", SimSessionAddress);
                IDataAddress = "net.tcp://127.0.0.1:" + free[1] + "/IData";
                Set("IDataBaseAddress", IDataAddress);
                IBrowseAddress = "net.tcp://127.0.0.1:" + free[2] + "/IBrowse";
                Set("IBrowseBaseAddress", IBrowseAddress);
                // The config is saved on every attempt, so a restart reads the new ports.
                config.Save(configFile);

                var start = new ProcessStartInfo("mono", "SimCentral.Server.ConsoleServiceHost.exe" + (prompt ? " prompt" : string.Empty))
                {
                    WorkingDirectory = folder,
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                process = Process.Start(start);
                // The empty handler drains the redirected output so the server cannot block on a
                // full pipe. Readiness is read from the log file instead.
                process.OutputDataReceived += (s, e) => { };
                process.BeginOutputReadLine();

                // Ready when the three services listen and, with a prompt, the server says so (after its start-up work).
                var ports = new[] { SimSessionAddress, IDataAddress, IBrowseAddress }.Select(a => new Uri(a).Port).ToList();
                // The 120-second deadline applies to each attempt separately.
                var deadline = DateTime.UtcNow.AddSeconds(120);
                while (!ports.All(Listening) || (prompt && !Log().Contains("Hit Enter to stop the service")))
                {
                    // On attempts 1 and 2, a port clash deletes the log so the next attempt never
                    // reads the old text, and breaks out to retry. On attempt 3 it falls through
                    // to the throw.
                    if (process.HasExited && attempt < 3 && Log().Contains("Address already in use"))
                    {
                        File.Delete(LogFile);
                        break;
                    }

                    if (process.HasExited || DateTime.UtcNow > deadline)
                    {
                        throw new InvalidOperationException("The server did not start; its log: " + Log());
                    }

                    Thread.Sleep(500);
                }

                // The loop ends either when the server is ready or on the retry break; only in the
                // break case has the process exited.
                if (!process.HasExited)
                {
                    return;
                }
            }
        }

        /// <summary>The server program's build output.</summary>
        internal static string Output { get; } = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..",
            "SimCentral.Server.ConsoleServiceHost", "bin", "Debug", "net48"));

        /// <summary>The standard libraries the program ships (XML), which an installer puts in the repository.</summary>
        internal static string StandardLibraries => Path.Combine(Output, "DataFiles", "Product", "Library");

        public string SimSessionAddress { get; }

        public string ShutdownEventName { get; }

        public bool WaitForExit(int milliseconds) => process.WaitForExit(milliseconds);

        public string IDataAddress { get; }

        public string IBrowseAddress { get; }

        /// <summary>The test's repository folder (its `RepositoryPath`).</summary>
        public string Repository => Path.Combine(folder, "Repository");

        public SimSessionClient Connect() =>
            new SimSessionClient(new NetTcpBinding(SecurityMode.None), new EndpointAddress(SimSessionAddress));

        /// <summary>
        /// This is empty before the server has written its log.
        /// </summary>
        public string Log() => File.Exists(LogFile) ? File.ReadAllText(LogFile) : string.Empty;

        private string LogFile => Path.Combine(folder, "Logs", "SimCentral.Server.ConsoleServiceHost.log");

        /// <summary>Polls <paramref name="value"/> for up to <paramref name="seconds"/> until it gives something.</summary>
        public T WaitFor<T>(Func<T> value, int seconds = 60)
            where T : class
        {
            // The value is polled every 200 ms and always called at least once, even with zero
            // seconds.
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            T result;
            while ((result = value()) == null)
            {
                if (DateTime.UtcNow >= deadline)
                {
                    throw new TimeoutException("Nothing arrived; the server's log: " + Log());
                }
                Thread.Sleep(200);
            }

            return result;
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    // An empty line is the Enter that the prompt asks for.
                    process.StandardInput.WriteLine();
                }
                // The process gets 20 seconds to exit before it is killed. An
                // InvalidOperationException is swallowed, so the folder is still deleted.
                if (!process.WaitForExit(20000))
                {
                    process.Kill();
                }
            }
            catch (InvalidOperationException)
            {
            }

            try
            {
                // The folder is deleted recursively; an IOException leaves it behind.
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        private static int[] FreePorts(int count)
        {
            // Binding to port 0 lets the system choose. All the listeners are started before any
            // stops, so the ports differ.
            var listeners = Enumerable.Range(0, count).Select(_ => new TcpListener(IPAddress.Loopback, 0)).ToList();
            listeners.ForEach(l => l.Start());
            var ports = listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();
            listeners.ForEach(l => l.Stop());
            return ports;
        }

        private static bool Listening(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    // The connection succeeds only when something listens; a SocketException means
                    // nothing does yet.
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
