namespace SimCentral.Client.ViewModel.SnapShots
{
    public interface ISnapshotComparerContext : System.ComponentModel.INotifyPropertyChanged
    {
    }
}
