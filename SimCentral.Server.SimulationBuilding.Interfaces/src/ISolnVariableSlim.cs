namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>Slim version of SolnVariable that is rich with boxing. </summary>
    public interface ISolnVariableSlim
	{
		/// <summary>
		/// A variable may be specified in one simulation mode and calculated in another.
		/// </summary>
		bool IsSpecifiedInMode(SimulationMode simulationMode);

		/// <summary>
		/// Bounds for Value, held as plain doubles with no boxing.
		/// </summary>
		double MinValue { get; set; }

		double MaxValue { get; set; }

		double Value { get; set; }
	}
}
