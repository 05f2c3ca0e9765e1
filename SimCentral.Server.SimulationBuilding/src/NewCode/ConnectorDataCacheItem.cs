/*
 * Record appended to MissingTypesDataHelper's connector cache: a submodel and port plus connector
 * entries, each two strings, a connector, and numeric and text dictionaries.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;

namespace NewCode
{
    public class ConnectorDataCacheItem
    {
        public Submodel Submodel { get; set; }
        public Port Port { get; set; }
        public IList<(string, string, IPortConnector, Dictionary<string, double>, Dictionary<string, string>)> ConnectorInfo { get; set; }
    }
}
