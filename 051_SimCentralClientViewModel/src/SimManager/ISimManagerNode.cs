namespace SimCentral.Client.ViewModel.SimManager
{
    public interface ISimManagerNode<T>
    {
    }
}
