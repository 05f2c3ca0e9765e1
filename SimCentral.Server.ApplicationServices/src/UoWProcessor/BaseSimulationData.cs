/*
 * Base for the request data classes, holding the target simulation, the requesting user and a list
 * of nested requests.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class BaseSimulationData : IBaseSimulationData
    {
        public string SimulationName { get; set; }

        /// <summary>
        /// Username of requester.
        /// </summary>
        public string UserName { get; set; }

        public IList<IBaseSimulationData> SimulationDataList
        {
            get { return simulationDataList; }
        }

        /// <summary>
        /// Created once per instance and never replaced, so callers add to this list rather than
        /// assign a new one.
        /// </summary>
        private readonly IList<IBaseSimulationData> simulationDataList = new List<IBaseSimulationData>();
    }
}
