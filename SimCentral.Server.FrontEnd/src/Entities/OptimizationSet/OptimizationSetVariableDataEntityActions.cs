namespace SimCentral.Server.FrontEnd.Entities.OptimizationSet
{
    using System;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;
    using Commands;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using static SimCentral.Server.Shared.SimObject;

    /// <summary>
    /// Handle Optimization Variable Entity actions
    /// </summary>
    [Export(typeof(IEntityActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OptimizationSetVariableDataEntityActions : IEntityActions
    {
        private readonly ISimulationManager simulationManager;

        /// <summary>
        /// MEF supplies the simulation manager; a null one is rejected at composition time rather
        /// than on first use.
        /// </summary>
        [ImportingConstructor]
        public OptimizationSetVariableDataEntityActions(ISimulationManager simulationManager)
        {
            simulationManager.ThrowIfNullArgument("simulationManager", string.Empty);

            this.simulationManager = simulationManager;
        }

        /// <summary>
        /// Gets item type of Optimization Variable Data.
        /// </summary>
        public ItemTypes RelatedType
        {
            get { return ItemTypes.OptimizationVariableData; }
        }

        /// <summary>
        /// Gets the related source id.
        /// </summary>
        public int RelatedSourceId
        {
            // Fixed source id reported for this item type.
            get { return 5; }
        }

        /// <summary>
        /// Create an Optimization Variable Data.
        /// </summary>
        /// <param name="createEntityDataCollection">Create entity definition.</param>
        /// <returns>Returns a awaitable task of analysis and solve result.  See <see cref="AnalyzeAndSolveResult"/></returns>
        public Task<AnalyzeAndSolveResult> CreateEntity(CreateEntityDataCollection createEntityDataCollection)
        {
            var simulation = createEntityDataCollection.GetSimulation(this.simulationManager);

            if (simulation != null)
            {
                var optimizationSetId = createEntityDataCollection.GetEntityId();
                var optimizationVarKey = createEntityDataCollection.GetChildEntityKey();

                // An id of -1 means no optimization set was found in the request, so nothing is
                // added or saved.
                if (optimizationSetId != -1L)
                {
                    simulation.OptimizationSetManager.AddOptimizationVarData(optimizationSetId, optimizationVarKey);
                    // The change is saved without the flag set, and the save result is attached so
                    // callers can await it.
                    return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
                }
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }


        /// <summary>
        /// Deletes the optimization data set variable entity.
        /// </summary>
        /// <param name="deleteEntityDataCollection">Entity collection data. <see cref="DeleteEntityDataCollection"/></param>
        /// <returns>Returns an awaitable task.</returns>
        public Task<AnalyzeAndSolveResult> DeleteEntity(DeleteEntityDataCollection deleteEntityDataCollection)
        {
            var simulation = deleteEntityDataCollection.GetSimulation(this.simulationManager);
            // Both a resolved simulation and a real set id are needed; otherwise the call
            // completes without deleting or saving.
            if (simulation != null && deleteEntityDataCollection.GetEntityId() != -1L)
            {
                simulation.OptimizationSetManager.Delete(deleteEntityDataCollection.GetEntityId(), deleteEntityDataCollection.GetChildEntityId());
                return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Duplicating the optimization data set variable entity is not supported.
        /// </summary>
        /// <param name="duplicateEntityDataCollection">Entity collection data.  See <see cref="DuplicateEntityDataCollection"/></param>
        /// <returns>Never returns.</returns>
        public Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection)
        {
            // Thrown synchronously, not as a faulted task, so callers see it at the call site.
            throw new NotSupportedException("Duplicating optimization variable data is not supported.");
        }

        /// <summary>
        /// Updates the Optimization Data variable entity.
        /// </summary>
        /// <param name="sessionId">Unique Identifier for session.</param>
        /// <param name="updatedEntity">Entity to be updated.  See <see cref="Entity"/>.</param>
        /// <returns>Returns an awaitable task.</returns>
        public Task<AnalyzeAndSolveResult> UpdateEntity(int sessionId, Entity updatedEntity)
        {
            var simulation = updatedEntity.GetSimulation(this.simulationManager);
            if (simulation == null)
            {
                // With no simulation, returns a completed result holding default save and status
                // values instead of throwing.
                return Task.FromResult(new AnalyzeAndSolveResult(Task.FromResult(default(Ixvoto.Utilities.Saving.Saved)), default(AnalyzeAndSolveStatus)));
            }

            // Property order is the contract: index 0 is the set id and index 1 the variable id;
            // fewer than two properties throws.
            var optimizationSetId = updatedEntity.Properties[0].Value.GetLong();
            var optimizationSetVarId = updatedEntity.Properties[1].Value.GetLong();
            // The full property list is passed on, so the id properties travel with the updated
            // values.
            simulation.OptimizationSetManager.Update(optimizationSetId, optimizationSetVarId, updatedEntity.Properties);
            return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
        }

        /// <summary>
        /// Determines if the updated entity is deemed a high priority update.
        /// </summary>
        /// <param name="updatedEntity">Updated entity to be evaluated.</param>
        /// <returns>True if the entity should be assigned a higher priority. False otherwise.</returns>
        public bool IsHighPriorityProcessingRequested(Entity updatedEntity)
        {
            // Variable updates are never queued ahead of other updates.
            return false;
        }
    }
}
