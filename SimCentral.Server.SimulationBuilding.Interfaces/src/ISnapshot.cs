namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System;
    using System.Collections.Generic;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;

    /// <summary>
    /// This interface describes a snapshot for the simulation.
    /// </summary>
    public interface ISnapshot : ISimObject
    {
        /// <summary>
        /// Revert the snapshot in the simulation.
        /// </summary>
        /// <param name="isInvariantDataIncluded">Indicates whether the invariant data should be reverted.</param>
        /// <param name="isNotInvariantParameterIncluded">Indicates wheter the non-invariant parameters should be reverted.</param>
        /// <param name="isRevertibleParameterIncluded">Indicates whether the revertible parameters should be reverted.</param>
        void RevertSnapshot(bool isInvariantDataIncluded = true, bool isNotInvariantParameterIncluded = false, bool isRevertibleParameterIncluded = false);

        /// <summary>
        /// By default the reset also marks variables stale; pass false to keep their current state.
        /// </summary>
        void ResetSnapshot(bool setVariableStale = true);

        /// <summary>
        /// Same stale-marking default as ResetSnapshot.
        /// </summary>
        void RevertUpdates(bool setVariableStale = true);

        /// <summary>
        /// revertFlags is keyed by condition name, and each flag says whether that condition is
        /// reverted.
        /// </summary>
        void RevertSpecialConditions(IReadOnlyDictionary<string, bool> revertFlags);

        // This is so we don't have to overload snapshot parameter with something ridiculous to share functionality with Dynamics Reset to Initial state.
        void UpdateSnapshotFromSnapshot(ISnapshot snapshotSource);

        void ClearSnapshot();

        void SetAllCalculatedVariablesStale();

        /// <summary>
        /// Set when the snapshot holds history data as well as values.
        /// </summary>
        bool HasHistory { get; }

        bool IsSolved { get; set; }

        bool IsAutoSnapshot { get; set; }

        SimulationMode SimulationMode { get; set; }

        SnapshotActions SnapshotActions { get; set; }

        DateTime CreatedDate { get; set; }

        /// <summary>
        /// Maps a variable name to an index into Values and the parallel identifier lists below.
        /// </summary>
        IDictionary<string, int> Names { get; }

        /// <summary>
        /// Values and the identifier lists are parallel, so an entry's index must match across all
        /// of them; for example Names["x"] = 3 means Values[3] and IsParameterIdentifiers[3]
        /// describe x.
        /// </summary>
        IList<string> Values { get; }

        List<bool> IsParameterIdentifiers { get; }

        List<bool> IsSetByUserIdentifiers { get; }

        List<bool> IsSpecifiedIdentifiers { get; }

        List<bool> IsSpecifiedOverriddenIdentifiers { get; }

        /// <summary>
        /// Spec set number for each entry, by the same index as Values.
        /// </summary>
        List<int> SpecSetIdentifiers { get; }

        bool Hidden { get; set; }

        /// <summary>
        /// Only a getter is given, so the error state comes from the snapshot itself.
        /// </summary>
        bool SpecError { get; }

        /// <summary>
        /// options is keyed by option name, and each flag turns one part of applying the snapshot
        /// on or off.
        /// </summary>
        void ApplySnapshot(IReadOnlyDictionary<string, bool> options);

        void DeleteTempFile();

        string TempFileName { get; }

        /// <summary>
        /// Reads back content that CacheDataInTempFile wrote to TempFileName.
        /// </summary>
        void LoadContentFromTempFile();

        void InitializeSnapshotStructure();

        /// <summary>
        /// Moves snapshot content out to TempFileName; call DeleteTempFile once it is no longer
        /// needed.
        /// </summary>
        void CacheDataInTempFile();

        /// <summary>
        /// Spec set left open when the snapshot was taken.
        /// </summary>
        int OpenSpecSet { get; }

        //for performance improvement in web for case studies. Should be called from web only.
        void LoadContentFromFormatedData();
    }

    /// <summary>
    /// This interface describes the result of comparison of snapshot variable values against the latest simulation variable values.
    /// </summary>
    public interface ISnapshotCompareResult
    {
        /// <summary>
        /// Gets the model type name for this variable.
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Gets the variable name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether the variable is specified in the snapshot.
        /// </summary>
        bool SnapshotSpecification { get; }

        /// <summary>
        /// Gets the variable value recorded in snapshot.
        /// </summary>
        string SnapshotValue { get; }

        /// <summary>
        /// Gets ta value indicating whether the varibale is specified in the simulation.
        /// </summary>
        bool SimulationSpecification { get; }

        /// <summary>
        /// Gets the variable value in simulation.
        /// </summary>
        string SimulationValue { get; }

        /// <summary>
        /// Gets the variable unit.
        /// </summary>
        string Units { get; }

        /// <summary>
        /// Gets the difference between the snapshot and simulation variable value.
        /// </summary>
        double? DifferenceValue { get; }
    }
    
    /// <summary>
    /// This interface describes a data collection for snapshot history tags/case study.
    /// </summary>
    public interface ISnapshotTagCollection
    {
        /// <summary>
        /// Gets the tag collection name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the tag collection starting time.
        /// </summary>
        DateTime StartDateTime { get; }

        /// <summary>
        /// Gets the tag collection time span.
        /// </summary>
        TimeSpan Span { get; }

        /// <summary>
        /// Gets the tag collection data in CSV format.
        /// </summary>
        string CData { get; }

        /// <summary>
        /// Gets the tag collection variable primary key.
        /// </summary>
        IReadOnlyList<string> VariablePrimaryKeys { get; }

        /// <summary>
        /// Gets the tag collection tag names.
        /// </summary>
        IReadOnlyList<string> TagNames { get; }

        /// <summary>
        /// Gets the tag collection tag values.
        /// </summary>
        IReadOnlyList<double?> TagValues { get; }

        /// <summary>
        /// Gets the tag collection tag quality.
        /// </summary>
        IReadOnlyList<Ixvoto.Utilities.Utilities.Quality> Qualitys { get; }

        /// <summary>
        /// Gets the tag collectoin tag screened values.
        /// </summary>
        IReadOnlyList<double?> ScreenedValues { get; }

        /// <summary>
        /// Gets the tag collection tag last good value.
        /// </summary>
        IReadOnlyList<double?> LastGoodValues { get; }

        /// <summary>
        /// Gets the tag collection tag min values.
        /// </summary>
        IReadOnlyList<double?> MinValues { get; }

        /// <summary>
        /// Gets the tag collection tag max values.
        /// </summary>
        IReadOnlyList<double?> MaxValues { get; }

        /// <summary>
        /// Reset the identifiers for the tag collection.
        /// </summary>
        void ResetIdentifiers();

        /// <summary>
        /// Adds data for the tag collection.
        /// </summary>
        /// <param name="csvDataArray">CSV data.</param>
        void AddTagCollectionData(string[] csvDataArray);
    }    
}
