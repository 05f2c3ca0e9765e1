/*
 * Describes a BVLE diagram: a canvas object that is also a sim object and a thermo diagram. It is
 * set up by a fluid type, two component names, a constant to calculate at, a number of composition
 * intervals, and constant temperature and pressure held as strings with their units. Most settings
 * are marked JsonProperty for Newtonsoft.Json; FluidType, the user-set flags and ErrorMessage
 * carry no such mark.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

using SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface IBVLEDiagram : ICanvasGraphicalObject, ISimObject, IInternalThermoDiagrams
    {
        IFluidTypeProvider FluidTypeProvider { get; set; }

        [JsonProperty]
        string FluidTypeStr { get; set; }

        IFluidType FluidType { get; }

        [JsonProperty]
        string FirstComponentStr { get; set; }

        [JsonProperty]
        string SecondComponentStr { get; set; }

        [JsonProperty]
        IReadOnlyList<string> FluidComponents { get; }

        [JsonProperty]
        SolutionEngine.SolutionEngine.CalculateAtConstant CalculateAt { get; set; }

        [JsonProperty]
        int NumberOfCompositionIntervals { get; set; }

        [JsonProperty]
        string ConstantTemperature { get; set; }

        [JsonProperty]
        string ConstantPressure { get; set; }

        bool TemperatureIsSetByUser { get; }
        bool PressureIsSetByUser { get; }

        [JsonProperty]
        string TemperatureUom { get; }

        [JsonProperty]
        string PressureUom { get; }

        string ErrorMessage { get; }

        /// <summary>
        /// Unlike the other settings, the composition basis carries no JsonProperty mark.
        /// </summary>
        SolutionEngine.SolutionEngine.Basis CompositionBasis { get; set; }
    }
}
