/*
 * Subscription contract bound through ISetContext to an ISimulation, adding no members.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ISimulationExternalSubscription : Ixvoto.Utilities.DependencyContainer.ISetContext<ISimulationExternalSubscription, ISimulation>
    {
    }
}
