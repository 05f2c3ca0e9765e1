namespace SimCentral.Client.ViewModel.Grid
{
    public interface IGridActionViewModel
    {
    }
}
