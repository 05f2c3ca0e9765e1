/*
 * Reports the state of the configured RTS servers and script hosts on the console or in a file.
 * LogStatus prints the product version and service state unless only script hosts are wanted, then
 * hands off to LogRtsStatus. That step checks each configured server process locally, asks only
 * the running servers over gRPC for their script host records, formats the records as CSV, JSON or
 * text, and writes them out. GetScriptHostStatusList builds records differently, from the
 * configured script hosts' local process state and a check of the APS executable. Port objects are
 * created fresh through export factories for each server or host and disposed after that one
 * check.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using CsvHelper;
using Google.Protobuf.WellKnownTypes;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Rts.Shared.Status;
using Simcentralrts;
using SimCentralConnect;

namespace RtsTaskCommon
{
    /// <summary>
    /// Shared means every import receives the same instance, so the fields hold only injected
    /// collaborators and nothing from a single call.
    /// </summary>
    [Export(typeof(ISystemStatus))]
    [Shared]
    public class SystemStatus : ISystemStatus
    {
        private readonly CommonContext ctx;
        private readonly Common common;
        private readonly SimCentralSupport simCentralSupport;
        private readonly ServiceSupport serviceSupport;
        private readonly LoggerUtilities loggerUtilities;
        private readonly RtsSettingsService rtsSettingsService;

        /// <summary>
        /// Export factory required for resolution after settings file creation
        /// </summary>
        private readonly ExportFactory<RtsServerPort> rtsServerPortFactory;
        /// <summary>
        /// Export factory required for resolution after settings file creation
        /// </summary>
        private readonly ExportFactory<ScriptHostPort> rtsScriptHostPort;

        public SystemStatus()
        {
        }

        /// <summary>
        /// Reads the session logger on each use, so messages go to whatever session loggerUtilities
        /// holds at that moment.
        /// </summary>
        private Serilog.ILogger Log => loggerUtilities.LoggerSession.Log;

        /// <summary>
        /// The composition container calls this constructor and supplies every collaborator used by
        /// the status methods.
        /// </summary>
        [ImportingConstructor]
        public SystemStatus(CommonContext ctx,
            Common common,
            SimCentralSupport simCentralSupport,
            ServiceSupport serviceSupport,
            LoggerUtilities loggerUtilities,
            RtsSettingsService rtsSettingsService,
            ExportFactory<RtsServerPort> rtsServerPortFactory,
            ExportFactory<ScriptHostPort> rtsScriptHostPort)
        {
            this.ctx = ctx;
            this.common = common;
            this.simCentralSupport = simCentralSupport;
            this.serviceSupport = serviceSupport;
            this.loggerUtilities = loggerUtilities;
            this.rtsSettingsService = rtsSettingsService;
            this.rtsServerPortFactory = rtsServerPortFactory;
            this.rtsScriptHostPort = rtsScriptHostPort;
        }

        /// <summary>
        /// With scripthostOnly set, the version line, the service line and the server list are all
        /// skipped, but script host status is still gathered and written.
        /// </summary>
        public void LogStatus(bool scripthostOnly,
            string format,
            string output)
        {
            if (!scripthostOnly)
            {
                Console.WriteLine("Version: {0}", ctx.GetProductNameVersionAndChannel());

                // Service status first (or Service Error if things go wrong)
                if (ServiceSupport.IsSupported)
                {
                    serviceSupport.LogStatus(ctx);
                }
                else
                {
                    Console.WriteLine("Service status: not available (Windows services are needed)");
                }
            }

            // RTS status for all configured Hosts and RTS servers (if running)
            LogRtsStatus(scripthostOnly, format, output);
        }

        /// <summary>
        /// Servers are always queried, even when their list is not printed, because only the names
        /// of running servers are used for the script host RPC calls.
        /// </summary>
        private void LogRtsStatus(bool scripthostOnly,
            string format,
            string output)
        {
            (List<(string serverName, Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus processStatus)> serverStatuses, List<string> rtsServerNames) = GetStatusForServers();
            // Each server line shows its name and its process state, which is NotRunning,
            // RunningAsProcess or RunningAsService.
            if (!scripthostOnly && serverStatuses != null)
            {
                if (serverStatuses.Count > 0)
                {
                    Console.WriteLine("Servers:");
                }

                foreach ((string serverName, Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus processStatus) in serverStatuses)
                {
                    Console.WriteLine("  {0}: {1}", serverName, processStatus);
                }
            }

            List<Simcentralrts.ScriptHostStatusRec> statusScriptHosts = GetStatusForScriptHosts(rtsServerNames);
            if (statusScriptHosts != null)
            {
                // An unrecognised format still produces text output here. Output can still reject
                // it afterwards when it has to pick a file extension.
                string result = format.ToLower(CultureInfo.InvariantCulture) switch
                {
                    "csv" => FormatAsCsv(statusScriptHosts),
                    "json" => FormatAsJson(statusScriptHosts),
                    "text" => FormatAsText(statusScriptHosts),
                    _ => FormatAsText(statusScriptHosts),
                };

                // Only the text format can come back empty, when there are no script hosts. CSV
                // always has a header row and JSON gives an empty array, so those are always
                // written.
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }

                Output(output,
                    format,
                    result);
            }
        }

        /// <summary>
        /// An empty output path sends the result to the console. Otherwise the result goes to a
        /// file, and any failure is logged with the path and rethrown to the caller.
        /// </summary>
        private void Output(string output,
            string format,
            string result)
        {
            // Stays null until the full path is resolved, so a failure before that logs the path
            // exactly as the caller passed it.
            string validatedOutput = null;

            if (string.IsNullOrEmpty(output))
            {
                // No output file - just output result and return
                Console.Write(result);
                return;
            }

            try
            {
                // An extension is added only when the path has none. The format is matched ignoring
                // case, so only "csv", "json", "text" or "" are accepted here; anything else
                // throws, and the catch below logs it and rethrows it.
                if (string.IsNullOrEmpty(Path.GetExtension(output)))
                {
                    // Add extension based on format specified
                    string extension = format.ToLower(CultureInfo.InvariantCulture) switch
                    {
                        "csv" => ".csv",
                        "json" => ".json",
                        "text" or "" => ".txt",
                        _ => throw new InvalidOperationException(FormattableString.Invariant($"Invalid format specified: '{format}'")),
                    };

                    output += extension;
                }

                // A relative path is resolved against the current working directory. For example,
                // an output of "status" with format "json" becomes "status.json" in that
                // directory.
                validatedOutput = Path.GetFullPath(output);

                // Replaces any existing file with the same name.
                File.WriteAllText(validatedOutput, result);
                Console.WriteLine("Output written to file: '{0}'", validatedOutput);
            }
            catch (Exception e)
            {
                Log.Error(e, "Could not write to file: '{OutputPath}'", validatedOutput ?? output);
                throw;
            }
        }

        /// <summary>
        /// Writes one header row and then one row per script host. The leaveOpen flag is false, so
        /// disposing the CSV writer also closes the StringWriter.
        /// </summary>
        private static string FormatAsCsv(List<Simcentralrts.ScriptHostStatusRec> statusScriptHosts)
        {
            StringBuilder stringBuilder = new();
            using StringWriter stringWriter = new(stringBuilder);
            using CsvWriter writer = new(stringWriter, CultureInfo.InvariantCulture, false);
            writer.WriteField("InstanceName");
            writer.WriteField("HostStatus");
            writer.WriteField("ApsStatus");
            writer.WriteField("ProductVersion");
            writer.WriteField("ProcessId");
            writer.WriteField("PortNumber");
            writer.WriteField("ApsProcessId");
            writer.NextRecord();

            foreach (Simcentralrts.ScriptHostStatusRec scriptHostStatus in statusScriptHosts)
            {
                writer.WriteField(scriptHostStatus.HostName);
                writer.WriteField(scriptHostStatus.HostStatus);
                writer.WriteField(scriptHostStatus.ApsStatus);
                writer.WriteField(scriptHostStatus.ProductVersion);
                // A value of -1 is written as "N/A". Writing the field as object lets a string and
                // a number share the same column.
                writer.WriteField<object>(scriptHostStatus.ProcessId == -1 ? "N/A" : scriptHostStatus.ProcessId);
                writer.WriteField<object>(scriptHostStatus.PortNumber == -1 ? "N/A" : scriptHostStatus.PortNumber);
                writer.WriteField<object>(scriptHostStatus.ApsProcessId == -1 ? "N/A" : scriptHostStatus.ApsProcessId);
                writer.NextRecord();
            }

            // The CSV writer buffers its output, so it must be flushed before the builder holds
            // all the rows.
            writer.Flush();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds one dictionary per host so the JSON keys match the CSV headers. Enums are written
        /// by name, and numbers are written as strings, so a PID shows as "1234" and has the same
        /// JSON type as "N/A".
        /// </summary>
        private static string FormatAsJson(List<Simcentralrts.ScriptHostStatusRec> statusScriptHosts)
        {
            return JsonSerializer.Serialize(statusScriptHosts.Select(scriptHostStatus => new Dictionary<string, object>
            {
                { "InstanceName", scriptHostStatus.HostName },
                { "HostStatus", scriptHostStatus.HostStatus },
                { "ApsStatus", scriptHostStatus.ApsStatus },
                { "ProductVersion", scriptHostStatus.ProductVersion },
                { "ProcessId", scriptHostStatus.ProcessId == -1 ? "N/A" : scriptHostStatus.ProcessId },
                { "PortNumber", scriptHostStatus.PortNumber == -1 ? "N/A" : scriptHostStatus.PortNumber },
                { "ApsProcessId", scriptHostStatus.ApsProcessId == -1 ? "N/A" : scriptHostStatus.ApsProcessId },
            }), new JsonSerializerOptions
            {
                WriteIndented = true,
                Converters = { new JsonStringEnumConverter() },
                NumberHandling = JsonNumberHandling.WriteAsString
            });
        }

        /// <summary>
        /// Lines end in "\n" and not the platform newline, so the output is the same on every OS.
        /// </summary>
        private static string FormatAsText(List<Simcentralrts.ScriptHostStatusRec> statusScriptHosts)
        {
            StringBuilder stringBuilder = new();

            if (statusScriptHosts.Count > 0)
            {
                // The header goes straight to the console, not into the returned string, so it
                // appears even when the result is written to a file.
                Console.WriteLine("ScriptHosts:");
            }

            foreach (Simcentralrts.ScriptHostStatusRec scriptHostStatus in statusScriptHosts)
            {
                // A sample line is "  name: RunningAsProcess, APS Server: Running (Version: v),
                // ScriptHost PID: 1234 / Port: N/A, APS PID: 5678".
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture,
                                           "  {0}: {1}, APS Server: {2} (Version: {3}), ScriptHost PID: {4} / Port: {5}, APS PID: {6}\n",
                                           scriptHostStatus.HostName,
                                           scriptHostStatus.HostStatus,
                                           scriptHostStatus.ApsStatus,
                                           scriptHostStatus.ProductVersion,
                                           scriptHostStatus.ProcessId == -1 ? "N/A" : scriptHostStatus.ProcessId,
                                           scriptHostStatus.PortNumber == -1 ? "N/A" : scriptHostStatus.PortNumber,
                                           scriptHostStatus.ApsProcessId == -1 ? "N/A" : scriptHostStatus.ApsProcessId);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Flattens each running server's list, keeping the order of the servers, and returns an
        /// empty list when no server is running.
        /// </summary>
        private List<Simcentralrts.ScriptHostStatusRec> GetStatusForScriptHosts(List<string> rtsServerNames)
        {
            return rtsServerNames.SelectMany(GetStatusScriptHosts).ToList();
        }

        /// <summary>
        /// Determines the overall status for each configured RTS server(s) - Return the status of every configured RTS server and a list of the names of the running RTS servers (for getting the ScriptHost status for).
        /// </summary>
        private (List<(string serverName, Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus processStatus)> serverStatuses,
                 List<string> runningRtsServerNames) GetStatusForServers()
        {
            List<(string serverName,
                    Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus
                    processStatus)> statusRtsServers = new();
            List<string> runningRtsServerNames = new();

            foreach (KeyValuePair<string, RtsSettings.rts_server_type> serverKVP in rtsSettingsService.RtsSettings.rts_servers)
            {
                string serverName = InternalSettingsService.GetNameOrDefault(serverKVP.Key);

                using Export<RtsServerPort> serverPortExport = rtsServerPortFactory.CreateExport();
                // A new port export is created for each server and disposed at the end of that
                // iteration, so no port state carries over from one server to the next.
                serverPortExport.Value.Initialize(serverName);

                Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus rtsServerProcessStatus =
                    Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus.NotRunning;
                // A server counts as a service or a process only when it is running. Otherwise it
                // keeps the NotRunning default.
                if (serverPortExport.Value.IsProcessRunning())
                {
                    rtsServerProcessStatus = serverPortExport.Value.ConnectionInfo.AsService
                        ? Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus.RunningAsService
                        : Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus.RunningAsProcess;
                }

                statusRtsServers.Add((serverName, rtsServerProcessStatus));
                // Both RunningAsProcess and RunningAsService count as running for the script host query.
                if (rtsServerProcessStatus != Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus.NotRunning)
                {
                    runningRtsServerNames.Add(serverName);
                }
            }

            return (statusRtsServers, runningRtsServerNames);
        }

        /// <summary>
        /// RPC failures with status Unknown or Unavailable are swallowed and turned into the
        /// default of T, which is null for reply types. Every other exception reaches the caller.
        /// </summary>
        private T HandleRpcError<T>(CommonContext ctx,
            Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Grpc.Core.RpcException e) when (e.StatusCode is Grpc.Core.StatusCode.Unknown or Grpc.Core.StatusCode.Unavailable)
            {
                Log.Debug("Normal Disconnect message");
                // Swallow Exception as this usually means the Counterpart has Closed the connection
            }
            return default;
        }

        /// <summary>
        /// Opens a channel to one server, asks it for its script host records, and shuts the
        /// channel down before returning or rethrowing.
        /// </summary>
        private List<Simcentralrts.ScriptHostStatusRec> GetStatusScriptHosts(string rtsServerName)
        {
            List<Simcentralrts.ScriptHostStatusRec> resultList = new();

            IOsChannel channel = common.RtsServerChannel(rtsServerName);
            RtsServerSvc.RtsServerSvcClient srvClient = common.CreateRtsServerSvcClient(channel);

            ServerGetScriptHostStatusListReply rsp;
            try
            {
                rsp = HandleRpcError(ctx,
                    () => srvClient.GetScriptHostStatusList(new Empty()));
            }
            catch
            {
                // Shuts the channel down before a failed call's exception leaves this method.
                // Swallowed disconnects do not reach this catch.
                channel.ShutdownAsync().Wait();
                throw;
            }

            // A null reply means the connection dropped, and that server then adds no records.
            if (rsp != null)
            {
                foreach (Simcentralrts.ScriptHostStatusRec scriptHostStatus in rsp.ScriptHostStatusList)
                {
                    resultList.Add(scriptHostStatus);
                }
            }

            // Waits for the channel to shut down, so the call blocks until it has closed.
            channel.ShutdownAsync().Wait();

            return resultList;
        }

        /// <summary>
        /// Builds records without any RPC, one per configured script host, using the local process
        /// check and connection info of a fresh port export.
        /// </summary>
        public IList<Simcentralrts.ScriptHostStatusRec> GetScriptHostStatusList()
        {
            List<Simcentralrts.ScriptHostStatusRec> resultList = new();

            foreach (KeyValuePair<string, RtsSettings.script_host_type> scriptHostKVP in rtsSettingsService.RtsSettings.script_hosts)
            {
                string scriptHostName = InternalSettingsService.GetNameOrDefault(scriptHostKVP.Key);

                using Export<ScriptHostPort> scriptHostExport = rtsScriptHostPort.CreateExport();
                scriptHostExport.Value.Initialize(scriptHostName);

                Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus processStatus =
                    Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus.NotRunning;
                if (scriptHostExport.Value.IsProcessRunning())
                {
                    processStatus = scriptHostExport.Value.ConnectionInfo.AsService
                        ? Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus.RunningAsService
                        : Simcentralrts.ScriptHostStatusRec.Types.RtsProcessStatus.RunningAsProcess;
                }

                (Simcentralrts.ScriptHostStatusRec.Types.ApsProcessStatus ApsProcessStatus,
                 string runningApsVersion) = this.ApsServerStatus(scriptHostName);

                // The connection info must be a ScriptHostConnectionInfo to supply the APS process
                // id; any other type makes the cast throw InvalidCastException.
                resultList.Add(new Simcentralrts.ScriptHostStatusRec()
                {
                    HostName = scriptHostName,
                    HostStatus = processStatus,
                    ApsStatus = ApsProcessStatus,
                    ProductVersion = runningApsVersion,
                    PortNumber = scriptHostExport.Value.ConnectionInfo.PortNumber,
                    ProcessId = scriptHostExport.Value.ConnectionInfo.ProcessId,
                    ApsProcessId = ((ScriptHostConnectionInfo)scriptHostExport.Value.ConnectionInfo).ApsServerProcessId
                });
            }

            return resultList;
        }

        /// <summary>
        /// Returns NotRunning with version "n/a" when the APS executable location is empty or the
        /// file is missing. Both cases are logged, and the path is included when there is one.
        /// </summary>
        private (Simcentralrts.ScriptHostStatusRec.Types.ApsProcessStatus, string) ApsServerStatus(string resolvedScriptHostName)
        {
            string version = "n/a";

            string apsServerProcessLocation = SimCentralAutomation.GetDefaultServerProcessLocation();
            if (string.IsNullOrEmpty(apsServerProcessLocation) || !File.Exists(apsServerProcessLocation))
            {
                Log.Error("MELNOVO Process Simulation not found for user '{0}'",
                    Common.CurrentUserName);
                if (!string.IsNullOrEmpty(apsServerProcessLocation))
                {
                    Log.Error("File not found: '{0}'",
                        apsServerProcessLocation);
                }

                return (Simcentralrts.ScriptHostStatusRec.Types.ApsProcessStatus.NotRunning, version);
            }

            // Only the running check depends on the script host name.
            Simcentralrts.ScriptHostStatusRec.Types.ApsProcessStatus processStatus = simCentralSupport.IsApsRunning(resolvedScriptHostName)
                ? Simcentralrts.ScriptHostStatusRec.Types.ApsProcessStatus.Running
                : Simcentralrts.ScriptHostStatusRec.Types.ApsProcessStatus.NotRunning;

            // The version comes from Common and does not depend on the host, so every host with
            // the executable present reports the same value.
            version = Common.GetVersionChannelAndCommitId();

            return (processStatus, version);
        }
    }
}
