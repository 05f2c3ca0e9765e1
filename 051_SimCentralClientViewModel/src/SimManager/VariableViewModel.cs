namespace SimCentral.Client.ViewModel.SimManager
{
    public class VariableViewModel
    {
    }
}
