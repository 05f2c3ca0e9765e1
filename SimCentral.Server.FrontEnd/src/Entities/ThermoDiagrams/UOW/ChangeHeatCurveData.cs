namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.SimulationBuilding.Interfaces;

	/// <summary>
	/// The <see cref="ChangeHeatCurveData"/> gets the required information used to
	/// change a heat curve.
	/// </summary>
	public class ChangeHeatCurveData : ChangeThermoDiagramDataExtended, IChangeHeatCurveData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeHeatCurveData"/> class.
		/// </summary>
		/// <param name="simName">The simulation name.</param>
		/// <param name="heatCurveName">The heat curve name.</param>
		/// <param name="msg">The <see cref="ItemMsg"/>.</param>
		public ChangeHeatCurveData(string simName, string heatCurveName, ItemMsg msg)
			: base(simName, heatCurveName, msg)
		{
		}

		#region Calculation Data
		/// <inheritdoc cref="IChangeHeatCurveData.StartingTemperature" />
		public string StartingTemperature => this.GetString("StartingTemperature");

		/// <inheritdoc cref="IChangeHeatCurveData.EndingTemperature" />
		public string EndingTemperature => this.GetString("EndingTemperature");

		/// <inheritdoc cref="IChangeHeatCurveData.StartingPressure" />
		public string StartingPressure => this.GetString("StartingPressure");

		/// <inheritdoc cref="IChangeHeatCurveData.EndingPressure" />
		public string EndingPressure => this.GetString("EndingPressure");

		/// <inheritdoc cref="IChangeHeatCurveData.NumberOfEvaluationPoints" />
		public int? NumberOfEvaluationPoints => this.GetInt("NumberOfEvaluationPoints");

		/// <inheritdoc cref="IChangeHeatCurveData.NumberOfIsobaricCurves" />
		public int? NumberOfIsobaricCurves => this.GetInt("NumberOfIsobaricCurves");

		/// <inheritdoc cref="IChangeHeatCurveData.Cardinality" />
		public int? Cardinality => this.GetInt("Cardinality");

		/// <summary>
		/// Gets StartingConnectionName.
		/// </summary>
		public string StartingConnectionName => this.GetString("StartingConnectionName");

		/// <summary>
		/// Gets EndingConnectionName.
		/// </summary>
		public string EndingConnectionName => this.GetString("EndingConnectionName");

		/// <summary>
		/// Gets MarginPercentage.
		/// </summary>
		public string MarginPercentage => this.GetString("MarginPercentage");
		#endregion
	}
}
