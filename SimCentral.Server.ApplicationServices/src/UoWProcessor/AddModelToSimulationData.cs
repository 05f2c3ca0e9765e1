/*
 * Request data for adding a model built from a named template to a simulation; the template and
 * graphical object are fixed at construction, while InstanceName stays settable and starts null.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class AddModelToSimulationData : BaseSimulationData
    {
        public string TemplateName { get; }

        [System.CLSCompliant(false)]
        public GraphicalProperties GraphicalProperties { get; }

        public string InstanceName { get; set; }

        public AddModelToSimulationData(string simulationName, string templateName)
        {
            TemplateName = templateName;
            SimulationName = simulationName;
            GraphicalProperties = new GraphicalProperties();
        }
    }
}
