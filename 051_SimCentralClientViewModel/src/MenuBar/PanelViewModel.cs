namespace SimCentral.Client.ViewModel.MenuBar
{
    public class PanelViewModel
    {
    }
}
