/*
 * Exposes a thermo diagram's data for internal use. This includes curve results, the underlying
 * IThermoDiagram, the title, Excel title and legend, and unit lookups by variable type. It also
 * covers the fluid type and components, the composition basis and single point definitions.
 * Members tagged JsonProperty are included in Newtonsoft.Json serialization.
 */
using System.Collections.Generic;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using SolutionEngine.SolutionEngine;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    public interface IInternalThermoDiagramBase
    {
        IReadOnlyList<ICurveResult> Results { get; }
        IThermoDiagram ThermoDiagram { get; }

        [JsonProperty]
        string Title { get; set; }

        string ExcelTitle { get; }

        [JsonProperty]
        string Legend { get; set; }

        /// <summary>
        /// LegendList has only a getter yet is tagged JsonProperty, so it is written when
        /// serializing.
        /// </summary>
        [JsonProperty]
        IReadOnlyCollection<string> LegendList { get; }

        string GetDisplayUnits(string varType);
        string GetInternalUnits(string varType);

        IFluidType FluidType { get; }
        /// <summary>
        /// Each string key maps to a value and a FixedValue flag, read-only to callers.
        /// </summary>
        IReadOnlyDictionary<string, (double Value, bool FixedValue)> FluidComponentDictionary { get; }
        [JsonProperty]
        Basis CompositionBasis { get; set; }
        IEnumerable<SinglePointDefinition> SinglePointsDefinitions { get; }
    }


}
