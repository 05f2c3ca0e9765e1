using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    /// <summary>
    /// IChangeHeatCurve UOW Data Interface
    /// </summary>
    public interface IChangeHeatCurveData : IChangeThermoDiagramDataExtended
    {
        /// <summary>
        /// Getter for StartingTemperature
        /// </summary>
        string StartingTemperature { get; }
        /// <summary>
        /// Getter for EndingTemperature
        /// </summary>
        string EndingTemperature { get; }
        /// <summary>
        /// Getter for StartingPressure
        /// </summary>
        string StartingPressure { get; }
        /// <summary>
        /// Getter for EndingPressure
        /// </summary>
        string EndingPressure { get; }
        /// <summary>
        /// Getter for NumberOfEvaluationPoints
        /// </summary>
        int? NumberOfEvaluationPoints { get; }
        /// <summary>
        /// Getter for Cardinality
        /// </summary>
        int? Cardinality { get; }
        /// <summary>
        /// Getter for NumberOfIsobaricCurves
        /// </summary>
        int? NumberOfIsobaricCurves { get; }

        /// <summary>
        /// Getter for StartingConnectionName
        /// </summary>
        string StartingConnectionName { get; }
        /// <summary>
        /// Getter for EndingConnectionName 
        /// </summary>
        string EndingConnectionName { get; }
        /// <summary>
        /// Getter for MarginPercentage
        /// </summary>
		string MarginPercentage { get; }
        
    }
}
