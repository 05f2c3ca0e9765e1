/*
 * Applies a parsed BVLE diagram change to the simulation model. The runner finds the simulation by
 * name and looks up the diagram by CurveName on the main flowsheet. It copies every field the
 * payload supplies and replaces the graphical strings only when they differ. It then starts a save
 * and increments the simulation revision. When no diagram matches, nothing is changed or saved,
 * and null is returned in place of a save task.
 */
namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using System.Threading.Tasks;

	using Ixvoto.Utilities.Saving;

	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.ApplicationServices.UoWProcessor;
	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
	using SimCentral.Server.SimulationBuilding.Interfaces;
	using SimCentral.Server.SimulationBuilding.Managers;

	using S = SolutionEngine.SolutionEngine;

	/// <summary>
	/// The <see cref="ChangeBVLEDiagramDataRunner"/> changes a BVLE diagram.
	/// </summary>
	[ExportUOWPayloadRunner(typeof(ChangeBVLEDiagramData))]
	public class ChangeBVLEDiagramDataRunner : UOWPayloadRunner<IChangeBVLEDiagramData>
	{
#pragma warning disable SA1201 // Elements should appear in the correct order
		/// <summary>
		/// Changes the BVLE diagram.
		/// </summary>
		/// <param name="work">The unit of work.</param>
		/// <param name="sessionId">The <see cref="NextGenServices.Contract.ISimSessionService.SimSessionCallbackChannel"/> identifier.</param>
		/// <param name="simulationManager">The <see cref="ISimulationManager"/>.</param>
		/// <param name="changeBVLEDiagramData">The <see cref="ChangeBVLEDiagramData"/>.</param>
		/// <param name="canTrackUndoRedo">IGNORED. Here for compatibility with interface.</param>
		protected override Task<Saved> ProcessUnitOfWork(
			UnitOfWorkMsg work,
			int sessionId,
			ISimulationManager simulationManager,
			IChangeBVLEDiagramData changeBVLEDiagramData,
			bool canTrackUndoRedo = false)
#pragma warning restore SA1201 // Elements should appear in the correct order
		{
			var simulation = simulationManager.FindSimulation(changeBVLEDiagramData.SimulationName);
			var bVLEDiagram = simulation.MainIFlowsheet.GetBVLEDiagram(changeBVLEDiagramData.CurveName);

			if (bVLEDiagram != null)
			{
				// Each field is copied only when the payload carries it, meaning a non-null string
				// or an int with a value, so fields absent from the message keep their current
				// values on the diagram.
				if (changeBVLEDiagramData.Title != null)
				{
					bVLEDiagram.Title = changeBVLEDiagramData.Title;
				}

				if (changeBVLEDiagramData.Legend != null)
				{
					bVLEDiagram.Legend = changeBVLEDiagramData.Legend;
				}

				if (changeBVLEDiagramData.FluidTypeStr != null)
				{
					bVLEDiagram.FluidTypeStr = changeBVLEDiagramData.FluidTypeStr;
				}

				if (changeBVLEDiagramData.ConstantPressure != null)
				{
					bVLEDiagram.ConstantPressure = changeBVLEDiagramData.ConstantPressure;
				}

				if (changeBVLEDiagramData.ConstantTemperature != null)
				{
					bVLEDiagram.ConstantTemperature = changeBVLEDiagramData.ConstantTemperature;
				}

				if (changeBVLEDiagramData.FirstComponentStr != null)
				{
					bVLEDiagram.FirstComponentStr = changeBVLEDiagramData.FirstComponentStr;
				}

				if (changeBVLEDiagramData.SecondComponentStr != null)
				{
					bVLEDiagram.SecondComponentStr = changeBVLEDiagramData.SecondComponentStr;
				}

				if (changeBVLEDiagramData.NumberOfCompositionIntervals.HasValue)
				{
					bVLEDiagram.NumberOfCompositionIntervals = changeBVLEDiagramData.NumberOfCompositionIntervals.Value;
				}

				// The integer is cast straight to the enum and C# does not check it, so an
				// out-of-range number is stored as an undefined enum value rather than rejected.
				if (changeBVLEDiagramData.CalculateAt.HasValue)
				{
					bVLEDiagram.CalculateAt = (S.CalculateAtConstant)changeBVLEDiagramData.CalculateAt.Value;
				}

				if (changeBVLEDiagramData.CompositionBasis.HasValue)
				{
					bVLEDiagram.CompositionBasis = (S.Basis)changeBVLEDiagramData.CompositionBasis.Value;
				}

				// The current graphical strings are read first, so SetGraphicalStrings runs only
				// when IsChangedStrings reports a difference from the incoming set.
				var dictionary = bVLEDiagram.GetGraphicalStrings();
				if (UpdateUoWProcessor.IsChangedStrings(changeBVLEDiagramData.GraphicalStringProperties, dictionary))
				{
					bVLEDiagram.SetGraphicalStrings(changeBVLEDiagramData.GraphicalStringProperties);
				}

				// The save task is created before Revision is incremented and is returned without
				// being awaited, leaving the caller to await it.
				var saveResultsTask = simulation.Save();

				simulation.Revision++;

				return saveResultsTask;
			}

			// Reached when GetBVLEDiagram finds no diagram with this name; the caller receives
			// null rather than a task.
			return null;
		}
	}
}
