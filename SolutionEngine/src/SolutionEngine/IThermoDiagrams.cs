/*
 * Declares the contracts of the thermo diagram calculations: heat curves, phase envelopes, binary
 * VLE diagrams and ternary phase diagrams. Each diagram exposes its composition basis and
 * molecular weights, and its calculation methods write curves into ICurveResult lists.
 */
using System.Collections.Generic;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>Heat curves of a stream, with the specification the simulation builder reads and adjusts.</summary>
    public interface IHeatCurves
    {
        CardinalityType Cardinality { get; }

        IntervalSpecificationType IntervalSpec { get; }

        int NumberOfIsobaricCurves { get; }

        /// <summary>
        /// Only the start and end bounds are settable, so a caller can adjust the range before
        /// calculating, while the other specification values are read-only.
        /// </summary>
        double StartTemperature { get; set; }

        double EndTemperature { get; set; }

        double StartPressure { get; set; }

        double EndPressure { get; set; }

        double StartEnthalpy { get; set; }

        double EndEnthalpy { get; set; }

        double MarginPercentage { get; }

        Basis CompositionBasis { get; }

        IReadOnlyList<double> Composition { get; }

        IReadOnlyList<double> Mw { get; }

        /// <summary>
        /// Reports success through its return value and hands its curves back through an out list.
        /// CalculateBubbleDewPoints instead adds to a list the caller already holds.
        /// </summary>
        bool CalculateHeatCurve(string name, SolnSimulation solnSimulation, double startPressure, Dictionary<string, int> variableMap,
                                out List<ICurveResult> curveResult, out bool foundBubbleDew);

        void CalculateBubbleDewPoints(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResult, Dictionary<string, int> variableMap);
    }

    /// <summary>The phase envelope (dew and bubble point curves) of a fluid.</summary>
    public interface IPhaseEnvelopes
    {
        Basis CompositionBasis { get; }

        IReadOnlyList<double> Composition { get; }

        IReadOnlyList<double> Mw { get; }

        /// <summary>
        /// Takes only the list of results. Unlike the other calculations, it receives no
        /// simulation, name or variable map.
        /// </summary>
        bool CalculatePhaseEnvelope(List<ICurveResult> curveResults);
    }

    /// <summary>A binary VLE or VLLE diagram of a stream.</summary>
    public interface IBVLEThermoDiagram
    {
        string FirstComponentStr { get; }

        string SecondComponentStr { get; }

        Basis CompositionBasis { get; }

        IReadOnlyList<double> Mw { get; }

        string ErrorMessage { get; }
    }

    /// <summary>What the binary azeotrope search (<see cref="BVLECalcEngine"/>) needs from its diagram.</summary>
    public interface IBVLECalcContext
    {
        string FirstComponentStr { get; }

        string SecondComponentStr { get; }

        /// <summary>
        /// Receives an IAnalyzable rather than a SolnSimulation, along with the list of results and
        /// a type string.
        /// </summary>
        void ReportProperties(string name, IAnalyzable analyzable, List<ICurveResult> curveResults, string type);
    }

    /// <summary>A ternary phase diagram of a stream: azeotropes and liquid-liquid tie lines.</summary>
    public interface ITernaryPhaseThermoDiagram
    {
        TernaryCalculateAt CalculateAt { get; }

        TernaryDiagramCalculationOptions CalculationOptions { get; }

        double ConstantPressure { get; }

        Basis CompositionBasis { get; }

        IReadOnlyList<double> Mw { get; }

        /// <summary>
        /// All three ternary calculations share one parameter shape: a name, the simulation, the
        /// list of results and the variable map.
        /// </summary>
        void CalculateTernaryPhaseDiagramAzeotropes(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResults, Dictionary<string, int> variableMap);

        void CalculateLLETielinesBubblePoint(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResult, Dictionary<string, int> variableMap);

        void CalculateLLETieLinesFromTP(string name, SolnSimulation solnSimulation, List<ICurveResult> curveResult, Dictionary<string, int> variableMap);
    }
}
