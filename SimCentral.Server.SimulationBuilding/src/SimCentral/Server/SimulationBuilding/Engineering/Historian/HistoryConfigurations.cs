/*
 * Keeps a simulation's history configurations in a name-keyed SimObjectDictionary and forwards
 * lookups, counts, enumeration and clearing to it. It also holds the snapshot-variables option.
 * That option can only be set through UpdateHistorySnapshotVariablesOption, and it increments the
 * simulation's Revision when its value actually changes.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Simulations;
    using Interfaces;

    public class HistoryConfigurations : IHistoryConfigurations
    {
        private ISimulation simulation;

        //// The History Configurations.
        private readonly SimObjectDictionary<HistoryConfiguration> configuration =
            new SimObjectDictionary<HistoryConfiguration>();

        /// <summary>
        /// Until updated, snapshots do not write variables.
        /// </summary>
        private HistorySnapshotVariablesOption historySnapshotVariablesOption = HistorySnapshotVariablesOption.DoNotWriteVariables;

        public HistoryConfigurations(ISimulation owner)
        {
            this.simulation = owner;
        }

        public IHistoryConfiguration this[string name] => this.configuration[name];

        /// <summary>
        /// Returns a new list on each call, so changing it does not change the stored
        /// configurations.
        /// </summary>
        public IList<IHistoryConfiguration> AllValues => this.configuration.AllValues.ToList<IHistoryConfiguration>();

        public bool Any()
        {
            return this.configuration.Count > 0;
        }

        public bool Contains(string name)
        {
            return this.configuration.Contains(name);
        }

        public int Count()
        {
            return this.configuration.Count;
        }

        /// <summary>
        /// Leaves the snapshot option and the simulation's Revision untouched.
        /// </summary>
        public void Clear()
        {
            this.configuration.Clear();
        }

        public void Add(string name, IHistoryConfiguration historyConfiguration)
        {
            // This cast passes on any implementation other than HistoryConfiguration as null.
            this.configuration.Add(name, historyConfiguration as HistoryConfiguration);
        }

        IEnumerator<IHistoryConfiguration> IEnumerable<IHistoryConfiguration>.GetEnumerator()
        {
            return this.configuration.GetEnumerator();
        }

        public IEnumerator GetEnumerator()
        {
            return this.configuration.GetEnumerator();
        }

        public HistorySnapshotVariablesOption HistorySnapshotVariablesOption
        {
            get => this.historySnapshotVariablesOption;

            private set
            {
                // Only a real change increments Revision, so setting the same option again has no
                // effect.
                if (this.historySnapshotVariablesOption != value)
                {
                    this.historySnapshotVariablesOption = value;
                    this.simulation.Revision++;
                }
            }
        }

        public void UpdateHistorySnapshotVariablesOption(HistorySnapshotVariablesOption historySnapshotVariablesOption)
        {
            this.HistorySnapshotVariablesOption = historySnapshotVariablesOption;
        }
    }
}
