namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.RuleEngine;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The simulation's snapshots: taking, removing and renaming them, the default snapshot (the one
    /// saved with the simulation and applied when it opens) and the names snapshots get.
    /// </summary>
    public partial class Simulation
    {
        private const string SnapshotItemType = "Snapshot";
        private const string DefaultSnapshotPrefix = "Snapshot";
        private const string DefaultSnapshotName = "$DefaultSnapshot";
        private readonly Dictionary<SimulationMode, string> lastSavedOrRevertedSnapshotNames = new Dictionary<SimulationMode, string>();

        /// <summary>The snapshot last saved or reverted to in the current mode ("" when none).</summary>
        public string LastSavedOrRevertedSnapshotName
        {
            get => this.lastSavedOrRevertedSnapshotNames.TryGetValue(this.CurrentSimulationMode, out string name) ? name : string.Empty;
            set => this.lastSavedOrRevertedSnapshotNames[this.CurrentSimulationMode] = value ?? string.Empty;
        }

        /// <summary>The snapshot the simulation's values are saved in and restored from when it opens.</summary>
        public string PersistenceSnapshotName => string.IsNullOrEmpty(this.defaultSnapshotName) ? this.UserChosenSnapshotName : this.defaultSnapshotName;

        /// <summary>The snapshot the user chose to open the simulation with, or the last one saved or reverted to.</summary>
        public string UserChosenSnapshotName => this.LastSavedOrRevertedSnapshotName;

        /// <summary>
        /// Takes a snapshot of the simulation as the unit of work's first new item names it (or under a
        /// new name) and, when asked, records it for undo.
        /// </summary>
        public ISnapshot CreateSnapshot(UnitOfWorkMsg work, bool canTrackUndoRedo)
        {
            ItemMsg itemMsg = work?.NewItems?.FirstOrDefault(i => i.ItemType == SnapshotItemType) ?? new ItemMsg { ItemType = SnapshotItemType };
            Snapshot snapshot = this.CreateSnapshot(itemMsg);
            this.LastSavedOrRevertedSnapshotName = snapshot.Name;
            if (canTrackUndoRedo)
            {
                this.SimulationUndoRedo?.Track(work, this);
            }

            return snapshot;
        }

        /// <summary>Takes a snapshot of the simulation's current values under the message's name (a new one when it has none).</summary>
        private Snapshot CreateSnapshot(ItemMsg itemMsg)
        {
            string name = string.IsNullOrWhiteSpace(itemMsg?.Name) ? this.SnapshotUniqueName(DefaultSnapshotPrefix, null) : itemMsg.Name;
            this.ValidateNameRule(name, null);
            if (this.SnapshotExists(name))
            {
                throw new RulesValidationException("'{0}' is already a snapshot in this simulation".FormatWith(name));
            }

            var snapshot = new Snapshot(this, name, SnapshotActions.All)
            {
                IsSolved = this.IsSolved,
            };
            if (itemMsg?.Strings != null && itemMsg.Strings.TryGetValue("Description", out string description))
            {
                snapshot.Description = description;
            }

            snapshot.TakeSnapshot();
            this.Snapshots.Add(snapshot);
            return snapshot;
        }

        public void RemoveSnapshot(UnitOfWorkMsg work)
        {
            foreach (ItemMsg itemMsg in work.RemovedItems.Where(i => i.ItemType == SnapshotItemType))
            {
                this.RemoveSnapshot(itemMsg, this.FindSnapshot(itemMsg.Name), true);
            }
        }

        public ISnapshot RenameSnapshot(UnitOfWorkMsg work, string oldName, string newName)
        {
            return this.RenameSnapshot(oldName, newName);
        }

        /// <summary>
        /// Removes the named snapshot (and its history, unless it is only being replaced) and hands it back.
        /// </summary>
        public Snapshot DeleteSnapshots(string snapshotName, bool deleteTempFile = true, bool validateScenarios = true)
        {
            Snapshot snapshot = this.FindSnapshot(snapshotName);
            if (snapshot != null)
            {
                this.RemoveSnapshotReferences(snapshot, deleteTempFile, validateScenarios);
            }

            return snapshot;
        }

        public void SetDefaultSnapshot(string defaultSnapshotName)
        {
            this.defaultSnapshotName = defaultSnapshotName ?? string.Empty;
        }

        /// <summary>
        /// Takes the simulation's current values into its default snapshot (made when missing), which the
        /// .simx keeps; hands the snapshot back.
        /// </summary>
        public ISimObject UpdateDefaultSnapshot()
        {
            string name = string.IsNullOrEmpty(this.PersistenceSnapshotName) ? DefaultSnapshotName : this.PersistenceSnapshotName;
            Snapshot snapshot = this.FindSnapshot(name);
            if (snapshot == null)
            {
                snapshot = new Snapshot(this, name, SnapshotActions.All) { Hidden = true };
                this.Snapshots.Add(snapshot);
            }

            snapshot.IsSolved = this.IsSolved;
            snapshot.SimulationMode = this.CurrentSimulationMode;
            snapshot.TakeSnapshot();
            this.SetDefaultSnapshot(name);
            return snapshot;
        }

        public void UpdateDefaultSnapshotHandlePersist(bool isPersistSnapshot)
        {
            if (isPersistSnapshot)
            {
                this.UpdateDefaultSnapshot();
            }
        }

        /// <summary>Resets the simulation to a snapshot's values (the default snapshot when none is given).</summary>
        public void ApplySnapshotReset(ISnapshot snapshotForReset = null)
        {
            ISnapshot snapshot = snapshotForReset ?? this.FindSnapshot(this.PersistenceSnapshotName);
            snapshot?.ResetSnapshot(true);
        }

        /// <summary>
        /// The automatic snapshots' names ("Auto Pro", "Auto FF", "Auto Dyn") are kept for them: no
        /// other snapshot is given one.
        /// </summary>
        private void ValidateAutoSnapNameRules(string newName, Snapshot oldSnapshot)
        {
            if (AutoSnapshotNames.Contains(newName) && oldSnapshot?.IsAutoSnapshot != true)
            {
                throw new RulesValidationException("'{0}' is reserved for an automatic snapshot".FormatWith(newName));
            }
        }

        /// <summary>Takes an automatic snapshot of the simulation in its current mode.</summary>
        public void CreateAutoSnapshotForSimulation()
        {
            var snapshot = new Snapshot(this, this.AutoSnapshotUniqueName(), SnapshotActions.All)
            {
                IsAutoSnapshot = true,
                IsSolved = this.IsSolved,
            };
            snapshot.TakeSnapshot();
            this.Snapshots.Add(snapshot);
        }

        /// <summary>The name of the current mode's automatic snapshot ("Auto Pro", "Auto FF" or "Auto Dyn").</summary>
        public string AutoSnapshotUniqueName()
        {
            switch (this.CurrentSimulationMode)
            {
                case SimulationMode.FluidFlow:
                    return "Auto FF";
                case SimulationMode.Dynamics:
                    return "Auto Dyn";
                default:
                    return "Auto Pro";
            }
        }

        /// <summary>
        /// A snapshot name from the given root not used by any snapshot nor by the given keys (e.g.
        /// "Snapshot1", "Snapshot2").
        /// </summary>
        public string SnapshotUniqueName(string modeName, ICollection<PrimaryKey> keys)
        {
            string root = string.IsNullOrEmpty(modeName) ? DefaultSnapshotPrefix : modeName;
            for (int i = 1; ; i++)
            {
                string name = root + i;
                if (!this.SnapshotExists(name) && (keys == null || !keys.Any(k => string.Equals(k.LastName, name, StringComparison.OrdinalIgnoreCase))))
                {
                    return name;
                }
            }
        }

        /// <summary>Renames the last saved or reverted snapshot record (in every mode) from one name to another.</summary>
        private void SetLastSavedOrRevertedModeSpecificSnapshotName(string oldName, string newName)
        {
            foreach (SimulationMode mode in this.lastSavedOrRevertedSnapshotNames.Keys.ToList())
            {
                if (string.Equals(this.lastSavedOrRevertedSnapshotNames[mode], oldName, StringComparison.OrdinalIgnoreCase))
                {
                    this.lastSavedOrRevertedSnapshotNames[mode] = newName;
                }
            }
        }
    }
}
