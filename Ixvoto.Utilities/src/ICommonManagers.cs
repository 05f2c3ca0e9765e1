/*
 * Bundles two tracked task factories with the experimental-feature and diagnostics-flag lookups,
 * for shared access.
 */
using Ixvoto.Utilities.Tracked;

namespace Ixvoto.Utilities
{
    public interface ICommonManagers
    {
        ITrackedTaskFactory TrackedTaskFactory { get; }
        ITrackedTaskFactory TrackedFFTaskFactory { get; }
        IExperimentalFeatures ExperimentalFeatures { get; }
        IDiagnosticsFlags DiagnosticsFlags { get; }
    }
}
