using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.Search
{
    /// <summary>
    /// Runner for configuring search
    /// </summary>
    [ExportUOWPayloadRunner(typeof(SearchConfiguration))]
    public class SearchConfigurationRunner : UOWPayloadRunner<SearchConfiguration>
    {
        /// <summary>
        /// Processes the unit of work.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <param name="sessionId">The session id.</param>
        /// <param name="simulationManager">The sim manager.</param>
        /// <param name="parseData">The parse data.</param>
        /// <param name="canTrackUndoRedo">Indicates if the Current Undo engine allows for the actions to be reverted.</param>
        /// <returns>
        /// Save information
        /// </returns>
        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, SearchConfiguration parseData, bool canTrackUndoRedo = false)
        {
            // The simulation is looked up by the name the provider copied from the dirty item, so
            // that name must match a loaded simulation.
            var sim = simulationManager.FindSimulation(parseData.SimulationName);

            // The search query lives on the main flowsheet only, so sub-flowsheets share this one
            // filter set.
            var search = sim.MainFlowsheet.GetSearchManager();

            // All five filters are replaced together, so a filter left out of the message is
            // passed through as null or empty rather than keeping its earlier value.
            search.UpdateQuery(
                parseData.NameMatch,
                parseData.ModelMatch,
                parseData.ModelTypeMatch,
                parseData.TypeMatch,
                parseData.SpecMatch);

            // Changing a search filter does not alter the simulation model, so nothing is saved
            // and Saved.No is reported.
            return Task.FromResult(Saved.No);
        }
    }
}
