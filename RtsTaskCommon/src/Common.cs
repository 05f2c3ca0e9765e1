namespace RtsTaskCommon
{
    using System;
    using System.Collections.Generic;
    using System.Composition;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Security.Principal;
    using System.Text;
    using System.Threading;
    using CsvHelper;
    using Serilog;
    using Serilog.Formatting.Compact.Reader;
    using SimCentral.PlatformAbstractions.Interfaces.Threading;
    using SimCentral.Rts.Shared.Logging;
    using SimCentral.Rts.Shared.Port;
    using SimCentral.Rts.Shared.Settings;
    using SimCentral.Rts.Shared.Threading;
    using Simcentralrts;

    /// <summary>
    /// What the RTS programs share: finding, starting, stopping and connecting to the RTS server, its
    /// script hosts and the web UI, and a few encoding helpers.
    /// </summary>
    [Export]
    [Shared]
    public class Common
    {
        /// <summary>
        /// One row of a timestamps CSV file (header "Timestamp"); rows sort by time.
        /// </summary>
        public class TimestampEntry : IComparable<TimestampEntry>
        {
            public DateTime Timestamp { get; set; }

            public int CompareTo(TimestampEntry other) => other == null ? 1 : Timestamp.CompareTo(other.Timestamp);
        }

        private const int StartupPollMilliseconds = 250;

        private readonly CommonContext ctx;
        private readonly IExternalDependencies ex;
        private readonly InternalSettingsService internalSettingsService;
        private readonly RtsSettingsService rtsSettingsService;
        private readonly ExportFactory<RtsServerPort> rtsServerPortFactory;
        private readonly ExportFactory<ScriptHostPort> scriptHostPortFactory;
        private readonly ExportFactory<RtsWebHostPort> rtsWebHostPortFactory;
        private readonly EventWaitHandleService eventWaitHandleService;
        private readonly IThreadingFactory threadingFactory;
        private readonly LoggerUtilities loggerUtilities;
        private bool serverLaunched;

        private ILogger Log => loggerUtilities.LoggerSession.Log;
        private InternalSettings Internal => internalSettingsService.InternalSettings;

        [ImportingConstructor]
        public Common(CommonContext ctx, IExternalDependencies ex, InternalSettingsService internalSettingsService, RtsSettingsService rtsSettingsService,
            ExportFactory<RtsServerPort> rtsServerPortFactory, ExportFactory<ScriptHostPort> scriptHostPortFactory, ExportFactory<RtsWebHostPort> rtsWebHostPortFactory,
            EventWaitHandleService eventWaitHandleService, IThreadingFactory threadingFactory, LoggerUtilities loggerUtilities)
        {
            this.ctx = ctx;
            this.ex = ex;
            this.internalSettingsService = internalSettingsService;
            this.rtsSettingsService = rtsSettingsService;
            this.rtsServerPortFactory = rtsServerPortFactory;
            this.scriptHostPortFactory = scriptHostPortFactory;
            this.rtsWebHostPortFactory = rtsWebHostPortFactory;
            this.eventWaitHandleService = eventWaitHandleService;
            this.threadingFactory = threadingFactory;
            this.loggerUtilities = loggerUtilities;
        }

        public static string CurrentUserName => Environment.UserDomainName + "\\" + Environment.UserName;

        /// <summary>
        /// Timestamps are parsed and written with the invariant culture, on every thread.
        /// </summary>
        public static void InitializeCurrentCulture()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// The program's informational version, which carries the channel and commit id when the
        /// build stamps them (for example "1.2.0-beta+abc123").
        /// </summary>
        public static string GetVersionChannelAndCommitId()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(Common).Assembly;
            return "v" + (assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? assembly.GetName().Version.ToString());
        }

        public static bool IsElevated()
        {
            using WindowsIdentity identity = WindowsIdentity.GetCurrent();
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static string EncodeToBase64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        public static string DecodeFromBase64(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64));

        public static string GetBinDirectory() => Path.GetDirectoryName(typeof(Common).Assembly.Location);

        public static SortedSet<TimestampEntry> ReadTimestampsFile(string csvFilepath)
        {
            using var reader = new StreamReader(csvFilepath);
            using var csv = new CsvReader(reader, CultureInfo.InvariantCulture);
            return new SortedSet<TimestampEntry>(csv.GetRecords<TimestampEntry>());
        }

        /// <summary>
        /// Reads back the events that RtsInProcQueueSink and MsgToSeriLogEventEncoding encode, one
        /// per line.
        /// </summary>
        public static IEnumerable<Serilog.Events.LogEvent> DeserializeLogEvent(string logEvents)
        {
            using var reader = new LogEventReader(new StringReader(logEvents ?? string.Empty));
            while (reader.TryRead(out Serilog.Events.LogEvent logEvent))
            {
                yield return logEvent;
            }
        }

        /// <summary>
        /// Gives a timestamp in the invariant format the server sends; text that is not a date is
        /// passed on as it is.
        /// </summary>
        public string GetHistTimestamp(string histTimestamp)
            => DateTime.TryParse(histTimestamp, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime timestamp)
                ? timestamp.ToString(CultureInfo.InvariantCulture)
                : histTimestamp;

        public RtsServerSvc.RtsServerSvcClient CreateRtsServerSvcClient(IOsChannel channel) => ex.CreateRtsServerSvcClient(ctx, channel);

        public RtsWebUISvc.RtsWebUISvcClient CreateRtsWebUISvcClient(IOsChannel channel) => ex.CreateRtsWebUISvcClient(ctx, channel);

        public RtsScriptHostSvc.RtsScriptHostSvcClient CreateRtsScriptHostSvcClient(IOsChannel channel) => ex.CreateRtsScriptHostSvcClient(ctx, channel);

        /// <summary>
        /// A channel to the named RTS server (default when null), which is started first when it
        /// is not running.
        /// </summary>
        public IOsChannel RtsServerChannel(string server)
        {
            string resolvedServerName = InternalSettingsService.GetNameOrDefault(server);
            using Export<RtsServerPort> port = rtsServerPortFactory.CreateExport();
            port.Value.Initialize(resolvedServerName);
            if (!ConfirmRtsServerIsRunning(port.Value, resolvedServerName))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Could not start RTS server '{0}'", resolvedServerName));
            }
            return ex.CreateChannel(ChannelTarget(rtsSettingsService.GetRtsServer(resolvedServerName).host, port.Value.ConnectionInfo.PortNumber));
        }

        /// <summary>
        /// Starts "server_exepath serve" for the server unless it runs already, and waits until it
        /// signals that it listens. False when it did not signal within long_timeout or exited.
        /// </summary>
        public bool ConfirmRtsServerIsRunning(RtsServerPort port, string resolvedServerName)
        {
            if (port.IsProcessRunning())
            {
                return true;
            }
            string arguments = string.Format(CultureInfo.InvariantCulture, "serve --server \"{0}\"{1}", resolvedServerName, SettingsArguments());
            serverLaunched = true;
            return LaunchAndWaitForStartup(port, false, Internal.server_exepath, arguments, false);
        }

        /// <summary>
        /// Sets the server's shutdown event and waits rtsserver_process_shutdown_timeout for it to
        /// exit; with force a server that does not exit in time is killed.
        /// </summary>
        public bool StopServer(string resolvedServerName, bool force)
        {
            using Export<RtsServerPort> port = rtsServerPortFactory.CreateExport();
            port.Value.Initialize(resolvedServerName);
            return StopProcess(port.Value, force);
        }

        /// <summary>
        /// A channel to the named script host, which is started first when it is not running.
        /// </summary>
        public (IOsChannel, Export<ScriptHostPort>, RtsSettings.script_host_type) RtsScriptHostChannel(string scriptHostName, bool asService)
        {
            RtsSettings.script_host_type scriptHost = rtsSettingsService.GetScriptHost(scriptHostName);
            Export<ScriptHostPort> port = scriptHostPortFactory.CreateExport();
            port.Value.Initialize(scriptHostName);
            if (!port.Value.IsProcessRunning())
            {
                string arguments = string.Format(CultureInfo.InvariantCulture, "serve --script-host \"{0}\"{1}{2}", scriptHostName, asService ? " --as-service" : string.Empty, SettingsArguments());
                if (!LaunchAndWaitForStartup(port.Value, asService, Internal.scripthost_exepath, arguments, true))
                {
                    Log.Warning("ScriptHost '{ScriptHostName}' did not signal its start", scriptHostName);
                }
            }
            return (ex.CreateChannel(ChannelTarget(scriptHost.host, port.Value.ConnectionInfo.PortNumber)), port, scriptHost);
        }

        public void StopScriptHost(string scriptHostName, bool asService, ScriptHostPort scriptHostPort)
        {
            Log.Information("[{ScriptHostName}] Stopping ScriptHost", scriptHostName);
            if (!StopProcess(scriptHostPort, true))
            {
                Log.Warning("[{ScriptHostName}] ScriptHost did not stop", scriptHostName);
            }
        }

        /// <summary>
        /// The web UI runs once for all servers ("default").
        /// </summary>
        public string RtsWebUiGrpcEndpoint(string server)
        {
            using Export<RtsWebHostPort> port = rtsWebHostPortFactory.CreateExport();
            port.Value.Initialize(RtsConstants.Default);
            return port.Value.IsPortDataActive() ? ((RtsWebHostConnectionInfo)port.Value.ConnectionInfo).GrpcUrl : null;
        }

        /// <summary>
        /// Null when the web UI is not running. A server that this process has just started starts
        /// the web UI, which writes its port file a little later: then it is waited for up to long_timeout.
        /// </summary>
        public IOsChannel RtsWebUiChannel(string server)
        {
            string grpcUrl = RtsWebUiGrpcEndpoint(server);
            for (var watch = Stopwatch.StartNew(); string.IsNullOrEmpty(grpcUrl) && serverLaunched && watch.ElapsedMilliseconds < Internal.long_timeout; grpcUrl = RtsWebUiGrpcEndpoint(server))
            {
                Thread.Sleep(StartupPollMilliseconds);
            }
            if (string.IsNullOrEmpty(grpcUrl))
            {
                return null;
            }
            var uri = new Uri(grpcUrl);
            return ex.CreateChannel(ChannelTarget(uri.Host, uri.Port));
        }

        public void KillAllProcessesWithNames(string[] processNames, bool allSessions)
        {
            Process current = Process.GetCurrentProcess();
            foreach (string processName in processNames)
            {
                if (string.IsNullOrEmpty(processName))
                {
                    continue;
                }
                foreach (Process process in Environment.OSVersion.Platform == PlatformID.Win32NT ? Process.GetProcessesByName(processName) : ProcessesRunningProgram(processName))
                {
                    if (process.Id == current.Id || (!allSessions && process.SessionId != current.SessionId))
                    {
                        continue;
                    }
                    Log.Information("Killing {ProcessName}, pid: {Pid}", processName, process.Id);
                    try
                    {
                        process.Kill();
                    }
                    catch (Exception e) when (e is InvalidOperationException || e is System.ComponentModel.Win32Exception)
                    {
                        Log.Warning("Could not kill {ProcessName}, pid: {Pid}: {Message}", processName, process.Id, e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Off Windows a program runs in a mono process, which carries mono's name: this folder's
        /// program is found by the command line that runs it, among this user's processes.
        /// </summary>
        private static IEnumerable<Process> ProcessesRunningProgram(string processName)
        {
            string program = RtsSettingsService.ResolvePathRelativeBin(processName + ".exe");
            string user = ProcFileLine("self", "status", "Uid:");
            foreach (Process process in string.IsNullOrEmpty(program) ? new Process[0] : Process.GetProcesses())
            {
                string pid = process.Id.ToString(CultureInfo.InvariantCulture);
                if (ProcFileLine(pid, "cmdline", program) == program && ProcFileLine(pid, "status", "Uid:") == user)
                {
                    yield return process;
                }
            }
        }

        /// <summary>
        /// The first line (or command-line argument) of the process's /proc file that starts with
        /// start; null when there is none or the process has ended.
        /// </summary>
        private static string ProcFileLine(string pid, string file, string start)
        {
            try
            {
                return Array.Find(File.ReadAllText($"/proc/{pid}/{file}").Split('\n', '\0'), line => line.StartsWith(start, StringComparison.Ordinal));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        public IOsProcess LaunchProcessAndWaitForReady(string path, ProcessWindowStyle windowStyle, bool asChild)
        {
            IOsProcess process = ex.CreateProcess(path, null, windowStyle, null);
            process.StartProcess(asChild);
            try
            {
                process.WaitForInputIdle();
            }
            catch (InvalidOperationException)
            {
                // The process has no message loop (or this is not Windows): nothing to wait for.
            }
            return process;
        }

        private bool LaunchAndWaitForStartup(AutoPort port, bool asService, string exePath, string arguments, bool asChild)
        {
            using IEventWaitHandleWrapper started = eventWaitHandleService.CreateOrGetEventHandle(port.GetEventFullName(AutoPort.EventId.StartupIndicator, asService));
            started.Reset();
            IOsProcess process = ex.CreateProcess(ResolveExePath(exePath), arguments, ProcessWindowStyle, null);
            process.StartProcess(asChild);
            Log.Information("Launched {ExePath} {Arguments}, pid: {Pid}", exePath, arguments, process.Id);
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < Internal.long_timeout)
            {
                if (started.WaitOne(StartupPollMilliseconds))
                {
                    return true;
                }
                if (process.HasExited)
                {
                    Log.Error("{ExePath} exited with code {ExitCode}", exePath, process.ExitCode);
                    return false;
                }
            }
            return false;
        }

        private bool StopProcess(AutoPort port, bool kill)
        {
            Process process = port.IsProcessRunning() ? port.Process : null;
            if (process == null)
            {
                return true;
            }
            if (threadingFactory.EventWaitHandleTryOpenExisting(port.ConnectionInfo.ShutdownEventName, out IEventWaitHandleWrapper shutdownEvent))
            {
                shutdownEvent.Set();
                shutdownEvent.Dispose();
            }
            if (WaitForExit(process, Internal.rtsserver_process_shutdown_timeout))
            {
                return true;
            }
            if (kill)
            {
                Log.Warning("Killing pid {Pid}, which did not stop in time", process.Id);
                process.Kill();
                return WaitForExit(process, Internal.rtsserver_process_shutdown_timeout);
            }
            return false;
        }

        /// <summary>
        /// Mono's Process.WaitForExit returns at once for a process that this one did not start;
        /// HasExited tells for any process.
        /// </summary>
        private static bool WaitForExit(Process process, int timeoutMilliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!process.HasExited)
            {
                if (watch.ElapsedMilliseconds >= timeoutMilliseconds)
                {
                    return false;
                }
                Thread.Sleep(StartupPollMilliseconds);
            }
            return true;
        }

        /// <summary>
        /// A started server or script host reads the settings files this process uses.
        /// </summary>
        private string SettingsArguments() => string.Format(CultureInfo.InvariantCulture, " --settings-file \"{0}\" --internal-settings-file \"{1}\"",
            rtsSettingsService.RtsSettings.RtsSettingsPath, Internal.InternalSettingsPath);

        private ProcessWindowStyle ProcessWindowStyle => Enum.TryParse(Internal.rts_process_window_style, out ProcessWindowStyle style) ? style : ProcessWindowStyle.Minimized;

        /// <summary>
        /// A rooted path as it is, else relative to the settings folder, else to the bin folder.
        /// </summary>
        private string ResolveExePath(string exePath)
        {
            string resolved = Path.IsPathRooted(exePath) ? Path.GetFullPath(exePath) : rtsSettingsService.ResolvePathRelativeSettings(exePath);
            if (string.IsNullOrEmpty(resolved) || !File.Exists(resolved))
            {
                resolved = RtsSettingsService.ResolvePathRelativeBin(exePath);
            }
            if (string.IsNullOrEmpty(resolved))
            {
                throw new FileNotFoundException("Could not resolve: " + exePath, exePath);
            }
            return resolved;
        }

        private static string ChannelTarget(string host, int port) => string.Format(CultureInfo.InvariantCulture, "{0}:{1}", host, port);
    }
}
