namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;
    using DataModel;

    /// <summary>
    /// The ISimulationSnapshots interface.
    /// </summary>
    public interface ISimulationSnapshots
    {
        /// <summary>
        /// Gets a value indicating whether snapshot was applied to the simulation.
        /// </summary>
        /// <remarks>To be set when a snapshot was applied or when simulation no
        /// longer reflects the applied snapshot values.</remarks>
        bool IsSnapshotApplied { get; }

        /// <summary>
        /// Gets the collection of snapshots belonging to the simulation.
        /// </summary>
        SimObjectCollection<ISnapshot> Snapshots { get; }

        /// <summary>
        /// Gets the total count of all the saved snapshots in the Simulation dynamics mode State or Simulation Steady Mode State.
        /// </summary>
        int NumberOfSnapshotsIncurrentSimulationMode { get; }

        /// <summary>
        /// Create snapshot with/without name.
        /// </summary>
        /// <param name="name">(Optional) The name of the snapshot to be created otherwise it gets the name from CS.</param>
        /// <returns>True or false if create snapshot action was successful or not.</returns>
        bool CreateSnapshot(string name = null);

        /// <summary>
        /// Create clone snapshot from current snapshot with history.
        /// </summary>
        /// <returns>True or false if create snapshot action was successful or not.</returns>
        bool CreateSnapshotWithHistory();

        /// <summary>
        /// This method enables reverting to the last saved or reverted snapshot in the current simulation mode.
        /// </summary>
        void RevertLastSavedOrRevertedSnapshotForCurrentSimulationMode();

        /// <summary>
        /// Gets the name of the last saved or reverted snapshot in the current simulation mode.
        /// </summary>
        string LastSavedOrRevertedSnapshotName { get; }

        /// <summary>
        /// Gets the last saved or reverted snapshot in the current simulation mode.
        /// </summary>
        ISnapshot LastSavedOrRevertedSnapshotInCurrentSimulationMode { get; }

        /// <summary>
        /// Updates the snapshots isIncludedInPlot with the value passed in from the collection.
        /// </summary>
        /// <param name="snapshotsForUpdate">Snapshots to be updated.</param>
        /// <param name="key">Snapshot key that needs to be updated.</param>
        /// <param name="value">The snapshot's value.</param>
        void UpdateSnapshots(IEnumerable<ISnapshot> snapshotsForUpdate, string key, bool value);
    }
}
