/*
 * Records where a listener can be reached by writing a connection-info file under the sequence
 * run-state folder. It then lets other code tell whether that file is live, find the owning
 * process, and build names for startup and shutdown events. Initialize must run first, since it
 * fixes the listener name, instance qualifier and file path that later calls use. WritePortData
 * builds the info, picking a free port when asked for "auto", and hands it to AutoPortWriter. The
 * returned writer stays open until Dispose or the next write deletes the file. Subclasses supply
 * the concrete connection-info type through the two virtual factory methods.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Net.NetworkInformation;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Shared.ProcessSupport;

namespace SimCentral.Rts.Shared.Port
{
    public abstract class AutoPort : IDisposable
    {
        private readonly AutoPortWriter autoPortWriter;
        private readonly RtsSettingsService rtsSettingsService;
        /// <summary>
        /// Set by Initialize; both go into the port file name and into the event names.
        /// </summary>
        private string listenerName;
        private string instanceQualifier;
        private readonly LoggerUtilities loggerUtilities;
        private Serilog.ILogger Log => loggerUtilities.LoggerSession.Log;
        protected InternalSettingsService InternalSettingsService { get; private set; }

        public enum EventId
        {
            StartupIndicator,
            ShutdownIndicator
        }

        /// <summary>
        /// The base returns null, so a subclass must override this before WritePortData or
        /// ConnectionInfo is used; otherwise setting the port number throws a
        /// NullReferenceException.
        /// </summary>
        protected virtual IConnectionInfo CreateEmptyConnectionInfo()
        {
            return null;
        }

        /// <summary>
        /// With the base null result, IsRecordedProcessRunning reports false and ConnectionInfo
        /// caches and returns null.
        /// </summary>
        protected virtual IConnectionInfo DeserializeObjectConnectionInfo(string value)
        {
            return null;
        }

        public string PortFilepath { get; private set; }

        private Process process;
        public Process Process
        {
            get
            {
                return OnProcessErrorResumeNext(() =>
                {
                    // The first successful lookup is cached; a failed lookup yields null, and the
                    // lookup is tried again on the next get.
                    return process ?? (process = ConnectionInfo.GetProcess());
                }, Log);
            }
        }

        /// <summary>
        /// Held open from WriteConnectionInfo until ClearPortFile; its open handle is what
        /// IsPortDataActive detects on Windows.
        /// </summary>
        private StreamWriter portStreamWriter;
          
        /// <summary>
        /// Cache behind ConnectionInfo; ClearPortFile resets it to null.
        /// </summary>
        private IConnectionInfo connectionInfo;

        protected AutoPort(RtsSettingsService rtsSettingsService, InternalSettingsService internalSettingsService, LoggerUtilities loggerUtilities, ProcessService processService)
        {
            this.rtsSettingsService = rtsSettingsService;
            InternalSettingsService = internalSettingsService;
            this.loggerUtilities = loggerUtilities;
            
            this.autoPortWriter = new AutoPortWriter(internalSettingsService, loggerUtilities, processService);
        }

        public void Initialize(string listenerName, string instanceQualifier)
        {
            this.listenerName = listenerName;
            this.instanceQualifier = instanceQualifier;

            // Also creates the run-state folder as a side effect.
            PortFilepath = GetListenerPortPath();
        }

        public bool WritePortData(int startingPort, string portStr, string shutdownEventName, bool asService)
        {
            var info = CreateBaseConnectionInfo(startingPort, portStr, shutdownEventName, asService);
            return WriteConnectionInfo(info);
        }

        protected IConnectionInfo CreateBaseConnectionInfo(int startingPort, string portStr, string shutdownEventName, bool asService)
        {
            var info = CreateEmptyConnectionInfo();

            // "auto" in any letter case picks the first free port at or above startingPort;
            // anything else must be an invariant-culture integer, so "8080" gives 8080 and "80a"
            // throws a FormatException.
            info.PortNumber = string.Equals(portStr, "auto", StringComparison.OrdinalIgnoreCase) ? GetAvailablePort(startingPort) : int.Parse(portStr, CultureInfo.InvariantCulture);
            info.ShutdownEventName = shutdownEventName;
            info.AsService = asService;
            // Process.GetCurrentProcess binds to the static method of System.Diagnostics.Process,
            // not to the Process property, so this records the current process's id.
            info.ProcessId = Process.GetCurrentProcess().Id;
            
            return info;
        }

        protected bool WriteConnectionInfo(IConnectionInfo info)
        {

            // A second write first closes the old writer, deletes the old file and resets the
            // cached ConnectionInfo.
            if (portStreamWriter != null)
            {
                ClearPortFile();
            }

            portStreamWriter = autoPortWriter.CreatePortStreamWriter(PortFilepath, info);
            // A null writer means the file was not written; the field is still set to null, so
            // Dispose then skips cleanup.
            var portWritten = (portStreamWriter != null);
            
            return portWritten;
        }

        /// <summary>
        /// On Windows the owner keeps the file open with only read sharing. If opening it for write
        /// fails with IOException, the owning process still holds it and the data is active. If the
        /// open succeeds, nobody holds it and the file is stale. Elsewhere file sharing does not
        /// lock out other processes, so the data is active while the process it names is running.
        /// </summary>
        public bool IsPortDataActive()
        {
            // Also false when Initialize has not run, as File.Exists returns false for a null
            // path.
            if (!File.Exists(PortFilepath))
            {
                return false;
            }
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return IsRecordedProcessRunning();
            }
            try
            {
                // The stream is disposed at once, because opening it is only a probe.
                using (var stream = new FileStream(PortFilepath, FileMode.Open, FileAccess.Write, FileShare.Read)) { return false; }
            }
            catch (IOException)
            {
                return true;
            }

        }

        private bool IsRecordedProcessRunning()
        {
            try
            {
                // ReadWrite sharing lets this read succeed while the owner still holds the file
                // open for writing.
                using var reader = new StreamReader(new FileStream(PortFilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                Process recorded = DeserializeObjectConnectionInfo(reader.ReadToEnd())?.GetProcess();
                // A process that is found but has exited counts as not running.
                return recorded != null && !recorded.HasExited;
            }
            catch (Exception e) when (e is IOException || e is ArgumentException || e is InvalidOperationException || e is Newtonsoft.Json.JsonException)
            {
                // The file went away or is half written, or no process has the recorded id.
                return false;
            }
        }

        public virtual bool IsProcessRunning()
        {
            // The file must be live and the cached process must still run; a null process counts
            // as exited.
            return IsPortDataActive() && !HasProcessExited(Process, Log);
        }

        public static bool HasProcessExited(Process process, Serilog.ILogger log)
        {
            // A null process gives true, but an exception while reading HasExited gives false, so
            // the process is then treated as still running.
            return OnProcessErrorResumeNext(() => process?.HasExited ?? true, log);
        }

        public string GetEventNameSuffix(EventId eventId)
        {
            // With event_ns N, listener L, qualifier Q and StartupIndicator, the suffix is
            // "_N_L_Q_StartupIndicator".
            return string.Format(CultureInfo.InvariantCulture, "_{0}_{1}_{2}_{3}", InternalSettingsService.InternalSettings.event_ns, listenerName, instanceQualifier, eventId);
        }

        public void Dispose()
        {
            // Nothing is deleted when this instance never created a port file writer.
            if (portStreamWriter == null || string.IsNullOrEmpty(PortFilepath))
            {
                return;
            }

            try
            {
                ClearPortFile();

                // Skipped when ClearPortFile throws, because both share this try.
                process?.Dispose();
            }
            catch (Exception e)
            {
                Log.Verbose("portPath not deleted: {0}", e.Message);
            }

        }

        private void ClearPortFile()
        {
            portStreamWriter.Dispose();
            // File.Delete does not throw when the file is already gone.
            File.Delete(PortFilepath);

            connectionInfo = null;
        }

        public virtual IConnectionInfo ConnectionInfo
        {
            get
            {

                if (connectionInfo == null)
                {
                    connectionInfo = CreateEmptyConnectionInfo();
                }

                // While no valid port is cached, the file is reread on every get; once a valid
                // port is loaded, it is served from the cache.
                if (!connectionInfo.IsPortNumberValid())
                {
                    if (!File.Exists(PortFilepath))
                    {
                        // This fresh empty instance is not cached, so a later get looks for the
                        // file again.
                        return CreateEmptyConnectionInfo();
                    }

                    using (var reader = new StreamReader(new FileStream(PortFilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        var content = reader.ReadToEnd();
                        connectionInfo = DeserializeObjectConnectionInfo(content);
                    }
                }

                return connectionInfo;
            }
            internal set
            {
                connectionInfo = value;
            }
        }

        private string GetListenerPortPath()
        {
            var jsonIpDirPath = rtsSettingsService.GetSequenceRunStateFolder();

            Directory.CreateDirectory(jsonIpDirPath);

            // With listener A, qualifier 1 and connections_label c, the file is named A_1_c.json.
            return Path.Combine(jsonIpDirPath, string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}.json", listenerName, instanceQualifier, InternalSettingsService.InternalSettings.connections_label));
        }

        public static int GetAvailablePort(int startingPort)
        {
            var portArray = new System.Collections.Generic.List<int>();

            var properties = IPGlobalProperties.GetIPGlobalProperties();

            var connections = properties.GetActiveTcpConnections();
            // Ports in use at or above startingPort come from active TCP connections, TCP
            // listeners and UDP listeners; duplicates do no harm because only membership is
            // checked.
            portArray.AddRange(from n in connections.Where(n => n.LocalEndPoint.Port >= startingPort).ToArray()
                               select n.LocalEndPoint.Port);

            var endPoints = properties.GetActiveTcpListeners();
            portArray.AddRange(from n in endPoints.Where(n => n.Port >= startingPort).ToArray()
                               select n.Port);

            endPoints = properties.GetActiveUdpListeners();
            portArray.AddRange(from n in endPoints.Where(n => n.Port >= startingPort).ToArray()
                               select n.Port);

            portArray.Sort();

            const int maximumPort = 65535;
            // Scans upward from startingPort through 65534: with 5000 and 5001 in use and
            // startingPort 5000 it returns 5002, and it returns 0 when every port in range is
            // taken.
            for (var port = startingPort; port < maximumPort; ++port)
            {
                if (!portArray.Contains(port))
                {
                    return port;
                }
            }
            return 0;
        }

        public string GetLocalEventFullName(EventId eventId)
        {
            // The user's domain and user name, joined by an underscore, are prefixed to the shared
            // suffix.
            return Environment.UserDomainName + "_" + Environment.UserName + GetEventNameSuffix(eventId);


        }
        /// <summary>
        /// See MSDN for the naming convention.
        /// </summary>
        public string GetGlobalEventFullName(EventId eventId)
        {
            // The Global\ prefix puts the Windows named object in the global namespace, so it is
            // visible from every session.
            return "Global\\" + GetEventNameSuffix(eventId);
        }

        public string GetEventFullName(EventId eventId, bool asService)
        {

            // Service listeners use the global name, others the per-user local name.
            return asService ? GetGlobalEventFullName(eventId) : GetLocalEventFullName(eventId);
        }

        /// <summary>
        /// ArgumentException, InvalidOperationException and Win32Exception, which process lookups
        /// and HasExited raise for missing, exited or inaccessible processes, are swallowed
        /// quietly; anything else is logged as an error. Every path returns default(T): null for
        /// Process, false for bool.
        /// </summary>
        private static T OnProcessErrorResumeNext<T>(Func<T> action, Serilog.ILogger Log)
        {
            try
            {
                return action.Invoke();
            }
            catch (ArgumentException)
            {
                return default(T);
            }
            catch (InvalidOperationException)
            {
                return default(T);
            }
            catch (Win32Exception)
            {
                return default(T);
            }
            catch (Exception f)
            {
                Log.Error(f, "{Exception}", f.Message);
                return default(T);
            }
        }
    }
}
