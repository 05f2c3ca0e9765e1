namespace SimCentral.Client.ViewModel.SnapShots
{
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The snapshot a simulation's snapshot comparer compares the simulation with; the comparer
    /// follows its changes.
    /// </summary>
    public class SnapshotComparerContext : NotificationObject, ISnapshotComparerContext
    {
        private ISnapshot selectedSnapshotBeingCompared;

        public ISnapshot SelectedSnapshotBeingCompared
        {
            get => this.selectedSnapshotBeingCompared;
            set => this.SetProperty(ref this.selectedSnapshotBeingCompared, value);
        }
    }
}
