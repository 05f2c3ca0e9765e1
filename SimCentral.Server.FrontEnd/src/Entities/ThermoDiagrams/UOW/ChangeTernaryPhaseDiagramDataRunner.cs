/*
 * Applies a parsed ternary phase diagram change to the simulation model. It finds the simulation
 * and the named diagram on the main flowsheet and copies each supplied field, including the three
 * component names. The CalculateAt and composition basis codes are cast to engine enums, and
 * CalculationOptions is parsed by name. Graphical strings are replaced only when they differ, then
 * a save is started and the revision incremented; an unknown diagram name returns null with no
 * change.
 */
namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using System;
	using System.Threading.Tasks;

	using Ixvoto.Utilities.Saving;

	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
	using SimCentral.Server.SimulationBuilding.Interfaces;
	using SimCentral.Server.SimulationBuilding.Managers;

	using S = SolutionEngine.SolutionEngine;

	/// <summary>
	/// The <see cref="ChangeTernaryPhaseDiagramDataRunner"/> changes a ternary diagram.
	/// </summary>
	[ExportUOWPayloadRunner(typeof(ChangeTernaryPhaseDiagramData))]
	public class ChangeTernaryPhaseDiagramDataRunner : UOWPayloadRunner<IChangeTernaryPhaseDiagramData>
	{
#pragma warning disable SA1201 // Elements should appear in the correct order
		/// <summary>
		/// Changes the ternary phase diagram.
		/// </summary>
		/// <param name="work">The unit of work.</param>
		/// <param name="sessionId">The <see cref="NextGenServices.Contract.ISimSessionService.SimSessionCallbackChannel"/> identifier.</param>
		/// <param name="simulationManager">The <see cref="ISimulationManager"/>.</param>
		/// <param name="changeTernaryPhaseDiagramData">The <see cref="ChangeTernaryPhaseDiagramData"/>.</param>
		/// <param name="canTrackUndoRedo">IGNORED. Here for compatibility with interface.</param>
		protected override Task<Saved> ProcessUnitOfWork(
			UnitOfWorkMsg work,
			int sessionId,
			ISimulationManager simulationManager,
			IChangeTernaryPhaseDiagramData changeTernaryPhaseDiagramData,
			bool canTrackUndoRedo = false)
#pragma warning restore SA1201 // Elements should appear in the correct order
		{
			var simulation = simulationManager.FindSimulation(changeTernaryPhaseDiagramData.SimulationName);
			var ternaryPhaseDiagram = simulation.MainIFlowsheet.GetTernaryPhaseDiagram(changeTernaryPhaseDiagramData.CurveName);

			if (ternaryPhaseDiagram != null)
			{
				// Fields follow the present-only rule: a null string or an int without a value
				// counts as not sent and leaves the diagram unchanged.
				if (changeTernaryPhaseDiagramData.Title != null)
				{
					ternaryPhaseDiagram.Title = changeTernaryPhaseDiagramData.Title;
				}

				if (changeTernaryPhaseDiagramData.FluidTypeStr != null)
				{
					ternaryPhaseDiagram.FluidTypeStr = changeTernaryPhaseDiagramData.FluidTypeStr;
				}

				if (changeTernaryPhaseDiagramData.ConstantPressure != null)
				{
					ternaryPhaseDiagram.ConstantPressure = changeTernaryPhaseDiagramData.ConstantPressure;
				}

				if (changeTernaryPhaseDiagramData.ConstantTemperature != null)
				{
					ternaryPhaseDiagram.ConstantTemperature = changeTernaryPhaseDiagramData.ConstantTemperature;
				}

				if (changeTernaryPhaseDiagramData.FirstComponentStr != null)
				{
					ternaryPhaseDiagram.FirstComponentStr = changeTernaryPhaseDiagramData.FirstComponentStr;
				}

				if (changeTernaryPhaseDiagramData.SecondComponentStr != null)
				{
					ternaryPhaseDiagram.SecondComponentStr = changeTernaryPhaseDiagramData.SecondComponentStr;
				}

				if (changeTernaryPhaseDiagramData.ThirdComponentStr != null)
				{
					ternaryPhaseDiagram.ThirdComponentStr = changeTernaryPhaseDiagramData.ThirdComponentStr;
				}

				// The integer is cast to TernaryCalculateAt without a range check, so an unknown
				// code is kept as an undefined enum value.
				if (changeTernaryPhaseDiagramData.CalculateAt.HasValue)
				{
					ternaryPhaseDiagram.CalculateAt = (S.TernaryCalculateAt)changeTernaryPhaseDiagramData.CalculateAt.Value;
				}

				// CalculationOptions arrives as text. Enum.Parse accepts a member name or a
				// numeric string and throws ArgumentException otherwise, in which case the save is
				// never started.
				if (changeTernaryPhaseDiagramData.CalculationOptions != null)
				{
					ternaryPhaseDiagram.CalculationOptions =
						(S.TernaryDiagramCalculationOptions)Enum.Parse(
							typeof(S.TernaryDiagramCalculationOptions),
							changeTernaryPhaseDiagramData.CalculationOptions);
				}

				if (changeTernaryPhaseDiagramData.CompositionBasis.HasValue)
				{
					ternaryPhaseDiagram.CompositionBasis =
						(S.Basis)changeTernaryPhaseDiagramData.CompositionBasis.Value;
				}

				var dictionary = ternaryPhaseDiagram.GetGraphicalStrings();
				// The type name is fully qualified because this file imports only the
				// Extensibility namespace. The strings are replaced only when IsChangedStrings
				// reports a difference.
				if (SimCentral.Server.ApplicationServices.UoWProcessor.UpdateUoWProcessor.IsChangedStrings(changeTernaryPhaseDiagramData.GraphicalStringProperties, dictionary))
				{
					ternaryPhaseDiagram.SetGraphicalStrings(changeTernaryPhaseDiagramData.GraphicalStringProperties);
				}

				// The save task is obtained before Revision is incremented and is returned without
				// being awaited.
				var saveResultsTask = simulation.Save();

				simulation.Revision++;

				return saveResultsTask;
			}

			// No diagram matched CurveName, so no field was touched and no save was started.
			return null;
		}
	}
}
