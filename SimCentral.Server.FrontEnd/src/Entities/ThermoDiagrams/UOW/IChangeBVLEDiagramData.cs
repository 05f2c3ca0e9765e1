using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    /// <summary>
    /// IChangeBVLEDiagram UOW Data Interface
    /// </summary>
    public interface IChangeBVLEDiagramData : IChangeThermoDiagramData
    {
        /// <summary>
        /// Getter for ConstantTemperature
        /// </summary>
        string ConstantTemperature { get; }
        /// <summary>
        /// Getter for ConstantPressure
        /// </summary>
        string ConstantPressure { get; }
        /// <summary>
        /// Getter for FirstComponentStr
        /// </summary>
        string FirstComponentStr { get; }
        /// <summary>
        /// Getter for SecondComponentStr
        /// </summary>
        string SecondComponentStr { get; }
        /// <summary>
        /// Getter for NumberOfCompositionIntervals
        /// </summary>
        int? NumberOfCompositionIntervals { get; }
        /// <summary>
        /// Getter for CalculateAt
        /// </summary>
        int? CalculateAt { get; }

        /// <summary>
        /// Getter for CompositionBasis
        /// </summary>
        int? CompositionBasis { get; }
    }
}
