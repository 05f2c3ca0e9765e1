using System.ComponentModel.Composition;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ObveRo.UOW
{
    /// <summary>
    /// Handles the dirty items of type "Simulation.ObveRo" (the ObveRo add-in's extension unit of work, 036); new and
    /// removed items give null, so only edits are supported.
    /// </summary>
    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ObveRoProvider : IUOWProvider
    {
        public string ItemType => "Simulation.ObveRo";

        /// <summary>The item's name is the simulation's; only the first dirty item is read.</summary>
        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            var dirtyItem = work.DirtyItems[0];
            return new ObveRoData(dirtyItem) { SimulationName = dirtyItem.Name };
        }

        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work) => null;

        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work) => null;
    }
}
