/*
 * Declares a collection of history configurations that can be enumerated and indexed by variable
 * name. It also carries one snapshot-variables option, which is exposed read-only here and has a
 * separate update method.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;

    public interface IHistoryConfigurations : IEnumerable<IHistoryConfiguration>
    {
        /// <summary>
        /// Get the history configuration by variable name.
        /// </summary>
        /// <param name="name">Name of the variable.</param>
        /// <returns>History configuration.</returns>
        IHistoryConfiguration this[string name] { get; }

        IList<IHistoryConfiguration> AllValues { get; }

        bool Any();

        bool Contains(string name);

        int Count();

        HistorySnapshotVariablesOption HistorySnapshotVariablesOption { get; }

        void UpdateHistorySnapshotVariablesOption(HistorySnapshotVariablesOption historySnapshotVariablesOption);

        void Clear();

        /// <summary>
        /// Add pairs a configuration with a name, and the indexer and Contains also look up by
        /// name.
        /// </summary>
        void Add(string name, IHistoryConfiguration historyConfiguration);
    }
}
