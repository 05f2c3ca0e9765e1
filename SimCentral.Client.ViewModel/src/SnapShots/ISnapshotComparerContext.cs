namespace SimCentral.Client.ViewModel.SnapShots
{
    using System.ComponentModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The snapshot a simulation's snapshot comparer compares the simulation with.
    /// </summary>
    public interface ISnapshotComparerContext : INotifyPropertyChanged
    {
        ISnapshot SelectedSnapshotBeingCompared { get; set; }
    }
}
