namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;

	/// <summary>
	/// The <see cref="AddBVLEDiagramData"/> holds the information used to add a BVLE diagram: its simulation and position.
	/// </summary>
	public class AddBVLEDiagramData : AddItemPayload
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddBVLEDiagramData"/> class.
		/// </summary>
		/// <param name="simulationName">The simulation name.</param>
		public AddBVLEDiagramData(string simulationName)
		{
			this.SimulationName = simulationName;
		}
	}
}
