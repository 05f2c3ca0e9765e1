namespace SimCentral.Client.ViewModel.FluidManager.Dialogs
{
    public class ComponentBrowserFilterManager
    {
    }
}
