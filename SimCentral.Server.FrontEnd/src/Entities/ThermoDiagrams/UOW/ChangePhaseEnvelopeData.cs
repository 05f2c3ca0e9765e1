namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.SimulationBuilding.Interfaces;

	/// <summary>
	/// The <see cref="ChangePhaseEnvelopeData"/> gets the required information used to
	/// change a phase envelope.
	/// </summary>
	public class ChangePhaseEnvelopeData : ChangeThermoDiagramDataExtended, IChangePhaseEnvelopeData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChangePhaseEnvelopeData"/> class.
		/// </summary>
		/// <param name="simName">The simulation name.</param>
		/// <param name="phaseEnvelopeName">The phase envelope name.</param>
		/// <param name="msg">The <see cref="ItemMsg"/>.</param>
		public ChangePhaseEnvelopeData(string simName, string phaseEnvelopeName, ItemMsg msg)
			: base(simName, phaseEnvelopeName, msg)
		{
		}

		/// <inheritdoc cref="IChangePhaseEnvelopeData.StreamConnectionName" />
		public string StreamConnectionName => this.GetString("StreamConnectionName");
	}
}
