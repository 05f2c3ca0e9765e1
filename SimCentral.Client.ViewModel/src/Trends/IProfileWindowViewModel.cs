/*
 * A profile window's view model, exposing the profile it shows.
 */
namespace SimCentral.Client.ViewModel.Trends
{
    using SimCentral.Client.DataServices.Interfaces;

    public interface IProfileWindowViewModel
    {
        IProfile Profile { get; }
    }
}
