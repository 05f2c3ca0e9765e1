/*
 * Request data for disconnecting a port connection, identified by id and name, with the port's
 * name and value and a map of positions.
 */
using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class DisconnectPortConnectionData : BaseSimulationData
    {
        public long PortConnectionObjectId { get; set; }
        public string PortConnectionName { get; set; }
        public string PortName { get; set; }
        public string PortValue { get; set; }
        public Dictionary<string, double> Positions = new Dictionary<string, double>();
    }
}
