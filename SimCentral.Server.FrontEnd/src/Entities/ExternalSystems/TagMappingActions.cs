/*
 * Handles create, delete and update requests for tag mappings and is exported to MEF as one shared
 * instance. Each operation resolves the target simulation from the request through the injected
 * simulation manager, finds the tag collection whose ObjectId equals the request's entity id,
 * changes it, and returns a result that carries the simulation's Save task. Requests that resolve
 * no simulation or carry the id -1 return a completed result without saving. Duplication is not
 * supported.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Utilities;

using SimCentral.Server.FrontEnd.Commands;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems;

[Export(typeof(IEntityActions))]
[PartCreationPolicy(CreationPolicy.Shared)]
public class TagMappingActions : IEntityActions
{
    private readonly ISimulationManager simulationManager;

    [ImportingConstructor]
    public TagMappingActions(ISimulationManager simulationManager)
    {
        simulationManager.ThrowIfNullArgument(nameof(simulationManager));

        this.simulationManager = simulationManager;
    }

    public ItemTypes RelatedType => ItemTypes.TagMapping;

    public int RelatedSourceId => 7;

    public Task<AnalyzeAndSolveResult> CreateEntity(CreateEntityDataCollection createEntityDataCollection)
    {
        var simulation = createEntityDataCollection.GetSimulation(this.simulationManager);

        if (simulation != null)
        {
            // The entity id names the owning tag collection, and the child key is the name of the
            // tag to add.
            var tagCollectionId = createEntityDataCollection.GetEntityId();
            var newTagName = createEntityDataCollection.GetChildEntityKey();

            if (tagCollectionId != -1)
            {
                // First() throws if no tag collection has this ObjectId.
                var tagCollection = simulation.ExternalDataManager.TagCollections.First(a => a.ObjectId == tagCollectionId);

                // A null or empty child key adds a mapping through AddTagMapping, and any other
                // key adds a tag with that name.
                if (string.IsNullOrEmpty(newTagName))
                {
                    tagCollection.AddTagMapping();
                }
                else
                {
                    tagCollection.AddTag(newTagName);
                }

                // Create passes false to Save, whereas delete and update pass true.
                return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
            }
        }

        return AnalyzeAndSolveResult.CompletedTask;
    }

    public Task<AnalyzeAndSolveResult> DeleteEntity(DeleteEntityDataCollection deleteEntityDataCollection)
    {
        var simulation = deleteEntityDataCollection.GetSimulation(this.simulationManager);

        if (simulation != null)
        {
            var tagCollectionId = deleteEntityDataCollection.GetEntityId();

            if (tagCollectionId != -1)
            {
                var tagCollection = simulation.ExternalDataManager.TagCollections.First(a => a.ObjectId == tagCollectionId);

                var tagId = deleteEntityDataCollection.GetChildEntityId();

                // A child id of -1 deletes nothing, but the simulation is still saved.
                if (tagId != -1)
                {
                    tagCollection.DeleteTagMapping(tagId);
                }

                return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(true));
            }
        }

        return AnalyzeAndSolveResult.CompletedTask;
    }

    public Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection)
    {
        // These entities cannot be duplicated, as tag collections cannot.
        throw new System.NotSupportedException();
    }

    public Task<AnalyzeAndSolveResult> UpdateEntity(int sessionId, Entity updatedEntity)
    {
        var simulation = updatedEntity.GetSimulation(this.simulationManager);

        if (simulation == null)
        {
            // An unresolved simulation reports NotSaved here, while create and delete return the
            // plain completed result in the same case.
            return Task.FromResult(new AnalyzeAndSolveResult(Task.FromResult(Saved.NotSaved)));
        }

        // The first two properties are read as the collection and key indices, so an entity with
        // fewer than two properties throws.
        var collectionIndex = updatedEntity.Properties[0].Value.GetLong();
        var keyIndex = updatedEntity.Properties[1].Value.GetLong();
        // The whole property list is passed on, including the two index properties.
        simulation.ExternalDataManager.Update(collectionIndex, keyIndex, updatedEntity.Properties);

        return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(true));
    }

    public bool IsHighPriorityProcessingRequested(Entity updatedEntity) => false;
}
