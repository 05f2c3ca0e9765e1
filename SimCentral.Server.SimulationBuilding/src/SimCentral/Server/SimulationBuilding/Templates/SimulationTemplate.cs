/*
 * Plain data holder for one simulation template. The template manager fills it from XML with
 * identity, display settings, the connection model file name, library names and its own revision
 * number.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Templates
{
    public class SimulationTemplate : ISimulationTemplate
    {
        #region ISimulationTemplate Members

        public string Id { get; set; }

        public string Name { get; set; }

        public int DisplayOrder { get; set; }

        public string Description { get; set; }

        public string ConnectionModel { get; set; }

        public bool ShowInHomePage { get; set; }

        public string Icon { get; set; }

        public IList<string> Libraries { get; set; }

        public int RevisionNumber { get; set; }

        #endregion
    }
}
