/*
 * One shared view model sits behind all three data set ribbon groups, because the export is Shared
 * and each view imports it. It exposes one command that opens the external data manager pane,
 * enabled only while a simulation is active. It also turns ActiveSimulation changes on the client
 * data model into HasOpenFlowsheet notifications for bindings.
 */
namespace SimCentral.Client.DataConnector.ViewModel
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.UILayout;

    /// <summary>
    /// Container ViewModel for DataSets tags manager ribbon group.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DataSetRibbonGroupViewModel : IxvotoViewModelBase
    {
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;
        private readonly IClientDataModel clientDataModel;

        [ImportingConstructor]
        public DataSetRibbonGroupViewModel(ISharedPaneManagerServices sharedPaneManagerServices, IClientDataModel clientDataModel)
        {
            // Validation of Arguments
            sharedPaneManagerServices.ThrowIfNullArgument(nameof(sharedPaneManagerServices), string.Empty);
            // Both services are required: a null argument throws here, before the event is hooked
            // or commands are built.
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel), string.Empty);

            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.clientDataModel = clientDataModel;
            // The handler ignores every property except ActiveSimulation.
            this.clientDataModel.PropertyChanged += this.ClientDataModelPropertyChanged;

            // Commands are built last, so their delegates see fields that are already set.
            this.InitializeCommands();
        }

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // HasOpenFlowsheet is computed, so its change must be raised by hand whenever the
            // simulation it reads changes.
            if (e.PropertyName == "ActiveSimulation")
            {
                this.OnPropertyChanged("HasOpenFlowsheet");
            }
        }

        public ICommand OpenDataSetManagerCommand { get; private set; }

        public bool HasOpenFlowsheet
        {
            get
            {
                // True whenever any simulation is active, whatever its content.
                return this.clientDataModel.ActiveSimulation != null;
            }
        }

        private void InitializeCommands()
        {
            // The can-execute predicate reads HasOpenFlowsheet each time it is queried, so the
            // command is disabled while ActiveSimulation is null.
            this.OpenDataSetManagerCommand = new DelegateCommand(() =>
            {
                this.sharedPaneManagerServices.ShowPane("ExternalDataManagerView");
            },
            () => this.HasOpenFlowsheet);
        }
    }
}
