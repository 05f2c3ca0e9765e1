namespace SimCentral.Client.ViewModel.SnapShots
{
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataServices.DataModel;

    /// <summary>
    /// A row of the snapshot comparer: one compared variable or parameter, and whether the user
    /// picked it to apply from the snapshot (null while unset).
    /// </summary>
    public class SnapshotCompareResultViewModel : NotificationObject
    {
        private bool? canApply = false;

        public SnapshotCompareResultViewModel(SnapshotCompareResult snapshotCompareResult)
        {
            this.SnapshotCompareResult = snapshotCompareResult;
        }

        public SnapshotCompareResult SnapshotCompareResult { get; }

        public string Name => this.SnapshotCompareResult.Name;

        public string Model => this.SnapshotCompareResult.Model;

        public string Units => this.SnapshotCompareResult.Units;

        public double? DifferenceValue => this.SnapshotCompareResult.DifferenceValue;

        public bool? CanApply
        {
            get => this.canApply;
            set => this.SetProperty(ref this.canApply, value);
        }
    }
}
