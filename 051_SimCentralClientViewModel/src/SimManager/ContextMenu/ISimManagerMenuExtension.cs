namespace SimCentral.Client.ViewModel.SimManager.ContextMenu
{
    public interface ISimManagerMenuExtension
    {
    }
}
