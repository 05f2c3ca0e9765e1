using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.FrontEnd.Commands;

namespace SimCentral.Server.FrontEnd.Entities.Scenario
{
    /// <summary>
    /// Entity level Actions for Scenarios
    /// </summary>
    [Export(typeof(IEntityActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ScenarioEntityActions : IEntityActions
    {
        /// <summary>
        /// The simulation manager
        /// </summary>
        private readonly ISimulationManager simulationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioEntityActions" /> class.
        /// </summary>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <exception cref="ArgumentNullException">simulationManager</exception>
        [ImportingConstructor]
        public ScenarioEntityActions(ISimulationManager simulationManager)
        {
            simulationManager.ThrowIfNullArgument(nameof(simulationManager));

            this.simulationManager = simulationManager;
        }

        /// <summary>
        /// Gets the type of the object this provider serializes and deserializes
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ItemTypes RelatedType => ItemTypes.Scenario;

        /// <summary>
        /// Gets the related data source id.
        /// </summary>
        /// <value>
        /// The related data source id.
        /// </value>
        public int RelatedSourceId => 2;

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
            var sim = createEntityDataCollection.GetSimulation(simulationManager);

            if (sim != null)
            {
                var en = (IScenarios) sim.SimulationUndoRedo;

                // A scenario create carries no payload here; the engine adds a new scenario
                // itself.
                en.Add();

                return AnalyzeAndSolveResult.CompletedTask.With(((ISimulationInternal)sim).Save(false));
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
                var en = (IScenarios)sim.SimulationUndoRedo;

                // GetScenarioId returns -1 when the collection has fewer than two entries, and
                // that value is still passed to Delete.
                en.Delete(deleteEntityDataCollection.GetScenarioId());

                return AnalyzeAndSolveResult.CompletedTask.With(((ISimulationInternal)sim).Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Duplicate Action
        /// </summary>
        /// <param name="duplicateEntityDataCollection">The duplicate collection.</param>
        /// <returns>
        /// AnalyzeAndSolveResult
        /// </returns>
        /// <exception cref="EntityNotFoundException">source</exception>
        /// <exception cref="InvalidDirtyFlowsheetException">You cannot add a flowsheet to a dirty flowsheet.</exception>
        /// <exception cref="Ixvoto.Utilities.Saving.AutoSaveException">The save failed.</exception>
        /// <exception cref="NotSupportedException"></exception>
        public Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection)
        {
            var sim = duplicateEntityDataCollection.GetSimulation(simulationManager);
            if (sim != null)
            {
                var en = (IScenarios)sim.SimulationUndoRedo;

                // The copy source is the original entity of the last collection entry.
                en.CopyItem(duplicateEntityDataCollection.GetScenarioId());

                return AnalyzeAndSolveResult.CompletedTask.With(((ISimulationInternal)sim).Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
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

            if (sim == null)
                return Task.FromResult(new AnalyzeAndSolveResult(Task.FromResult(Saved.No), AnalyzeAndSolveStatus.AnalyzeCurrent));

            // Property 0 must hold the scenario id as a long.
            var scenarioId = updatedEntity.Properties[0].Value.GetLong();
            var scenario = (IScenarios) sim.SimulationUndoRedo;
            // The run-state change is started before the properties are applied, so it acts on the
            // scenario as it was before this update.
            var result = ProcessScenarioCurrentRunState(
                sessionId,
                updatedEntity,
                sim,
                scenarioId);

            // The update then applies every sent property, the run state included.
            scenario.Update(scenarioId, updatedEntity.Properties);

            // The run-state result is combined with the save, so callers see both the solve status
            // and the save outcome.
            return result.With(
                ((ISimulationInternal)sim).Save(false));
        }


        /// <summary>
        /// Determines whether [is high priority processing requested] [the specified updated entity].
        /// </summary>
        /// <param name="updatedEntity">The updated entity.</param>
        /// <returns> true if High Priority is requested</returns>
        public bool IsHighPriorityProcessingRequested(Entity updatedEntity)
        {
            // Only a backing-up request is marked high priority; an entity without a RunState
            // property counts as Detailed.
            return GetScenarioRunState(updatedEntity) == ScenarioRunState.IsBackingUp;
        }

        /// <summary>
        /// Processes the scenario current run state.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="updateEntity">The update entity.</param>
        /// <param name="sim">The sim.</param>
        /// <param name="scenarioId">Handle of the updated simulation scenario</param>
        /// <returns>The analyze and solve result of the run state change</returns>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ProcessScenarioCurrentRunState(int sessionId, Entity updateEntity, ISimulation sim, long scenarioId)
        {
            // The new state comes from the entity; when no RunState is sent it defaults to
            // Detailed, and that default is still processed.
            var newRunState = GetScenarioRunState(updateEntity);

            return ProcessScenarioRunStateChange(sessionId, newRunState, sim, scenarioId);
        }

        /// <summary>
        /// Returns Scenario RunState
        /// </summary>
        /// <param name="updatedEntity">Updated Entity</param>
        /// <returns>Scenario RunState</returns>
        public static ScenarioRunState GetScenarioRunState(Entity updatedEntity)
        {
            // The property is found by name, not by position, so it can appear anywhere in the
            // list.
            var runStateProperty = updatedEntity.Properties.FirstOrDefault(a => a.Name == nameof(IScenario.RunState));

            // Read by its name (the client sends the name, a number is read as well) without range checking; undefined
            // values are filtered out later by the caller that processes the change.
            if (runStateProperty != null)
                return (ScenarioRunState)Enum.Parse(typeof(ScenarioRunState), runStateProperty.Value.GetString());

            // Detailed is the fallback when the entity carries no run state.
            return ScenarioRunState.Detailed;
        }

        /// <summary>
        /// Called when [processing scenario run state change].
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <param name="scenarioRunState">New state of the scenario run.</param>
        /// <param name="simulation">The simulation.</param>
        /// <param name="scenarioId">Handle of the updated simulation scenario</param>
        /// <exception cref="ArgumentNullException">simulation</exception>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ProcessScenarioRunStateChange(int sessionId, ScenarioRunState scenarioRunState, ISimulation simulation, long scenarioId)
        {
            // Values outside the enum, such as an out-of-range integer from the client, are
            // ignored and return a completed result.
            if (!Enum.IsDefined(typeof(ScenarioRunState), scenarioRunState))
                return AnalyzeAndSolveResult.CompletedTask;

            var scenario = (IScenarios) simulation.SimulationUndoRedo;

            // The scenario is fetched by id and cast to IScenario; the cast throws if Get returns
            // another type.
            return scenario.ProcessScenarioRunStateChange(sessionId, scenarioRunState, (IScenario)scenario.Get(scenarioId));
        }
    }
}
