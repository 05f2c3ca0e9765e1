namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface IMainLayoutViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        DataServices.Interfaces.IClientDataModel ClientDataModel { get; }

        ISimulationViewModel SelectedSimViewModel { get; set; }
    }
}
