using System;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// The basis of a thermo diagram's compositions and flows. Mass comes first: the heat curve keeps
    /// its flows with the composition basis's at index 0 (HeatCurves.ReportProperties).
    /// </summary>
    public enum Basis
    {
        NotSet = -1,
        Mass,
        Mole,
        Molar = Mole,
        Moles = Mole,
    }

    /// <summary>What a BVLE diagram holds constant.</summary>
    public enum CalculateAtConstant
    {
        Pressure,
        Temperature,
    }

    /// <summary>What a heat curve reports beside its curve (phase and transport properties).</summary>
    [Flags]
    public enum ReportOptions
    {
        None = 0,
        Phase = 1,
        DisplayPhase = Phase,
        Transport = 2,
        DisplayTransport = Transport,
        Complete = Phase | Transport,
        Specifications = 4,
        SimpleReport = 8,
    }

    /// <summary>Which side of a heat exchanger a heat curve reports.</summary>
    public enum FluidReportType
    {
        NotSet,
        Hot,
        Cold,
    }

    /// <summary>
    /// How a ternary diagram is calculated: at a given temperature (and pressure), or at bubble point for a given
    /// pressure. Pressure is the import/export's name of the default, ConstantT (it saves a temperature only then).
    /// </summary>
    public enum TernaryCalculateAt
    {
        Temperature,
        ConstantT = Temperature,
        BubblePointT,
        Pressure = Temperature,
    }

    /// <summary>What a ternary diagram draws.</summary>
    [Flags]
    public enum TernaryDiagramCalculationOptions
    {
        None = 0,
        Azeotropes = 1,
        LLETielines = 2,
        LLETieline = LLETielines,
        Both = Azeotropes | LLETielines,
        ResidualCurves = 4,
    }

    /// <summary>How many heat curves are drawn: one from the start to the end pressure, or several isobaric ones.</summary>
    public enum CardinalityType
    {
        Single,
        MultipleIsobaric,
        Isobaric = MultipleIsobaric,
    }

    /// <summary>
    /// How a heat curve's points are spaced: at equal temperature steps, or at equal enthalpy steps
    /// between the enthalpies of the start and end temperature and pressure.
    /// </summary>
    public enum IntervalSpecificationType
    {
        EqualTemperature,
        EqualEnthalpy,
        ByTemperatureAndPressure = EqualEnthalpy,
    }
}
