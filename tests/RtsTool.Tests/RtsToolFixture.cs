using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RtsTool.Tests
{
    /// <summary>
    /// A copy of the shipped settings and sample sequence in a folder of its own, and RtsTool run on
    /// it as from the command line. The RTS server it starts starts the web UI stand-in, which is
    /// handed the same settings through webserver_additionalcommandlineargs.
    /// </summary>
    public sealed class RtsToolFixture : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        public RtsToolFixture()
            : this(true)
        {
        }

        /// <summary>
        /// Without start, nothing runs until the first command.
        /// </summary>
        internal RtsToolFixture(bool start)
        {
            Root = Path.Combine(Path.GetTempPath(), "RtsToolTests_" + Guid.NewGuid().ToString("N"));
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            CopyDirectory(Path.Combine(bin, "Settings"), Path.Combine(Root, "Settings"));
            CopyDirectory(Path.Combine(bin, "Sequences"), Path.Combine(Root, "Sequences"));

            // Event names and server ports of their own, so that no other RTS server on this machine
            // answers; and a second server to start, restart and stop.
            JObject internalSettings = JObject.Parse(File.ReadAllText(InternalSettingsPath));
            internalSettings["event_ns"] = "RtsToolTests" + Guid.NewGuid().ToString("N");
            var freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            internalSettings["server_starting_port"] = ((IPEndPoint)freePort.LocalEndpoint).Port;
            freePort.Stop();
            internalSettings["webserver_additionalcommandlineargs"] = $"--settings-file \"{RtsSettingsPath}\" --internal-settings-file \"{InternalSettingsPath}\"";
            File.WriteAllText(InternalSettingsPath, internalSettings.ToString());
            JObject rtsSettings = JObject.Parse(File.ReadAllText(RtsSettingsPath));
            rtsSettings["rts_servers"]["second"] = rtsSettings["rts_servers"]["default"].DeepClone();
            File.WriteAllText(RtsSettingsPath, rtsSettings.ToString());

            if (start)
            {
                (int exitCode, string output) = Run("start");
                Assert.True(exitCode == 0, output);
                Assert.True(SpinWait.SpinUntil(() => File.Exists(StatePath("rts_webui_default_connection.json")), Timeout), "the web UI did not start");
            }
        }

        public string Root { get; }

        public string RtsSettingsPath => Path.Combine(Root, "Settings", "RtsSettings.json");

        public string InternalSettingsPath => Path.Combine(Root, "Settings", "InternalSettings.json");

        public string StatePath(string fileName) => Path.Combine(Root, "State", fileName);

        public int ServerProcessId(string server) => (int)JObject.Parse(File.ReadAllText(StatePath($"rts_servers_{server}_connection.json")))["ProcessId"];

        /// <summary>
        /// RtsTool.exe run with the fixture's settings as from a shell: its exit code and what it
        /// wrote. The output goes to a file, since a server it starts keeps the output it inherits.
        /// </summary>
        public (int ExitCode, string Output) Run(params string[] args)
        {
            string log = Path.Combine(Root, "RtsTool_" + Guid.NewGuid().ToString("N") + ".log");
            string command = string.Join(" ", new[] { "exec", "mono", "RtsTool.exe", "-s", RtsSettingsPath, "-is", InternalSettingsPath }.Concat(args).Select(a => "'" + a + "'"));
            using Process process = Process.Start(new ProcessStartInfo("/bin/sh", $"-c \"{command} > '{log}' 2>&1\"")
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                // Under Mono Environment.UserInteractive is false: the servers started must run as
                // processes. APS instances go to a folder of the fixture's own.
                EnvironmentVariables = { ["RTSSERVER_FORCE_RUN_AS_PROCESS"] = "1", ["SC_INSTANCESDIR"] = Path.Combine(Root, "Instances") },
            });
            Assert.True(process.WaitForExit(60000), "RtsTool " + string.Join(" ", args) + " did not end");
            return (process.ExitCode, File.ReadAllText(log));
        }

        public void Dispose()
        {
            string webUiPortFile = StatePath("rts_webui_default_connection.json");
            SpinWait.SpinUntil(() => File.Exists(webUiPortFile), Timeout);
            Run("stop");
            Run("--server", "second", "stop");
            // The web UI ends with the server it follows, and removes its port file then.
            SpinWait.SpinUntil(() => !File.Exists(webUiPortFile), Timeout);
            Directory.Delete(Root, true);
        }

        private static void CopyDirectory(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
