namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using System.Threading.Tasks;

	using Ixvoto.Utilities.Saving;

	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
	using SimCentral.Server.SimulationBuilding.Interfaces;
	using SimCentral.Server.SimulationBuilding.Managers;

	/// <summary>
	/// The <see cref="AddPhaseEnvelopeDataRunner"/> adds a phase envelope.
	/// </summary>
	[ExportUOWPayloadRunner(typeof(AddPhaseEnvelopeData))]
	public class AddPhaseEnvelopeDataRunner : UOWPayloadRunner<AddPhaseEnvelopeData>
	{
#pragma warning disable SA1201 // Elements should appear in the correct order
		/// <summary>
		/// Adds the phase envelope.
		/// </summary>
		/// <param name="work">The unit of work.</param>
		/// <param name="sessionId">The <see cref="NextGenServices.Contract.ISimSessionService.SimSessionCallbackChannel"/> identifier.</param>
		/// <param name="simulationManager">The <see cref="ISimulationManager"/>.</param>
		/// <param name="parseData">The <see cref="AddPhaseEnvelopeData"/>.</param>
		/// <param name="canTrackUndoRedo">IGNORED. Here for compatibility with interface.</param>
		/// <returns>The task saving the simulation.</returns>
		protected override Task<Saved> ProcessUnitOfWork(
			UnitOfWorkMsg work,
			int sessionId,
			ISimulationManager simulationManager,
			AddPhaseEnvelopeData parseData,
			bool canTrackUndoRedo = false)
#pragma warning restore SA1201 // Elements should appear in the correct order
		{
			// The simulation is looked up by name with no null check, so an unknown name fails
			// here before any diagram is added.
			var simulation = simulationManager.FindSimulation(parseData.SimulationName);
			// PhaseEnvelopeName is passed as parsed and may be null if the client sent none; what
			// a null name means is up to AddPhaseEnvelope.
			simulation.MainIFlowsheet.AddPhaseEnvelope(parseData.PhaseEnvelopeName, parseData.GraphicalProperties);

			// Save is started before Revision is raised, so the revision counter moves only after
			// the save task has been obtained, and a throwing Save leaves the revision unchanged.
			var saveResultsTask = simulation.Save();

			// The revision is raised without waiting for the save to finish; callers that need the
			// saved state must await the returned task.
			simulation.Revision++;

			return saveResultsTask;
		}
	}
}
