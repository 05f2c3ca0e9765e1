/*
 * Keeps, per simulation, a copy of the last solved snapshot and the indexes of variables changed
 * since then, in an extension stored on the simulation. SetSolvedSnapshot creates the extension
 * and snapshot on first use and copies values in. RetainVariablesThatHaveChanged records (index,
 * original value) pairs, which SetSolvedSnapshot turns into a backup index set if none exists yet.
 * ShouldRetainSnapshot checks new changes against that backup, and ClearSnapshot detaches the
 * extension.
 */
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    public class ResetLastGoodSnapshotIfNotSolvedData
    {
        ISnapshot solvedSnapshot;
        HashSet<int> backupVariablesThatChangedAsIndex;
        IList<(int, double)> variablesThatHaveChanged;

        public static ISnapshot GetSolvedSnapshot(ISimulation simulation)
        {
            return simulation.GetExtension<ResetLastGoodSnapshotIfNotSolvedData>()?.solvedSnapshot;
        }

        public static void SetSolvedSnapshot(ISimulation simulation, ISnapshot toBeCopiedFrom)
        {
            var extension = simulation.GetExtension<ResetLastGoodSnapshotIfNotSolvedData>();
            if (extension == null)
            {
                simulation.AddExtension(extension = new ResetLastGoodSnapshotIfNotSolvedData());
            }

            if (extension.solvedSnapshot == null)
            {
                // The snapshot is created only once and then updated in place by every later call.
                extension.solvedSnapshot = new Snapshots.Snapshot(simulation, "$SolveSnapshot", SnapshotActions.Default);
            }
            extension.solvedSnapshot.UpdateSnapshotFromSnapshot(toBeCopiedFrom);

            LogUtilities.WriteDebug("Saving variable values for a reset before next solve");

            if (extension.backupVariablesThatChangedAsIndex == null || extension.backupVariablesThatChangedAsIndex.Count == 0)
            {
                // A null changed list leaves the backup null, so ShouldRetainSnapshot will adopt
                // its own input later.
                extension.backupVariablesThatChangedAsIndex = extension.variablesThatHaveChanged?.Select(v => v.Item1).ToHashSet();
            }
        }

        public static void ClearSnapshot(ISimulation simulation)
        {
            var extension = simulation.GetExtension<ResetLastGoodSnapshotIfNotSolvedData>();
            if (extension == null)
                return;

            // The extension is detached by adding a null of its type; the early return skips this
            // when nothing is attached.
            simulation.AddExtension((ResetLastGoodSnapshotIfNotSolvedData) null);

            LogUtilities.WriteDebug("Solved snapshot is cleared");
        }

        public static bool ShouldRetainSnapshot(ISimulation simulation, HashSet<int> simVariablesChanged)
        {
            // With no extension or a null input set, the answer stays true.
            bool shouldRetainSnapshot = true;
            var extension = simulation.GetExtension<ResetLastGoodSnapshotIfNotSolvedData>();

            if (simVariablesChanged != null && extension != null)
            {
                if (extension.backupVariablesThatChangedAsIndex == null || extension.backupVariablesThatChangedAsIndex.Count == 0)
                {
                    extension.backupVariablesThatChangedAsIndex = simVariablesChanged;
                }

                // With backup {3,7}, changes {3} give true and changes {3,9} give false; an empty
                // backup was just replaced, so the first call always gives true.
                shouldRetainSnapshot = simVariablesChanged.All(extension.backupVariablesThatChangedAsIndex.Contains);
            }

            return shouldRetainSnapshot;
        }

        public static void RetainVariablesThatHaveChanged(ISimulation simulation, IList<(int varIndex, double originalValue)> variableValuesThatHaveChanged)
        {
            var extension = simulation.GetExtension<ResetLastGoodSnapshotIfNotSolvedData>();
            if (extension == null)
            {
                simulation.AddExtension(extension = new ResetLastGoodSnapshotIfNotSolvedData());
            }

            // Stores the list reference itself and replaces any list recorded earlier.
            extension.variablesThatHaveChanged = variableValuesThatHaveChanged;
        }
    }
}
