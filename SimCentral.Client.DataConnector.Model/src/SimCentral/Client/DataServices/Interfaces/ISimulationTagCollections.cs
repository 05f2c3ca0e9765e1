/*
 * Contract for a simulation's tag-collection object: it is bound to its simulation through
 * ISetContext, exposes the collections and offers create and check-all requests.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    using SimCentral.Client.DataServices.DataModel;
    using System.Threading.Tasks;

    public interface ISimulationTagCollections : Ixvoto.Utilities.DependencyContainer.ISetContext<ISimulationTagCollections, ISimulation>
    {
        SimObjectCollection<ITagCollection> TagCollections { get; }

        Task<bool> CreateTagCollection();

        Task CheckAllTagCollections();
    }
}
