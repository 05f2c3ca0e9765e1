/*
 * Handles create, delete and update requests for tag collections held in a simulation's external
 * data manager, and is exported through MEF as one shared IEntityActions part. Each handler first
 * resolves the target simulation through the injected simulation manager, then changes the
 * external data manager. It returns a completed result that carries the save task. Duplication is
 * refused.
 */
#nullable disable

using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.FrontEnd.Commands;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems {
	[Export(typeof(IEntityActions))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class TagCollectionActions : IEntityActions
	{
		/// <summary>
		/// Injected once by MEF; every handler uses it to resolve the simulation that a request
		/// targets.
		/// </summary>
		private readonly ISimulationManager simulationManager;

		[ImportingConstructor]
		public TagCollectionActions(ISimulationManager simulationManager)
		{
			simulationManager.ThrowIfNullArgument("simulationManager");
			this.simulationManager = simulationManager;
		}

		#region properties

		public ItemTypes RelatedType => ItemTypes.TagCollectionManager;

		public int RelatedSourceId => 6;
		#endregion properties

		#region methods
		public Task<AnalyzeAndSolveResult> CreateEntity(CreateEntityDataCollection createEntityDataCollection)
		{
			var simulation = createEntityDataCollection.GetSimulation(simulationManager);

			// Without a matching simulation nothing is changed and the plain completed result is
			// returned, with no save.
			if (simulation != null) {
				simulation.ExternalDataManager.Add();
				return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save());
			}
			return AnalyzeAndSolveResult.CompletedTask;
		}

		public Task<AnalyzeAndSolveResult> DeleteEntity(DeleteEntityDataCollection deleteEntityDataCollection)
		{
			var simulation = deleteEntityDataCollection.GetSimulation(simulationManager);

			if (simulation != null) {
				// The entity id taken from the request selects which tag collection is removed.
				simulation.ExternalDataManager.Delete(deleteEntityDataCollection.GetEntityId());
				return AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(true));
			}
			return AnalyzeAndSolveResult.CompletedTask;
		}

		public Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection)
		{
			throw new System.NotSupportedException();
		}

		public Task<AnalyzeAndSolveResult> UpdateEntity(int sessionId, Entity updatedEntity)
		{
			// The entity's handle key, read as a long, identifies the owning simulation.
			long itemHandle = updatedEntity.Handle.Key.GetLong();
			var simulation = this.simulationManager.FindSimulation(itemHandle);

			if (simulation == null) {
				// Unlike create and delete, a missing simulation here gives an explicit Saved.Not
				// result with status None.
				return Task.FromResult(new AnalyzeAndSolveResult(Task.FromResult(Saved.Not), AnalyzeAndSolveStatus.None));
			}

			// The first property is taken as the tag collection id, so Properties must be
			// non-empty and its first value must convert to a long.
			long id = updatedEntity.Properties[0].Value.GetLong();
			simulation.ExternalDataManager.Update(id, updatedEntity.Properties);
			// Updates only queue a save, while create and delete call Save directly.
			return AnalyzeAndSolveResult.CompletedTask.With(simulation.QueueSave());
		}

		public bool IsHighPriorityProcessingRequested(Entity updatedEntity)
		{
			return false;
		}
		#endregion
	}
}
