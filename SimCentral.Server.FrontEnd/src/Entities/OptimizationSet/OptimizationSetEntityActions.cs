/*
 * Handles requests to create, delete, duplicate and update optimization sets inside a simulation,
 * and is exported to a MEF container as a shared IEntityActions implementation. Each action finds
 * the target simulation through the injected simulation manager, changes that simulation's
 * OptimizationSetManager, then calls Save(false) and joins that save to the completed result. If
 * no simulation is found, nothing is changed and a result without a save is returned. Only updates
 * are tracked for undo/redo, and a RunState change to StopRequested is reported as high priority.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.FrontEnd.Commands;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Utilities;
using ItemTypes = SimCentral.Server.Shared.SimObject.ItemTypes;

namespace SimCentral.Server.FrontEnd.Entities.OptimizationSet
{
    /// <summary>
    /// The Shared creation policy means one instance serves every caller in the container, so the
    /// class holds only its two read-only dependencies.
    /// </summary>
    [Export(typeof(IEntityActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OptimizationSetEntityActions : IEntityActions
    {
        private readonly ISimulationManager simulationManager;
        private readonly IEntityUndoRedo entityUndoRedo;

        [ImportingConstructor]
        public OptimizationSetEntityActions(ISimulationManager simulationManager, [Import("OptimizationSet")] IEntityUndoRedo entityUndoRedo)
        {
            simulationManager.ThrowIfNullArgument("simulationManager");
            entityUndoRedo.ThrowIfNullArgument("entityUndoRedo");
            this.simulationManager = simulationManager;
            this.entityUndoRedo = entityUndoRedo;
        }
        public ItemTypes RelatedType { get { return ItemTypes.OptimizationSet; } }
        public int RelatedSourceId { get { return 4; } }
        public Task<AnalyzeAndSolveResult> CreateEntity(CreateEntityDataCollection createEntityDataCollection)
        {
            var simulation = createEntityDataCollection.GetSimulation(simulationManager);
            if (simulation != null)
            {
                simulation.OptimizationSetManager.Add();
                return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        public Task<AnalyzeAndSolveResult> DeleteEntity(DeleteEntityDataCollection deleteEntityDataCollection)
        {
            var simulation = deleteEntityDataCollection.GetSimulation(simulationManager);
            if (simulation != null)
            {
                long optimizationSetId = deleteEntityDataCollection.GetEntityId();
                simulation.OptimizationSetManager.Delete(optimizationSetId);
                return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
            }   

            return AnalyzeAndSolveResult.CompletedTask;
        }

        public Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection)
        {
            var simulation = duplicateEntityDataCollection.GetSimulation(simulationManager);
            if (simulation != null)
            {
                long optimizationSetId = duplicateEntityDataCollection.GetEntityId();
                // First throws if no set has this id, so duplicating a missing id fails rather
                // than returning the plain completed result.
                var optimizationSet = simulation.OptimizationSetManager
                                            .OptimizationSets.First(s => s.ObjectId == optimizationSetId);

                // The copy gets a name from the manager's unique-copy helper so it does not clash
                // with the name of the source set or of other sets.
                var uniqueOptimizationSetName = simulation.OptimizationSetManager.GetUniqueCopyOptimizationSetName(optimizationSet.Name);
                optimizationSet.CopyItem(optimizationSet.Owner, uniqueOptimizationSetName);

                // Of the actions here, only this one increments Revision itself, after the copy
                // has been made through the item rather than through the manager.
                simulation.OptimizationSetManager.Revision++;
                return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        public Task<AnalyzeAndSolveResult> UpdateEntity(int sessionId, Entity updatedEntity)
        {
            var simulation = updatedEntity.GetSimulation(simulationManager);
            // Unlike the other actions, this returns a new result that wraps a completed default
            // Saved and the default status.
            if (simulation == null) return Task.FromResult(new AnalyzeAndSolveResult(Task.FromResult(default(Saved)), default(AnalyzeAndSolveStatus)));

            // The update runs inside the tracking scope, so it is recorded against the main
            // flowsheet, and the scope is disposed before the save starts.
            using (entityUndoRedo.TrackEntity(simulation, updatedEntity, simulation.MainIFlowsheet))
            {
                // This relies on the first property holding the set id; an empty property list
                // makes the indexer throw.
                long optimizationSetId = updatedEntity.Properties[0].Value.GetLong();
                simulation.OptimizationSetManager.Update(optimizationSetId, updatedEntity.Properties);
            }
            return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
        }

        public bool IsHighPriorityProcessingRequested(Entity updatedEntity)
        {
            // check if RunState is changed to StopRequested
            var runState = updatedEntity.Properties.FirstOrDefault(a => a.Name == "RunState");

            // return true if RunState is StopRequested.
            if (runState != null && runState.Value.GetString() == "StopRequested")
            {
                return true;
            }

            // return false for other cases
            return false;
        }
    }
}
