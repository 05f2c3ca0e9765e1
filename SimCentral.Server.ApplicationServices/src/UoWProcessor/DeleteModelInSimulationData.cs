/*
 * Request data for deleting models, given as object data, and other items, given as numeric ids,
 * from one simulation.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class DeleteModelInSimulationData : BaseSimulationData
    {
        [CLSCompliant(false)]
        public List<SimObjectData> Models { get; }
        public List<long> Items { get; }

        public DeleteModelInSimulationData(string simulationName)
        {
            SimulationName = simulationName;
            Models = new List<SimObjectData>();
            Items = new List<long>();
        }

        /// <summary>
        /// True when either list has an entry, letting callers skip an empty delete.
        /// </summary>
        public bool HasAnyPendingDelete()
        {
            return Models.Count > 0 || Items.Count > 0;
        }

    }
}
