namespace SimCentral.Client.ViewModel.ConnectionModels
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The Connection Models pane: the active simulation's connection model configurations (a port
    /// and the model chosen for it among the server's list), kept up to date by the browse monitor
    /// of the simulation's connection models while the simulation is active. A model chosen in a row
    /// goes to the server through the configuration's ConfiguredModel.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectionModelsViewModel : IxvotoViewModelBase
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IMonitoringService monitoringService;
        private ISimulation activeSimulation;

        [ImportingConstructor]
        public ConnectionModelsViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService)
        {
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
            clientDataModel.PropertyChanged += this.ClientDataModelPropertyChanged;
            this.SetSimulation(clientDataModel.ActiveSimulation);
        }

        /// <summary>
        /// The active simulation's connection model configurations (none without a simulation).
        /// </summary>
        public SimObjectCollection<ConnectionModelConfiguration> ConnectionModels => this.activeSimulation?.ConnectionModels;

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IClientDataModel.ActiveSimulation))
            {
                this.SetSimulation(this.clientDataModel.ActiveSimulation);
            }
        }

        private void SetSimulation(ISimulation simulation)
        {
            if (simulation == this.activeSimulation)
            {
                return;
            }

            if (this.activeSimulation != null)
            {
                this.monitoringService.UnsubscribeConnectionModels(this.activeSimulation);
            }

            this.activeSimulation = simulation;
            if (simulation != null)
            {
                this.monitoringService.SetupMonitorForConnectionModels(simulation);
            }

            this.OnPropertyChanged(nameof(this.ConnectionModels));
        }
    }
}
