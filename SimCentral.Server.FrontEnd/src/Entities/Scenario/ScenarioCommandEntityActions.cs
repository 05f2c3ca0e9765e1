using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.FrontEnd.Commands;

namespace SimCentral.Server.FrontEnd.Entities.Scenario
{
    /// <summary>
    /// Entity level Actions for Scenario Commands
    /// </summary>
    [Export(typeof(IEntityActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ScenarioCommandEntityActions : IEntityActions
    {
        /// <summary>
        /// The simulation manager
        /// </summary>
        private readonly ISimulationManager simulationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioCommandEntityActions"/> class.
        /// </summary>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <exception cref="ArgumentNullException">simulationManager</exception>
        [ImportingConstructor]
        public ScenarioCommandEntityActions(ISimulationManager simulationManager)
        {
            // MEF supplies this dependency; failing at construction avoids a null reference on the
            // first request.
            simulationManager.ThrowIfNullArgument(nameof(simulationManager));

            this.simulationManager = simulationManager;
        }

        /// <summary>
        /// Gets the type of the object this provider serializes and deserializes
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ItemTypes RelatedType => ItemTypes.ScenarioCommand;

        /// <summary>
        /// Gets the related data source id.
        /// </summary>
        /// <value>
        /// The related data source id.
        /// </value>
        public int RelatedSourceId => 3;

        /// <summary>
        /// Create Action
        /// </summary>
        /// <param name="createEntityDataCollection">The create collection.</param>
        /// <returns>
        /// AnalyzeAndSolveResult
        /// </returns>
        /// <exception cref="EntityNotFoundException">The flowsheet with the name {createEntityData.AssociateWith.Key.GetString()} could not be found.</exception>
        /// <exception cref="Ixvoto.Utilities.Saving.AutoSaveException">The save failed.</exception>
        public Task<AnalyzeAndSolveResult> CreateEntity(CreateEntityDataCollection createEntityDataCollection)
        {
            // A null simulation means the request names no loaded simulation, and the method then
            // completes without changes.
            var sim = createEntityDataCollection.GetSimulation(simulationManager);

            if (sim != null)
            {
                // The simulation's undo engine is expected to implement IScenarios; the cast
                // throws if it does not.
                var undoEngine = (IScenarios)sim.SimulationUndoRedo;
                var scenarioId = createEntityDataCollection.GetScenarioId();

                // Without a scenario id there is no scenario to attach a command to, so nothing is
                // added or saved.
                if (scenarioId != -1)
                {
                    // The sequence id may itself be -1 when the collection has only two entries,
                    // and it is passed on unchecked.
                    var sequenceId = createEntityDataCollection.GetScenarioCommandSequenceId();

                    // Going through the undo engine keeps the added command revertible.
                    undoEngine.AddCommand(scenarioId, sequenceId);

                    // The save runs only after the change, so the stored simulation includes the
                    // new command.
                    return AnalyzeAndSolveResult.CompletedTask.With(((ISimulationInternal)sim).Save(false));
                }
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Delete Action
        /// </summary>
        /// <param name="deleteEntityDataCollection">The delete collection.</param>
        /// <returns>
        /// AnalyzeAndSolveResult
        /// </returns>
        /// <exception cref="EntityNotFoundException"></exception>
        /// <exception cref="NotSupportedException">The flowsheet with the name {deleteEntityData.AssociateWith.Key} could not be found.</exception>
        /// <exception cref="Ixvoto.Utilities.Saving.AutoSaveException">The save failed.</exception>
        public Task<AnalyzeAndSolveResult> DeleteEntity(DeleteEntityDataCollection deleteEntityDataCollection)
        {
            var sim = deleteEntityDataCollection.GetSimulation(simulationManager);

            if (sim != null)
            {
                var undoEngine = (IScenarios)sim.SimulationUndoRedo;

                // Both ids may be -1 when the collection is short; they are passed to the engine
                // as they stand.
                undoEngine.Delete(deleteEntityDataCollection.GetScenarioId(), deleteEntityDataCollection.GetScenarioCommandId());

                // Saving happens on every delete for a found simulation, even when the ids were
                // -1.
                return AnalyzeAndSolveResult.CompletedTask.With(((ISimulationInternal)sim).Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        public Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection)
        {
            // These entities cannot be duplicated, as tag collections cannot.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Update Action
        /// </summary>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="updatedEntity">The updated entity.</param>
        /// <returns>
        /// AnalyzeAndSolveResult
        /// </returns>
        /// <exception cref="EntityNotFoundException">The flowsheet with the name {target.Handle.Key.GetString()} could not be found.</exception>
        /// <exception cref="Ixvoto.Utilities.Saving.AutoSaveException">The save failed.</exception>
        public Task<AnalyzeAndSolveResult> UpdateEntity(int sessionId, Entity updatedEntity)
        {
            var sim = updatedEntity.GetSimulation(simulationManager);

            // An unknown simulation yields an unsaved result with AnalyzeCurrent status instead of
            // throwing.
            if (sim == null)
                return Task.FromResult(new AnalyzeAndSolveResult(Task.FromResult(Saved.No), AnalyzeAndSolveStatus.AnalyzeCurrent));

            var undoEngine = (IScenarios)sim.SimulationUndoRedo;
            // Properties are positional: index 0 must be the scenario id and index 1 the command
            // id, or the wrong entry is updated.
            var scenarioId = updatedEntity.Properties[0].Value.GetLong();
            var commandId = updatedEntity.Properties[1].Value.GetLong();

            // The full property list, ids included, is handed to the engine.
            undoEngine.Update(scenarioId, commandId, updatedEntity.Properties);

            return AnalyzeAndSolveResult.CompletedTask.With(((ISimulationInternal)sim).Save(false));
        }

        /// <summary>
        /// Determines whether [is high priority processing requested] [the specified updated entity].
        /// </summary>
        /// <param name="updatedEntity">The updated entity.</param>
        /// <returns> true if High Priority is requested</returns>
        public bool IsHighPriorityProcessingRequested(Entity updatedEntity)
        {
            // Command edits never ask for high-priority processing.
            return false;
        }
    }
}
