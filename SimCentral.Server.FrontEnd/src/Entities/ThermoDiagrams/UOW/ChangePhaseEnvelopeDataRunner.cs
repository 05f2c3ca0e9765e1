/*
 * Applies a parsed phase envelope change to the simulation model. It finds the simulation and the
 * named envelope on the main flowsheet and copies each supplied field. Integer codes are cast to
 * the configuration and composition basis enums, and the stream connection name is set. It then
 * merges one fluid component value through UpdateFluidComponentValue. Graphical strings are
 * replaced only when they differ, then a save is started and the revision incremented; when the
 * envelope is not found, null is returned and nothing changes.
 */
namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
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
	/// The <see cref="ChangePhaseEnvelopeDataRunner"/> changes a phase envelope.
	/// </summary>
	[ExportUOWPayloadRunner(typeof(ChangePhaseEnvelopeData))]
	public class ChangePhaseEnvelopeDataRunner : UOWPayloadRunner<IChangePhaseEnvelopeData>
	{
#pragma warning disable SA1201 // Elements should appear in the correct order
		/// <summary>
		/// Changes the phase envelope.
		/// </summary>
		/// <param name="work">The unit of work.</param>
		/// <param name="sessionId">The <see cref="NextGenServices.Contract.ISimSessionService.SimSessionCallbackChannel"/> identifier.</param>
		/// <param name="simulationManager">The <see cref="ISimulationManager"/>.</param>
		/// <param name="changePhaseEnvelopeData">The <see cref="IChangePhaseEnvelopeData"/>.</param>
		/// <param name="canTrackUndoRedo">IGNORED. Here for compatibility with interface.</param>
		protected override Task<Saved> ProcessUnitOfWork(
			UnitOfWorkMsg work,
			int sessionId,
			ISimulationManager simulationManager,
			IChangePhaseEnvelopeData changePhaseEnvelopeData,
			bool canTrackUndoRedo = false)
#pragma warning restore SA1201 // Elements should appear in the correct order
		{
			var simulation = simulationManager.FindSimulation(changePhaseEnvelopeData.SimulationName);
			var phaseEnvelope = simulation.MainIFlowsheet.GetPhaseEnvelope(changePhaseEnvelopeData.CurveName);

			if (phaseEnvelope != null)
			{
				// A field is applied only if the message carried it; null strings and ints without
				// a value leave the envelope's current setting in place.
				if (changePhaseEnvelopeData.Title != null)
				{
					phaseEnvelope.Title = changePhaseEnvelopeData.Title;
				}

				if (changePhaseEnvelopeData.Legend != null)
				{
					phaseEnvelope.Legend = changePhaseEnvelopeData.Legend;
				}

				if (changePhaseEnvelopeData.FluidTypeStr != null)
				{
					phaseEnvelope.FluidTypeStr = changePhaseEnvelopeData.FluidTypeStr;
				}

				// The cast does not validate the number, so a code outside the enum is stored as
				// an undefined ConfigurationBasis value.
				if (changePhaseEnvelopeData.ConfigurationBasis.HasValue)
				{
					phaseEnvelope.ConfigurationBasis =
						(ConfigurationBasis)changePhaseEnvelopeData.ConfigurationBasis.Value;
				}

				if (changePhaseEnvelopeData.CompositionBasis.HasValue)
				{
					phaseEnvelope.CompositionBasis = (S.Basis)changePhaseEnvelopeData.CompositionBasis.Value;
				}

				if (changePhaseEnvelopeData.StreamConnectionName != null)
				{
					phaseEnvelope.StreamConnectionName = changePhaseEnvelopeData.StreamConnectionName;
				}

				UpdateFluidComponentValue(phaseEnvelope, changePhaseEnvelopeData);

				// SetGraphicalStrings is called only when IsChangedStrings finds that the incoming
				// strings differ from the envelope's current ones.
				var dictionary = phaseEnvelope.GetGraphicalStrings();
				if (UpdateUoWProcessor.IsChangedStrings(changePhaseEnvelopeData.GraphicalStringProperties, dictionary))
				{
					phaseEnvelope.SetGraphicalStrings(changePhaseEnvelopeData.GraphicalStringProperties);
				}

				// The save task is created before the revision increment and handed back
				// unawaited.
				var saveResultsTask = simulation.Save();

				simulation.Revision++;

				return saveResultsTask;
			}

			return null;
		}

		/// <summary>
		/// Wraps the single name and value from the payload, such as ("C1", 0.25), in a one-entry
		/// dictionary for UpdateFluidComposition; when there is no value, the composition is not
		/// changed.
		/// </summary>
		private static void UpdateFluidComponentValue(
			IPhaseEnvelope phaseEnvelope,
			IChangePhaseEnvelopeData changePhaseEnvelopeData)
		{
			var fluidComponentNameValue = changePhaseEnvelopeData.GetFluidComponentNameAndValue();
			if (fluidComponentNameValue.HasValue)
			{
				var componentValues = new Dictionary<string, double> { { fluidComponentNameValue.Value.Item1, fluidComponentNameValue.Value.Item2 } };
				phaseEnvelope.UpdateFluidComposition(componentValues);
			}
		}
	}
}
