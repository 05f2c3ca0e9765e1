namespace SimCentral.Client.ViewModel.ModelLibrary
{
    public interface ILibraryContextMenuManager
    {
    }
}
