using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// What a load of models from an older file gathers: the messages of the upgrades run on them
    /// (<see cref="SimLoadContext"/>).
    /// </summary>
    public interface ISimLoadContext
    {
        ISet<string> EvolutionLogs { get; }
    }
}
