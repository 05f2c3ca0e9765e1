namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;

	/// <summary>
	/// The <see cref="AddTernaryPhaseDiagramData"/> holds the information used to add a ternary phase diagram.
	/// </summary>
	public class AddTernaryPhaseDiagramData : AddItemPayload
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddTernaryPhaseDiagramData"/> class.
		/// </summary>
		/// <param name="simulationName">The simulation name.</param>
		public AddTernaryPhaseDiagramData(string simulationName)
		{
			// The simulation name is the only state this payload adds; the graphical properties
			// come from the AddItemPayload base.
			this.SimulationName = simulationName;
		}
	}
}
