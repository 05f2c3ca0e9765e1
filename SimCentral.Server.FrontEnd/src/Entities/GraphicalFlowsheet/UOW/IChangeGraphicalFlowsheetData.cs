using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.GraphicalFlowsheet.UOW
{
    public interface IChangeGraphicalFlowsheetData : IBaseSimulationData
    {
        /// <summary>
        /// Getter for FlowsheetName
        /// </summary>
        string FlowsheetName { get; }
        /// <summary>
        /// Getter for Rename
        /// </summary>
        string Rename { get; }

        /// <summary>
        /// The property has no setter, but the dictionary is mutable, so callers can still add or
        /// remove entries.
        /// </summary>
        Dictionary<string, string> GraphicalStringProperties { get; }
    }
}
