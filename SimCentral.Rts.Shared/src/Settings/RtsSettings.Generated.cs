using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Rts.Shared.Settings
{
    public record RtsConstants
    {
        public const string Default = "default";
        public const string SimStatus = "SimStatus";
        public const string DateFormatUS = "M/d/yyyy h:mm:ss tt";
        public const string LoggerEnrichProperty = "Sequence";

        public const string Auto = "auto";
        public const string ClientAppAsService = "MELNOVO Process Simulation Real-Time System Service";

        public const string ClientAppAsProcess = "MELNOVO Process Simulation Real-Time System Console Process";
    }

    [ExcludeFromCodeCoverage]
    [System.CodeDom.Compiler.GeneratedCode("Auto-generated code", "0.0.0.0")]
    public record RtsSettings
    {

        public class rts_server_type
        {
            public string host { get; set; }

            public string port { get; set; }
        }

        public class script_host_type
        {
            public string host { get; set; }

            public string port { get; set; }

            public CaseInsensitiveDictionary<string> api_options { get; set; }
            public string initial_global_sequence_loglevel { get; set; }


            // in context of Producer and Runtime, these values are used only when SH initializes the API during service startup
            //     BETWEEN RUNS: SYSTEM STARTUP & SHUTDOWN
            //          Max number of allowed succesful archive query invocations between successive Repository stop-and-start cycles.
            //          Counter is reset to zero when the Repository is re-started.
            public long invocation_limit_per_session { get; set; }

            //          Maximum wait time for completion of a queue (scheduled) invocation
            public int invocation_timeout_ms { get; set; }

            // in context of Producer and Runtime: these values are used only when SH initializes the API during service startup
            //      ONE-TIME VALUES: SYSTEM STARTUP ONLY
            //          When true, cause SH to launch -if not already running- the Process Simulator (APS) application during RTS service startup.
            public bool launch_aps_on_startup { get; set; }

            //          When true, causes SH to close the application -that was launched by RTS- during RTS service shutdown.
            //          If RTS launched APS when APS wasn't already running, then RTS service shutdown will close APS.
            public bool close_aps_on_shutdown_if_launched { get; set; }

            //          When true, causes SH to disconnect -leave connected and running- the Process Simulator (APS) application during RTS service shutdown.
            public bool disconnect_from_aps_on_shutdown { get; set; }
        }

        public CaseInsensitiveDictionary<rts_server_type> rts_servers { get; set; }

        public CaseInsensitiveDictionary<script_host_type> script_hosts { get; set; }

        public List<string> csx_autoreferences { get; set; }

        public List<string> csx_autoimports { get; set; }

        public int auto_port_retryCount { get; set; }

        [JsonIgnore]
        public string RtsSettingsPath { get; internal set; }
    }

}
