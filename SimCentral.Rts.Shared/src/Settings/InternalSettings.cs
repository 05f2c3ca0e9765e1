// This file is auto-generated.
// Do not modify this file, all changes will be overwritten the next time the file is generated.
#pragma warning disable C8030, CS2587, CS3990, CS3993, CA1709, CA1707, IDE1006

#nullable enable
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SimCentral.Rts.Shared.Settings;

[GeneratedCode("Auto-generated code", "0.0.0.0")]
[ExcludeFromCodeCoverage]
public record InternalSettings
{
    public string event_ns { get; set; }
    public string sequences_folderpath { get; set; }
    public string sequenceslib_folderpath { get; set; }
    public string logs_folderpath { get; set; }
    public string sequencestate_folderpath { get; set; }
    public string sequence_optprefix { get; set; }
    public string cycle_script_name { get; set; }
    public string completed_csv { get; set; }
    public string failed_csv { get; set; }
    public string diagnostics_txt { get; set; }
    public string client_logpath_format { get; set; }
    public string sequence_settings_name { get; set; }
    public string scripthost_exepath { get; set; }
    public string server_exepath { get; set; }
    public string rts_webui_key { get; set; }
    public string service_displayname { get; set; }
    public string service_internalname { get; set; }
    public string service_description { get; set; }
    public string service_defaultaccount { get; set; }
    public string service_defaultstartmode { get; set; }
    public string initial_loglevel { get; set; }
    public string aps_server_exe { get; set; }
    public string sequence_logentry_prefix_format { get; set; }
    public string apsserver_shutdown_event_name_key { get; set; }
    public string apsserver_logFile { get; set; }
    public string default_apsserver_shutdown_even_name { get; set; }
    public string standard_serilog_outputTemplate { get; set; }
    public bool enable_remote_logging { get; set; }
    public List<string> list_header_display_names { get; set; }
    public string connections_label { get; set; }
    public string rts_process_window_style { get; set; }
    public string ApsInstanceEnvironmentVariable { get; set; }
    public string ApsSkipSimrepositoryTempfile { get; set; }
    public string ApsDefaultInstanceValue { get; set; }
    public string ApsAutoShutdownEnvironmentVariable { get; set; }
    public string ApsAutoShutdownDefaultValue { get; set; }
    public int schedulegap_timeout { get; set; }
    public int long_timeout { get; set; }
    public int rtsserver_process_shutdown_timeout { get; set; }
    public int server_starting_port { get; set; }
    public int scripthost_starting_port { get; set; }
    public int client_update_milliseconds { get; set; }
    public int rtswebserver_relaunch_delay_milliseconds { get; set; }
    public int invalid_port_retry_count { get; set; }
    public int invalid_port_retry_interval { get; set; }
    public int diagnostics_write_gap_milliseconds { get; set; }
    public int restart_after_consecutive_timeouts { get; set; }
    public string webserver_exepath { get; set; }
    public string webserver_additionalcommandlineargs { get; set; }
    public int max_zipfile_size_megabyte { get; set; }
    [JsonIgnore]
    public string InternalSettingsPath { get; internal set; }
}
