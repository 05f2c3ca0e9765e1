namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;

	/// <summary>
	/// The <see cref="AddPhaseEnvelopeData"/> holds the information used to add a phase envelope.
	/// </summary>
	public class AddPhaseEnvelopeData : AddItemPayload
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddPhaseEnvelopeData"/> class.
		/// </summary>
		/// <param name="simulationName">The simulation name.</param>
		public AddPhaseEnvelopeData(string simulationName)
		{
			// SimulationName is set here rather than by the client payload because it is split off
			// the front of the unit-of-work name key before this object is built.
			this.SimulationName = simulationName;
		}

		/// <summary>
		/// Gets or sets the phase envelope name.
		/// </summary>
		public string PhaseEnvelopeName { get; set; }
	}
}
