/*
 * Turns "Simulation.SnapshotReview" units of work into SnapshotReviewConfiguration for the review
 * runner; only dirty items are parsed.
 */
using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.SnapshotReview
{
    using System.ComponentModel.Composition;

    [Export(typeof(IUOWProvider)), PartCreationPolicy(CreationPolicy.Shared)]
    public class SnapshotReviewUOWProvider : IUOWProvider
    {
        /// <inheritdoc />
        public string ItemType => "Simulation.SnapshotReview";

        /// <inheritdoc />
        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // Reads only the first dirty item, whose Name is the simulation to review; an empty
            // DirtyItems makes the index throw.
            return new SnapshotReviewConfiguration(work.DirtyItems[0]) { SimulationName = work.DirtyItems[0].Name };
        }

        /// <inheritdoc />
        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            // New and removed items of this type give no data.
            return null;
        }
        /// <inheritdoc />
        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            return null;
        }
    }
}
