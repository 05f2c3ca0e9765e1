/*
 * Keeps a snapshot whose name lookups can also resolve indexed multiport variable names.
 * RecordChange collects changed variable names, and BuildVarMap turns them into aliases from a
 * component index to a connector index. BuildVarMap only maps names already recorded, so changes
 * must be recorded before it runs. LookupName tries the exact name first and falls back to the
 * alias, returning -1 when neither is found.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    public class HintedSnapshot : Snapshot, IHintedSnapshot
    {
        private readonly IDictionary<string, string> multiportVarsMap;
        private readonly List<string> changedNames = new List<string>();

        public HintedSnapshot(ISimulation owner, string name) : base(owner, name, SnapshotActions.SnapshotBuilder | SnapshotActions.AutoDelete | SnapshotActions.AutoSwitch | SnapshotActions.ComputeAnalytics | SnapshotActions.IgnoreAtomicOperations)
        {
            multiportVarsMap = new Dictionary<string, string>();
        }

        public IDictionary<string, string> MultiportVarsMap => multiportVarsMap;

        public void RecordChange(string name)
        {
            // The duplicate check ignores case, so "Flow" after "FLOW" is skipped, but the first
            // spelling is kept as given.
            if (!changedNames.Exists(v => v.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                changedNames.Add(name);
            }
        }

        public void BuildVarMap(IDictionary<string, string> connectorsMap)
        {
            foreach (KeyValuePair<string, string> k in connectorsMap)
            {
                string compName = k.Key;
                string connName = k.Value;
                foreach (string variableName in changedNames)
                {
                    // For recorded "T" and map entry {"C1", "In"}, this maps "T[C1]" to "T[In]";
                    // calling it again overwrites matching keys rather than failing.
                    multiportVarsMap[variableName + "[" + compName + "]"] = variableName + "[" + connName + "]";
                }
            }
        }

        // this is overridden to also handle indexed multiport variable names
        internal override int LookupName(string searchName)
        {
            int index;
            if (Names == null || !Names.TryGetValue(searchName, out index))
            {
                index = -1;
                // The fallback runs only when the exact name is missing or there are no names at
                // all.
                if (multiportVarsMap.TryGetValue(searchName, out string mappedName))
                {
                    if (Names == null || !Names.TryGetValue(mappedName, out index))
                    {
                        index = -1;
                    }
                }
            }

            return index;
        }
    }
}
