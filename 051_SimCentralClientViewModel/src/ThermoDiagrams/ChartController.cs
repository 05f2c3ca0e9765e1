namespace SimCentral.Client.ViewModel.ThermoDiagrams
{
    public class ChartController
    {
    }
}
