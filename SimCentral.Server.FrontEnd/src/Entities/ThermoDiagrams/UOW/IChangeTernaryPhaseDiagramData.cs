using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    /// <summary>
    /// IChangeTernaryPhase UOW Data Interface
    /// </summary>
    public interface IChangeTernaryPhaseDiagramData : IChangeThermoDiagramData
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
        /// Getter for ThirdComponentStr
        /// </summary>
        string ThirdComponentStr { get; }
        /// <summary>
        /// Getter for CalculateAt
        /// </summary>
        int? CalculateAt { get; }
        /// <summary>
        /// Getter for CalculationOptions
        /// </summary>
        string CalculationOptions { get; }

        /// <summary>
        /// Getter for CompositionBasis
        /// </summary>
        int? CompositionBasis { get; }
    }
}
