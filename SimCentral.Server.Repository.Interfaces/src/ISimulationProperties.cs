using System;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// A simulation's catalogue entry: its name, who made it and when, and its description.
    /// </summary>
    public interface ISimulationProperties
    {
        string Name { get; }

        string Creator { get; }

        DateTime Created { get; }

        DateTime Modified { get; set; }

        string Description { get; }
    }
}
