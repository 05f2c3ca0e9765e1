namespace SimCentral.Client.ViewModel.SimManager
{
    public interface ISimManagerViewModelFactory
    {
    }
}
