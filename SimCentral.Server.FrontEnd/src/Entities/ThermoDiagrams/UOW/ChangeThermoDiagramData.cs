/*
 * Change payload for a thermo diagram curve. It wraps the client's ItemMsg and reads each value by
 * name from that message, while the curve name and simulation name are fixed when the payload is
 * built.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    public class ChangeThermoDiagramData : ItemMsgBasedSimulationData, IChangeThermoDiagramData
    {

        public string CurveName { get; }
        /// <summary>
        /// These getters are not stored; each read looks the key up in the wrapped message again.
        /// </summary>
        public string Title => GetString("Title");
        public string Legend => GetString("Legend");
        public string FluidTypeStr => GetString("FluidTypeStr");
        public string ReportOption => GetString("ReportOption");

        public int? IntervalSpacing => GetInt("IntervalSpacing");

        /// <summary>
        /// Filled by ThermoDiagramUOWProvider.ProcessStringsFromDirtyItems with the supported
        /// canvas layout attributes, stored under names without the "GD:ParentCanvas:" prefix.
        /// </summary>
        public Dictionary<string, string> GraphicalStringProperties { get; } = new Dictionary<string, string>();

        public ChangeThermoDiagramData(string simName, string curveName, ItemMsg msg) : base(msg)
        {
            SimulationName = simName;
            CurveName = curveName;
        }
    }
}
