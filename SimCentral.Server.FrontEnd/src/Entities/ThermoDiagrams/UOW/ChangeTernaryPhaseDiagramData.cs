namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.SimulationBuilding.Interfaces;

	/// <summary>
	/// The <see cref="ChangeTernaryPhaseDiagramData"/> gets the required information used to
	/// change a ternary phase diagram.
	/// </summary>
	public class ChangeTernaryPhaseDiagramData : ChangeThermoDiagramData, IChangeTernaryPhaseDiagramData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeTernaryPhaseDiagramData"/> class.
		/// </summary>
		/// <param name="simName">The simulation name.</param>
		/// <param name="curveName">The stream property curve name.</param>
		/// <param name="msg">The <see cref="ItemMsg"/>.</param>
		public ChangeTernaryPhaseDiagramData(string simName, string curveName, ItemMsg msg)
			: base(simName, curveName, msg)
		{
		}

		#region CalculationData

		/// <inheritdoc cref="IChangeTernaryPhaseDiagramData.ConstantTemperature" />
		public string ConstantTemperature => this.GetString("ConstantTemperature");

		/// <inheritdoc cref="IChangeTernaryPhaseDiagramData.ConstantPressure" />
		public string ConstantPressure => this.GetString("ConstantPressure");

		/// <inheritdoc cref="IChangeTernaryPhaseDiagramData.FirstComponentStr" />
		public string FirstComponentStr => this.GetString("FirstComponentStr");

		/// <inheritdoc cref="IChangeTernaryPhaseDiagramData.SecondComponentStr" />
		public string SecondComponentStr => this.GetString("SecondComponentStr");

		/// <inheritdoc cref="IChangeTernaryPhaseDiagramData.ThirdComponentStr" />
		public string ThirdComponentStr => this.GetString("ThirdComponentStr");

		/// <inheritdoc cref="IChangeTernaryPhaseDiagramData.CalculationOptions" />
		public string CalculationOptions => this.GetString("CalculationOptions");

		/// <inheritdoc cref="IChangeTernaryPhaseDiagramData.CalculateAt" />
		public int? CalculateAt => this.GetInt("CalculateAt");

		/// <inheritdoc cref="IChangeTernaryPhaseDiagramData.CompositionBasis" />
		public int? CompositionBasis => this.GetInt("CompositionBasis");
		#endregion
	}
}
