/*
 * Request data for adding a model with an array of graphical placements, on top of the names and
 * single GraphicalProperties inherited from AddModelToSimulationData.
 */
using System;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class AddModelAndModelReferenceToSimulationData : AddModelToSimulationData
    {
        [CLSCompliant(false)]
        public GraphicalProperties[] ModelGraphicalProperties { get; }

        public AddModelAndModelReferenceToSimulationData(string simulationName, string templateName, int graphicalPropertiesSize)
            : base(simulationName, templateName)
        {
            ModelGraphicalProperties = new GraphicalProperties[graphicalPropertiesSize];
            // Fills every slot with a new instance so none is null; a size of zero leaves the
            // array empty.
            for (var i = 0; i < graphicalPropertiesSize; i++)
            {
                ModelGraphicalProperties[i] = new GraphicalProperties();
            }
        }
    }
}
