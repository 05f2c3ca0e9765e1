using System;
using SimCentral.Server.Repository.Interfaces;

namespace SimCentral.Server.Utilities.Repository
{
    /// <summary>
    /// A simulation's catalogue entry. A new entry counts as modified when it was created.
    /// </summary>
    public class SimulationProperties : ISimulationProperties
    {
        public SimulationProperties(string name, string creator, DateTime created)
        {
            this.Name = name;
            this.Creator = creator;
            this.Created = created;
            this.Modified = created;
        }

        public string Name { get; }

        public string Creator { get; }

        public DateTime Created { get; }

        public DateTime Modified { get; set; }

        public string Description { get; set; }
    }
}
