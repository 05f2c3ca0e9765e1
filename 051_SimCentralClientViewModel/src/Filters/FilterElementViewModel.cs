namespace SimCentral.Client.ViewModel.Filters
{
    public class FilterElementViewModel
    {
    }
}
