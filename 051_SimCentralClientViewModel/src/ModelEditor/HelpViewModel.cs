namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class HelpViewModel
    {
    }
}
