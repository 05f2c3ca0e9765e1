/*
 * A snapshot that is also a sim object, which records changes by name and builds a variable map
 * from a connectors map.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;
    using SimCentral.Server.Shared;

    public interface IHintedSnapshot : ISnapshot, ISimObject
    {
        void RecordChange(string name);

        void BuildVarMap(IDictionary<string, string> connectorsMap);
    }
}
