/*
 * Applies a parsed heat curve change to the simulation model. After finding the simulation and the
 * named heat curve on the main flowsheet, it copies each supplied field onto the curve. Integer
 * codes are converted to engine enums by cast and the report option is parsed by name. It then
 * merges a single fluid component value through UpdateFluidComponentValue. Graphical strings are
 * replaced only when they differ, after which a save is started and the revision incremented; a
 * missing heat curve yields null and no change.
 */
namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	using Ixvoto.Utilities.Saving;

	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.ApplicationServices.UoWProcessor;
	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
	using SimCentral.Server.SimulationBuilding.Interfaces;
	using SimCentral.Server.SimulationBuilding.Managers;

	using S = SolutionEngine.SolutionEngine;

	/// <summary>
	/// The <see cref="ChangeHeatCurveDataRunner"/> changes a heat curve.
	/// </summary>
	[ExportUOWPayloadRunner(typeof(ChangeHeatCurveData))]
	public class ChangeHeatCurveDataRunner : UOWPayloadRunner<IChangeHeatCurveData>
	{
#pragma warning disable SA1201 // Elements should appear in the correct order
		/// <summary>
		/// Changes the heat curve.
		/// </summary>
		/// <param name="work">The unit of work.</param>
		/// <param name="sessionId">The <see cref="NextGenServices.Contract.ISimSessionService.SimSessionCallbackChannel"/> identifier.</param>
		/// <param name="simulationManager">The <see cref="ISimulationManager"/>.</param>
		/// <param name="changeHeatCurveData">The <see cref="IChangeHeatCurveData"/>.</param>
		/// <param name="canTrackUndoRedo">IGNORED. Here for compatibility with interface.</param>
		protected override Task<Saved> ProcessUnitOfWork(
			UnitOfWorkMsg work,
			int sessionId,
			ISimulationManager simulationManager,
			IChangeHeatCurveData changeHeatCurveData,
			bool canTrackUndoRedo = false)
#pragma warning restore SA1201 // Elements should appear in the correct order
		{
			var simulation = simulationManager.FindSimulation(changeHeatCurveData.SimulationName);
			var heatCurve = simulation.MainIFlowsheet.GetHeatCurve(changeHeatCurveData.CurveName);

			if (heatCurve != null)
			{
				// Every field follows the same rule: a null string or an int without a value means
				// the message did not set it, so the curve keeps its current setting.
				if (changeHeatCurveData.Title != null)
				{
					heatCurve.Title = changeHeatCurveData.Title;
				}

				if (changeHeatCurveData.Legend != null)
				{
					heatCurve.Legend = changeHeatCurveData.Legend;
				}

				if (changeHeatCurveData.FluidTypeStr != null)
				{
					heatCurve.FluidTypeStr = changeHeatCurveData.FluidTypeStr;
				}

				if (changeHeatCurveData.StartingPressure != null)
				{
					heatCurve.StartingPressure = changeHeatCurveData.StartingPressure;
				}

				if (changeHeatCurveData.StartingTemperature != null)
				{
					heatCurve.StartingTemperature = changeHeatCurveData.StartingTemperature;
				}

				if (changeHeatCurveData.EndingPressure != null)
				{
					heatCurve.EndingPressure = changeHeatCurveData.EndingPressure;
				}

				if (changeHeatCurveData.EndingTemperature != null)
				{
					heatCurve.EndingTemperature = changeHeatCurveData.EndingTemperature;
				}

				if (changeHeatCurveData.NumberOfEvaluationPoints.HasValue)
				{
					heatCurve.NumberOfEvaluationPoints = changeHeatCurveData.NumberOfEvaluationPoints.Value;
				}

				// Integer codes such as this one are cast directly to their enum types with no
				// range check, so an unknown number becomes an undefined enum value.
				if (changeHeatCurveData.Cardinality.HasValue)
				{
					heatCurve.Cardinality = (CurveCardinality)changeHeatCurveData.Cardinality.Value;
				}

				if (changeHeatCurveData.NumberOfIsobaricCurves.HasValue)
				{
					heatCurve.NumberOfIsobaricCurves = changeHeatCurveData.NumberOfIsobaricCurves.Value;
				}

				if (changeHeatCurveData.CompositionBasis.HasValue)
				{
					heatCurve.CompositionBasis = (S.Basis)changeHeatCurveData.CompositionBasis.Value;
				}

				if (changeHeatCurveData.FluidReportType.HasValue)
				{
					heatCurve.FluidReportType = (S.FluidReportType)changeHeatCurveData.FluidReportType.Value;
				}

				if (changeHeatCurveData.IntervalSpacing.HasValue)
				{
					heatCurve.IntervalSpacing = (IntervalSpacingType)changeHeatCurveData.IntervalSpacing.Value;
				}

				// ReportOption arrives as text and is parsed by Enum.Parse, which accepts a member
				// name or a numeric string and throws ArgumentException for anything else, so the
				// save is never started.
				if (changeHeatCurveData.ReportOption != null)
				{
					heatCurve.ReportOption = (S.ReportOptions)Enum.Parse(typeof(S.ReportOptions), changeHeatCurveData.ReportOption);
				}

				if (changeHeatCurveData.ConfigurationBasis.HasValue)
				{
					heatCurve.ConfigurationBasis = (ConfigurationBasis)changeHeatCurveData.ConfigurationBasis.Value;
				}

				// The connection names and the margin are stored as the strings received; no
				// parsing happens here.
				if (changeHeatCurveData.StartingConnectionName != null)
				{
					heatCurve.StartingConnectionName = changeHeatCurveData.StartingConnectionName;
				}

				if (changeHeatCurveData.EndingConnectionName != null)
				{
					heatCurve.EndingConnectionName = changeHeatCurveData.EndingConnectionName;
				}

				if (changeHeatCurveData.MarginPercentage != null)
				{
					heatCurve.MarginPercentage = changeHeatCurveData.MarginPercentage;
				}

				UpdateFluidComponentValue(heatCurve, changeHeatCurveData);

				// Reading the current strings first lets the curve be left untouched when
				// IsChangedStrings finds no difference.
				var dictionary = heatCurve.GetGraphicalStrings();
				if (UpdateUoWProcessor.IsChangedStrings(changeHeatCurveData.GraphicalStringProperties, dictionary))
				{
					heatCurve.SetGraphicalStrings(changeHeatCurveData.GraphicalStringProperties);
				}

				// The save task is taken before Revision++ and returned unawaited; a missing curve
				// skips both and returns null below.
				var saveResultsTask = simulation.Save();

				simulation.Revision++;

				return saveResultsTask;
			}

			return null;
		}

		/// <summary>
		/// Passes at most one component to the heat curve. When the payload yields a name and
		/// value, for example ("C1", 0.25), it is wrapped in a one-entry dictionary {"C1": 0.25}
		/// for UpdateFluidComposition. When it yields no value, the composition is left alone.
		/// </summary>
		private static void UpdateFluidComponentValue(IHeatCurve heatCurve, IChangeHeatCurveData changeHeatCurveData)
		{
			var fluidComponentNameValue = changeHeatCurveData.GetFluidComponentNameAndValue();
			if (fluidComponentNameValue.HasValue)
			{
				var componentValues = new Dictionary<string, double> { { fluidComponentNameValue.Value.Item1, fluidComponentNameValue.Value.Item2 } };
				heatCurve.UpdateFluidComposition(componentValues);
			}
		}
	}
}
