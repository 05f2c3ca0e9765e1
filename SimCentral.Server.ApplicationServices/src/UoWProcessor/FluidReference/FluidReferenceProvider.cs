/*
 * Shared MEF provider for the "IsFluidReferenced" item type. Only dirty items yield a payload,
 * while new and removed items return null. The payload's SimulationName comes from the message
 * item's Name.
 */
using System.ComponentModel.Composition;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.FluidReference
{
    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FluidReferenceProvider : IUOWProvider
    {
        #region Fields & Constants

        private const string IsFluidReferenced = "IsFluidReferenced";

        #endregion Fields & Constants

        #region Properties

        public string ItemType => IsFluidReferenced;

        #endregion Properties

        #region Methods and Functions

        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // Only the first dirty item is read, and indexing throws if the list is empty.
            var dirtyItem = work.DirtyItems[0];

            // The item's Name becomes SimulationName, which the runner uses to find the
            // simulation.
            return new FluidReferenceData(dirtyItem)
            {
                SimulationName = dirtyItem.Name,

            };
        }

        /// <summary>
        /// Null tells the caller this provider has no payload for new items.
        /// </summary>
        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            return null;
        }

        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            return null;
        }

        #endregion Methods and Functions
    }
}
