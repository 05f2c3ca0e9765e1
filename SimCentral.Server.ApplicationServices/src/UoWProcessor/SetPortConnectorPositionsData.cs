/*
 * Simulation data for setting port connector positions. It names the port connection, its
 * graphical object and its from and to references, and carries a dictionary of named positions
 * that starts empty.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    using System.Collections.Generic;

    public class SetPortConnectorPositionsData : BaseSimulationData
    {
        public string PortConnectionName { get; set; }
        
        public string GraphicalObjectName { get; set; }
        
        public string FromReference { get; set; }

        public string ToReference { get; set; }

        public long PortConnectionObjectId { get; set; }

        public Dictionary<string, double> Positions = new();
    }
}
