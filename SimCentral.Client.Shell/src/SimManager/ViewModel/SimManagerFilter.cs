/*
 * Empty class tagged with the feature name "SimManagerFilter", the name SimManagerViewModel checks
 * to set IsSimManagerFilterOn.
 */
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.Shell.SimManager.ViewModel
{
    [SimCentralFeature("SimManagerFilter")]
    public class SimManagerFilter
    {
    }
}
