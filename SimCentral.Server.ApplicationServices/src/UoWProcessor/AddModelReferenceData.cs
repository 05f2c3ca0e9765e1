/*
 * Request data for adding a reference to a model; the constructor sets the simulation name and a
 * fresh GraphicalProperties, while ModelName and GraphicalObjectName are left for the caller to
 * set.
 */
using System;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class AddModelReferenceData : BaseSimulationData
    {
        public string ModelName { get; set; }
        public string GraphicalObjectName { get; set; }
        
        [CLSCompliant(false)]
        public GraphicalProperties GraphicalProperties { get; }

        public AddModelReferenceData(string simulationName)
        {
            SimulationName = simulationName;
            GraphicalProperties = new GraphicalProperties();
        }
    }
}
