/*
 * Writes connection details as indented JSON to a port file and returns the stream still open, so
 * the file stays held for writing while others may read it. When another process has the file
 * locked, the attempt is logged along with the executable path of the process the existing file
 * names. The write is then repeated after a pause, up to the configured retry count. Null is
 * returned if every attempt fails.
 */
using Newtonsoft.Json;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Shared.ProcessSupport;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using ILogger = Serilog.ILogger;

namespace SimCentral.Rts.Shared.Port
{
	public class AutoPortWriter
	{
        private readonly InternalSettingsService internalSettingsService;
        private readonly LoggerUtilities loggerUtilities;
        private readonly ProcessService processService;

        private ILogger Log => this.loggerUtilities.LoggerSession.Log;

        public AutoPortWriter(InternalSettingsService internalSettingsService, LoggerUtilities loggerUtilities, ProcessService processService)
        {
            this.internalSettingsService = internalSettingsService;
            this.loggerUtilities = loggerUtilities;
            this.processService = processService;
		}

		public StreamWriter CreatePortStreamWriter(string portFilepath, IConnectionInfo info)
		{
            // With a retry count of 3 and an interval of 500, there are at most three attempts and
            // about 1.5 s of waiting when all of them fail.
            var portStreamWriter = this.Retry(() => this.TryCreatePortStreamWriter(portFilepath, info), this.internalSettingsService.InternalSettings.invalid_port_retry_count, this.internalSettingsService.InternalSettings.invalid_port_retry_interval); 
			return portStreamWriter;
		}

		private StreamWriter TryCreatePortStreamWriter(string portFilepath, IConnectionInfo info)
		{
			try
			{
                return Create(portFilepath, info);
			}
			catch (IOException ex) when ((ex.HResult & 0xFFFF) == 32 || ex.Message.Contains("because it is being used by another process")) // 32 = ERROR_SHARING_VIOLATION
			{
				Report(portFilepath, ex);
				return null;				
			}
		}

        private void Report(string portFilepath, IOException ex)
        {
            var previousPortData = this.ReadFile(portFilepath);

            // Empty, unreadable or unparsable previous data, or a process that is no longer
            // running, all give an empty name.
            var processName = string.IsNullOrEmpty(previousPortData) ? string.Empty : this.GetOtherProcessName(previousPortData) ?? string.Empty;

            this.Log.Warning("{Ex}, previousPortData: {PreviousPortData}, processName {ProcessName}", ex, previousPortData, processName);
        }
		
        private static StreamWriter Create(string portFilepath, IConnectionInfo info)
        {
            // FileMode.Create truncates any earlier content, and FileShare.Read lets readers such
            // as ReadFile open the file while this writer holds it. The caller owns the writer,
            // and the file stays held until the writer is disposed.
            var portStreamWriter = new StreamWriter(new FileStream(portFilepath, FileMode.Create, FileAccess.Write, FileShare.Read));
            portStreamWriter.Write(JsonConvert.SerializeObject(info, Formatting.Indented));            
            portStreamWriter.Flush();
            return portStreamWriter;
        }

		private string ReadFile(string portFilepath)
        {
            try
            {
                // ReadWrite sharing is needed to open a file that another process holds open for
                // writing.
                using var fs = new FileStream(portFilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using var portStreamWriter = new StreamReader(fs);
                return portStreamWriter.ReadToEnd();
            }
            catch (IOException)
            {
            }

            return string.Empty;
        }

        private string GetOtherProcessName(string previousPortData)
        {
            try
            {
                var connectionInfo = ConnectionInfo.Deserialize(previousPortData);
                return this.processService.GetFullPathForProcess(connectionInfo.GetProcess());
            }
            catch
            {
                return null;
            }
        }

        public T Retry<T>(Func<T> func, int retries, int timoutMs)
        {
            // Zero retries makes no attempt and returns default; the delay also follows the last
            // failed attempt.
            foreach (var _ in Enumerable.Range(0, retries))
            {
                var result = func.Invoke();
                if (result is not null)
                {
                    return result;
                }

                Task.Delay(timoutMs).Wait();
            }

            return default;
        }
    }


    public class ConnectionInfo : IConnectionInfo
    {
        /// <summary>
        /// Marks a port or process id as unset; both properties start at this value.
        /// </summary>
        public const int INVALID = -1;
        public int PortNumber { get; set; } = INVALID;
        public int ProcessId { get; set; } = INVALID;
        public string ShutdownEventName { get; set; }
        public bool AsService { get; set; }

        public bool IsPortNumberValid() => this.PortNumber != INVALID;

        public bool IsValidProcessId() => this.ProcessId != INVALID;

        public System.Diagnostics.Process GetProcess() =>
            !this.IsValidProcessId()
                ? null
                : System.Diagnostics.Process.GetProcessById(this.ProcessId);

        public static IConnectionInfo Deserialize(string value) =>
            JsonConvert.DeserializeObject<ConnectionInfo>(value);
    }

    public class RtsWebHostConnectionInfo : ConnectionInfo
    {
        public string WebUrl { get; set; }
        public string GrpcUrl { get; set; }
    }
}
