/*
 * Extends the add-model data with a readonly list of two-model connection data, created empty in
 * the constructor, so the list is never null.
 */
using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class AddModelAndConnectorsToSimulationData : AddModelToSimulationData
    {
        public readonly List<ConnectTwoModelsData> AutoConnectedConnectors;

        public AddModelAndConnectorsToSimulationData(string simulationName, string templateName) : base(simulationName, templateName)
        {
            AutoConnectedConnectors = new List<ConnectTwoModelsData>();
        }
    }
}
