/*
 * Settable description of a simulation template: id, name, display order, text and icon,
 * connection model name, home-page visibility, library names and revision number.
 */
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ISimulationTemplate
    {
        string Id { get; set; }

        string Name { get; set; }

        int DisplayOrder { get; set; }

        string Description { get; set; }

        string Icon { get; set; }

        string ConnectionModel { get; set; }

        bool ShowInHomePage { get; set; }

        IList<string> Libraries { get; set; }

        int RevisionNumber { get; set; }
    }
}
