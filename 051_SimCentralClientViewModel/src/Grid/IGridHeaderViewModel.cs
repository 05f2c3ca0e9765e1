namespace SimCentral.Client.ViewModel.Grid
{
    public interface IGridHeaderViewModel
    {
    }
}
