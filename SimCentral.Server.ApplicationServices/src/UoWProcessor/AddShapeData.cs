/*
 * Request data for adding a shape from a template; the template name, simulation name and a new
 * GraphicalProperties are set in the constructor and cannot be replaced from outside the class.
 */
using System;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class AddShapeData : BaseSimulationData
    {
        public string TemplateName { get; private set; }

        [CLSCompliant(false)]
        public GraphicalProperties GraphicalProperties { get; private set; }

        public AddShapeData(string simulationName, string templateName)
        {
            TemplateName = templateName;
            SimulationName = simulationName;
            GraphicalProperties = new GraphicalProperties();
        }
    }
}
