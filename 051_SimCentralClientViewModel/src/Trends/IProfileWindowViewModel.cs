namespace SimCentral.Client.ViewModel.Trends
{
    public interface IProfileWindowViewModel
    {
    }
}
