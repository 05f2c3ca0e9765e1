/*
 * Empty class tagged with the feature name "DisableSimManager", the name SimManagerViewModel
 * checks before showing new simulations in the tree.
 */
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.Shell.SimManager.ViewModel
{
    [SimCentralFeature("DisableSimManager")]
    public class DisableSimManager
    {
    }
}
