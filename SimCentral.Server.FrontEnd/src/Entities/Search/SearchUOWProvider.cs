using System.ComponentModel.Composition;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.FrontEnd.Entities.Search
{
    /// <summary>
    /// Provides Configuration for unit of work concerning the Search feature
    /// </summary>
    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SimCentralFeature("Search")]
    public class SearchUOWProvider : IUOWProvider
    {
        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        /// <value>
        /// The type of the item.
        /// </value>
        public string ItemType => "Simulation.SearchExtension";

        /// <summary>
        /// Parses the dirty item.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>
        /// The parsed unit of work.
        /// </returns>
        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // Only the first dirty item is read; any further items in the same unit of work are
            // ignored. Its Name is taken as the simulation name the runner looks up.
            return new SearchConfiguration(work.DirtyItems[0])
            {
                SimulationName = work.DirtyItems[0].Name
            };
        }

        /// <summary>
        /// Parses the new item.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>
        /// The parsed unit of work.
        /// </returns>
        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            // Search settings are only ever updated, so new items produce no payload and null is
            // returned.
            return null;
        }

        /// <summary>
        /// Parses the removed item.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>
        /// The parsed unit of work.
        /// </returns>
        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            // Removal likewise produces no payload, as there is nothing to delete for a search
            // configuration.
            return null;
        }
    }
}
