/*
 * Three MEF-exported port classes reuse AutoPort and differ only in the settings key they pass to
 * the base and the connection-info type they create and parse. Callers run
 * Initialize(instanceQualifier), which forwards the qualifier to the base Initialize together with
 * the class's own key. The overridden hooks supply the concrete record type for new and
 * deserialized entries. ScriptHostPort also stores details of its APS server when it writes its
 * record.
 */
using System.Composition;
using System.Text.Json;
using Newtonsoft.Json;
using Serilog;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Shared.ProcessSupport;

namespace SimCentral.Rts.Shared.Port
{
    [Export(typeof(RtsServerPort))]
    public class RtsServerPort : AutoPort
    {
        [ImportingConstructor]
        public RtsServerPort(RtsSettingsService rtsSettingsService, InternalSettingsService internalSettingsService, LoggerUtilities loggerUtilities, ProcessService processService)
            : base(rtsSettingsService, internalSettingsService, loggerUtilities, processService)
        {
        }

        /// <summary>
        /// Uses the fixed key "rts_servers", while the web host port reads its key from internal
        /// settings.
        /// </summary>
        public void Initialize(string instanceQualifier)
        {
            Initialize("rts_servers", instanceQualifier);
        }

        protected override IConnectionInfo CreateEmptyConnectionInfo()
        {
            return new ConnectionInfo();
        }

        /// <summary>
        /// Parsing goes through ConnectionInfo's own Deserialize, unlike the other two ports, which
        /// use Newtonsoft's JsonConvert.
        /// </summary>
        protected override IConnectionInfo DeserializeObjectConnectionInfo(string value)
        {
            return Port.ConnectionInfo.Deserialize(value);
        }
    }

    [Export(typeof(RtsWebHostPort))]
    public class RtsWebHostPort : AutoPort
    {
        [ImportingConstructor]
        public RtsWebHostPort(RtsSettingsService rtsSettingsService, InternalSettingsService internalSettingsService, LoggerUtilities loggerUtilities, ProcessService processService)
            : base(rtsSettingsService, internalSettingsService, loggerUtilities, processService)
        {
        }

        public void Initialize(string instanceQualifier)
        {
            Initialize(InternalSettingsService.InternalSettings.rts_webui_key, instanceQualifier);
        }

        protected override IConnectionInfo CreateEmptyConnectionInfo()
        {
            return new RtsWebHostConnectionInfo();
        }

        protected override IConnectionInfo DeserializeObjectConnectionInfo(string value)
        {
            return JsonConvert.DeserializeObject<RtsWebHostConnectionInfo>(value);
        }
    }

    [Export(typeof(ScriptHostPort))]
    public class ScriptHostPort : AutoPort
    {
        [ImportingConstructor]
        public ScriptHostPort(RtsSettingsService rtsSettingsService, InternalSettingsService internalSettingsService, LoggerUtilities loggerUtilities, ProcessService processService)
            : base(rtsSettingsService, internalSettingsService, loggerUtilities, processService)
        {
        }

        public void Initialize(string instanceQualifier)
        {
            Initialize("script_hosts", instanceQualifier);
        }

        protected override IConnectionInfo CreateEmptyConnectionInfo()
        {
            return new ScriptHostConnectionInfo();
        }

        protected override IConnectionInfo DeserializeObjectConnectionInfo(string value)
        {
            return JsonConvert.DeserializeObject<ScriptHostConnectionInfo>(value);
        }

        /// <summary>
        /// Returns whatever WriteConnectionInfo reports for the finished record.
        /// </summary>
        public bool WritePortData(int startingPort, string portStr, string shutdownEventName, bool asService, string apsServerShutdownEventName, int apsServerProcessId)
        {
            // The cast throws InvalidCastException unless the base returns a
            // ScriptHostConnectionInfo, which depends on the CreateEmptyConnectionInfo override
            // above.
            var cinfo = (ScriptHostConnectionInfo)CreateBaseConnectionInfo(startingPort, portStr, shutdownEventName, asService);
            // The APS server fields are added after the base fields are filled, so the single
            // write at the end stores both.
            cinfo.ApsServerShutdownEventName = apsServerShutdownEventName;
            cinfo.ApsServerProcessId = apsServerProcessId;
            return WriteConnectionInfo(cinfo);
        }
    }
}
