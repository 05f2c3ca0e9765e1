/*
 * Exposes a simulation's log entries as one collection, with the owning ISimulation supplied
 * through ISetContext.
 */
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using System.ComponentModel.Composition;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ISimulationLogCollection : ISetContext<ISimulationLogCollection, ISimulation>
    {

        /// <summary>
        /// The log entries, which are read-only at this level.
        /// </summary>
        SimObjectCollection<ILog> LogCollection { get; }
    }
}
