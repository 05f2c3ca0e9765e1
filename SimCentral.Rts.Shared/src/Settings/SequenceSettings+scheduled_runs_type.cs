using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Rts.Shared.Settings;

public partial record SequenceSettings
{
    /// <summary>
    /// Configuration for a single scheduled run.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public record scheduled_runs_type
    {
        /// <summary>
        /// Denotes this run-type configuration as the default run-type configuration if no other run-type configuration akready exists
        /// that has <see cref="is_default"/> configured as <code>true</code>.
        /// <para />
        /// If <see cref="is_default"/> is not defined, then the default configuration added will be the first one added which
        /// can vary between Hash implementations in .Net.
        /// <para />
        /// Must be boolean, so XML bool conventions apply.  ie, "True" is not allowed, must be in lowercase "true", etc.
        /// <para />
        /// Defaults to <code>false</code>
        /// <para />
        /// <code>[is_default=&lt;bool&gt;]</code>
        /// </summary>
        public bool is_default { get; set; } = false;

        /// <summary>
        /// Interval of the execution that this run-type configuration should record.
        /// Needs to be listed along with at least one other run-type configuration
        /// in order to be able to modify which set of data to display for any
        /// given time range.
        /// <para />
        /// <code>[interval=&lt;string&gt;]</code>
        /// </summary>
        public string? interval { get; set; }

        /// <summary>
        /// Maintenance offset of the execution that this run-type configuration should record.
        /// <para />
        /// <code>[offset=&lt;string|"HH:mm:ss"&gt;]</code>
        /// </summary>
        public string? offset { get; set; }
    }
}
