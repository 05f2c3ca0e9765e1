namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.SimulationBuilding.Interfaces;

	/// <summary>
	/// The <see cref="ChangeBVLEDiagramData"/> gets the required information used to
	/// change a BVLE diagram.
	/// </summary>
	public class ChangeBVLEDiagramData : ChangeThermoDiagramData, IChangeBVLEDiagramData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeBVLEDiagramData"/> class.
		/// </summary>
		/// <param name="simName">The simulation name.</param>
		/// <param name="curveName">The stream property curve name.</param>
		/// <param name="msg">The <see cref="ItemMsg"/>.</param>
		public ChangeBVLEDiagramData(string simName, string curveName, ItemMsg msg)
			: base(simName, curveName, msg)
		{
		}

		#region CalculationData

		/// <inheritdoc cref="IChangeBVLEDiagramData.ConstantTemperature" />
		public string ConstantTemperature => this.GetString("ConstantTemperature");

		/// <inheritdoc cref="IChangeBVLEDiagramData.ConstantPressure" />
		public string ConstantPressure => this.GetString("ConstantPressure");

		/// <inheritdoc cref="IChangeBVLEDiagramData.FirstComponentStr" />
		public string FirstComponentStr => this.GetString("FirstComponentStr");

		/// <inheritdoc cref="IChangeBVLEDiagramData.SecondComponentStr" />
		public string SecondComponentStr => this.GetString("SecondComponentStr");

		/// <inheritdoc cref="IChangeBVLEDiagramData.NumberOfCompositionIntervals" />
		public int? NumberOfCompositionIntervals => this.GetInt("NumberOfCompositionIntervals");

		/// <inheritdoc cref="IChangeBVLEDiagramData.CalculateAt" />
		public int? CalculateAt => this.GetInt("CalculateAt");

		/// <inheritdoc cref="IChangeBVLEDiagramData.CompositionBasis" />
		public int? CompositionBasis => this.GetInt("CompositionBasis");
		#endregion
	}
}
