namespace SimCentral.Client.ViewModel.SnapShots
{
    public class SnapshotCompareResultViewModel
    {
    }
}
