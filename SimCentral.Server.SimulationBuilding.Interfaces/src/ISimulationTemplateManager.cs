/*
 * Template lookup by string id, enumeration of all templates, and a settable revision number.
 */
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ISimulationTemplateManager
    {
        ISimulationTemplate GetTemplate(string id);

        IEnumerable<ISimulationTemplate> Templates { get; }

        int RevisionNumber { get; set; }
    }
}
