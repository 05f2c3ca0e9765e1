namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;

	/// <summary>
	/// The <see cref="AddHeatCurveData"/> holds the information used to add a heat curve: its simulation and position.
	/// </summary>
	public class AddHeatCurveData : AddItemPayload
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddHeatCurveData"/> class.
		/// </summary>
		/// <param name="simulationName">The simulation name.</param>
		public AddHeatCurveData(string simulationName)
		{
			this.SimulationName = simulationName;
		}
	}
}
