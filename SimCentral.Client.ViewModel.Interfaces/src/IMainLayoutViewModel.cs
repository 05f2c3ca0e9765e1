/*
 * The main layout's state: the client data model, the selected simulation and view model, and the
 * dialog service, with property change notification.
 */
namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface IMainLayoutViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        DataServices.Interfaces.IClientDataModel ClientDataModel { get; }

        ISimulationViewModel SelectedSimViewModel { get; set; }

        Base.IDataModelViewModelBase SelectedViewModel { get; set; }

        IUIServices.IDialogService DialogService { get; }

        /// <summary>
        /// Adds, removes and clears the simulation view models the layout holds.
        /// </summary>
        void AddSimulationViewModel(ISimulationViewModel simulationViewModel);

        void RemoveSimulationViewModel(ISimulationViewModel simulationViewModel);

        void ResetSimulationViewModels();
    }
}
