namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface IMainLayoutViewModel : System.ComponentModel.INotifyPropertyChanged
    {

        ISimulationViewModel SelectedSimViewModel { get; set; }
    }
}
