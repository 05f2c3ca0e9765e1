/*
 * The y axis rescaling a trend window asks of its manager.
 */
namespace SimCentral.Client.ViewModel.Trends
{
    public interface ITrendAxisManager
    {
        void SetYAxisBoundaries(bool isSteadyMode);
    }
}
