namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using System.Threading.Tasks;

	using Ixvoto.Utilities.Saving;

	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
	using SimCentral.Server.SimulationBuilding.Interfaces;
	using SimCentral.Server.SimulationBuilding.Managers;

	/// <summary>
	/// The <see cref="AddTernaryPhaseDiagramDataRunner"/> adds a ternary phase diagram.
	/// </summary>
	[ExportUOWPayloadRunner(typeof(AddTernaryPhaseDiagramData))]
	public class AddTernaryPhaseDiagramDataRunner : UOWPayloadRunner<AddTernaryPhaseDiagramData>
	{
#pragma warning disable SA1201 // Elements should appear in the correct order
		/// <summary>
		/// Adds the ternary phase diagram.
		/// </summary>
		/// <param name="work">The unit of work.</param>
		/// <param name="sessionId">The <see cref="NextGenServices.Contract.ISimSessionService.SimSessionCallbackChannel"/> identifier.</param>
		/// <param name="simulationManager">The <see cref="ISimulationManager"/>.</param>
		/// <param name="parseData">The <see cref="AddTernaryPhaseDiagramData"/>.</param>
		/// <param name="canTrackUndoRedo">IGNORED. Here for compatibility with interface.</param>
		/// <returns>The task saving the simulation.</returns>
		protected override Task<Saved> ProcessUnitOfWork(
			UnitOfWorkMsg work,
			int sessionId,
			ISimulationManager simulationManager,
			AddTernaryPhaseDiagramData parseData,
			bool canTrackUndoRedo = false)
#pragma warning restore SA1201 // Elements should appear in the correct order
		{
			// The simulation is looked up by name with no null check, so an unknown name throws
			// here.
			var simulation = simulationManager.FindSimulation(parseData.SimulationName);
			// A null name is always passed, so the ternary diagram is added with whatever name
			// AddTernaryPhaseDiagram chooses for null; this payload carries no name.
			simulation.MainIFlowsheet.AddTernaryPhaseDiagram(null, parseData.GraphicalProperties);

			// Save is started first and Revision is raised afterwards, so a throwing Save leaves
			// the revision unchanged.
			var saveResultsTask = simulation.Save();

			// The revision counter moves whether or not the returned save task later succeeds.
			simulation.Revision++;

			return saveResultsTask;
		}
	}
}
