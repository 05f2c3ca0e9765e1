/*
 * Names a simulation and its user, with a list of nested entries of the same interface.
 */
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface IBaseSimulationData
    {
        string UserName { get; set; }
        IList<IBaseSimulationData> SimulationDataList { get; }
        string SimulationName { get; set; }
    }
}
