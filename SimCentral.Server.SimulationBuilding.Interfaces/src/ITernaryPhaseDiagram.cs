/*
 * Ternary phase diagram contract: a canvas and sim object that names a fluid type and three of its
 * components, a calculation point and options, and constant temperature and pressure held as
 * strings with their units. Most settings carry Newtonsoft JsonProperty attributes.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SolutionEngine.SolutionEngine;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces;

public interface ITernaryPhaseDiagram : ICanvasGraphicalObject, ISimObject, IInternalThermoDiagrams
{
    IFluidTypeProvider FluidTypeProvider { get; set; }

    [Newtonsoft.Json.JsonProperty]
    string FluidTypeStr { get; set; }

    /// <summary>
    /// Only FluidTypeStr can be set; FluidType itself has no setter.
    /// </summary>
    IFluidType FluidType { get; }

    [Newtonsoft.Json.JsonProperty]
    string FirstComponentStr { get; set; }

    [Newtonsoft.Json.JsonProperty]
    string SecondComponentStr { get; set; }

    [Newtonsoft.Json.JsonProperty]
    string ThirdComponentStr { get; set; }

    /// <summary>
    /// A read-only list, whereas the three chosen components are set separately as strings.
    /// </summary>
    [Newtonsoft.Json.JsonProperty]
    IReadOnlyList<string> FluidComponents { get; }

    [Newtonsoft.Json.JsonProperty]
    TernaryCalculateAt CalculateAt { get; set; }

    [Newtonsoft.Json.JsonProperty]
    TernaryDiagramCalculationOptions CalculationOptions { get; set; }

    [Newtonsoft.Json.JsonProperty]
    string ConstantTemperature { get; set; }

    [Newtonsoft.Json.JsonProperty]
    string ConstantPressure { get; set; }

    /// <summary>
    /// Read-only flags paired with the settable ConstantTemperature and ConstantPressure strings.
    /// </summary>
    bool TemperatureIsSetByUser { get; }

    bool PressureIsSetByUser { get; }

    [Newtonsoft.Json.JsonProperty]
    string TemperatureUom { get; }

    [Newtonsoft.Json.JsonProperty]
    string PressureUom { get; }

    string ErrorMessage { get; }

    Basis CompositionBasis { get; set; } // used this way because JsonPropery is too cumbersome
}
