/*
 * The axis rescaling a profile window asks of its axis manager.
 */
namespace SimCentral.Client.ViewModel.Trends
{
    public interface IProfileAxisManager
    {
        void SetYAxisBoundaries();

        void SetXAxisBoundaries();
    }
}
