using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace SimCentral.Rts.Shared.Settings;

/// <summary>
/// Configuration for a single sequence.
/// </summary>
[ExcludeFromCodeCoverage]
public partial record SequenceSettings
{
    /// <summary>Description of this sequence.</summary>
    /// <code>[description=&lt;string&gt;]</code>
    public string? description { get; set; }

    /// <summary>
    /// Host name of the script server where the sequence should be run.
    /// <para />
    /// <code>[script_host=&lt;string|"localhost"&gt;]</code>
    /// </summary>
    public string? script_host { get; set; }

    /// <summary>Priority of the sequence.</summary>
    /// <remarks>Higher priority sequences will jump ahead of lower priority sequences in the queue and cause the lower priority sequences to be held if a conflict is detected.</remarks>
    /// <code>[priority=&lt;int&gt;]</code>
    public int priority { get; set; }

    /// <summary>
    /// Default configuration for the run settings of a sequence.
    /// </summary>
    /// <remarks>
    /// Child nodes are for each distinct run-type configuration.  Each configuration node must contain <see cref="scheduled_runs_type.is_default"/> to denote which
    /// scheduled run type is the default if absolutely no scheduled run type is specified.
    /// The <see cref="scheduled_runs_type.is_default"/> node is a boolean value and if set to true, it will run the node on it's normal schedule.
    /// Typically at the maintenance period defined in the <see cref="scheduled_runs_type.interval"/> and <see cref="scheduled_runs_type.offset"/> values.  If these are
    /// not defined by the run configuration nodes, then the defaults of <see cref="scheduled_runs_type.interval"/>==Daily and <see cref="scheduled_runs_type.offset"/>==00:00:00
    /// will be used.
    /// The Simulation Manager interface is designed to prevent multiple items from being specified as the default.
    /// </remarks>
    /// <example>
    /// <code>&lt;scheduled_runs is_default="false" interval="Daily" offset="00:00:02" /&gt;</code>
    /// <code>&lt;scheduled_runs is_default="true" interval="Weekly" offset="6.22:15:30" /&gt;</code>
    /// </example>
    public CaseInsensitiveDictionary<scheduled_runs_type>? scheduled_runs { get; set; } = new();

    /// <summary>
    /// Date range configurations for the timestamp calculations performed by a sequence.
    /// The configured timestamp values are used to set a runtime delta from the sequence
    /// execution date.
    /// </summary>
    /// <remarks>These range nodes are denoted by name, much like a run configuration.</remarks>
    /// <example>
    /// <code>&lt;range name="SampleRange" is_default="false"&gt;
    ///   &lt;Begin&gt;0:0:0&lt;/Begin&gt;
    ///   &lt;End&gt;-1.0:0:0&lt;/End&gt;
    ///   &lt;test&gt;x:y:z&lt;/test&gt;
    /// &lt;/range&gt;
    /// &lt;range name="TodayPlus31" is_default="false"&gt;
    ///   &lt;Begin&gt;0:0:0&lt;/Begin&gt;
    ///   &lt;End&gt;2.0:0:0&lt;/End&gt;
    ///   &lt;test&gt;x:y:z&lt;/test&gt;
    /// &lt;/range&gt;</code>
    /// </example>
    public CaseInsensitiveDictionary<CaseInsensitiveDictionary<string>>? timestamps { get; set; }

    /// <summary>
    /// Contains the string path from which this configuraiton was loaded.
    /// </summary>
    [JsonIgnore]
    public string? SequenceSettingsFilepath { get; internal set; }
}
