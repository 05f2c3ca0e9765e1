/*
 * Adds a heat curve as one unit of work: finds the payload's simulation, adds the curve to its
 * main flowsheet at the payload's graphical properties, then starts a save and raises the
 * simulation's revision.
 */
namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using System.Threading.Tasks;

	using Ixvoto.Utilities.Saving;

	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
	using SimCentral.Server.SimulationBuilding.Interfaces;
	using SimCentral.Server.SimulationBuilding.Managers;

	/// <summary>
	/// The <see cref="AddHeatCurveDataRunner"/> adds a heat curve to the main flowsheet under a name the flowsheet makes.
	/// </summary>
	[ExportUOWPayloadRunner(typeof(AddHeatCurveData))]
	public class AddHeatCurveDataRunner : UOWPayloadRunner<AddHeatCurveData>
	{
		protected override Task<Saved> ProcessUnitOfWork(
			UnitOfWorkMsg work,
			int sessionId,
			ISimulationManager simulationManager,
			AddHeatCurveData parseData,
			bool canTrackUndoRedo = false)
		{
			var simulation = simulationManager.FindSimulation(parseData.SimulationName);
			simulation.MainIFlowsheet.AddHeatCurve(null, parseData.GraphicalProperties);

			var saveResultsTask = simulation.Save();
			// The revision goes up by one for each added heat curve, and only after the save has
			// been started.
			simulation.Revision++;

			// The caller gets the save's own task, so it can await the save.
			return saveResultsTask;
		}
	}
}
