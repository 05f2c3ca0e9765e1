/*
 * Gives the open simulations' view models as one observable collection.
 */
namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface IDocumentsViewModel
    {
        System.Collections.ObjectModel.ObservableCollection<ISimulationViewModel> SimViewModels { get; }
    }
}
