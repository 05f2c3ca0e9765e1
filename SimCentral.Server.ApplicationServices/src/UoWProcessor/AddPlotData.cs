/*
 * Request data for adding a plot to a simulation; the constructor supplies the simulation name and
 * an empty GraphicalProperties, and IsReference and PlotName are set afterwards.
 */
using System;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class AddPlotData : BaseSimulationData
    {
        public bool IsReference { get; set; }
        public string PlotName { get; set; }
        [CLSCompliant(false)]
        public GraphicalProperties GraphicalProperties { get; private set; }

        public AddPlotData(string simulationName)
        {
            SimulationName = simulationName;
            GraphicalProperties = new GraphicalProperties();
        }
    }
}
