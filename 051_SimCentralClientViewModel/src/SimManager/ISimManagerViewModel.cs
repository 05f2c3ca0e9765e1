namespace SimCentral.Client.ViewModel.SimManager
{
    public interface ISimManagerViewModel
    {
    }
}
