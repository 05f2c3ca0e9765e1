using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.MenuBar
{
    /// <summary>
    /// Simulation Repository View Model
    /// </summary>
    public class RepositoryMenuViewModel
    {
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clientDataModel"></param>
        public RepositoryMenuViewModel(IClientDataModel clientDataModel)
        {
            Extensions.ThrowIfNullArgument(clientDataModel, "clientDataModel", "");
            this.clientDataModel = clientDataModel;

            // Commands are built only after the null check passes, so every command lambda can use
            // clientDataModel without a null test.
            InitializeCommands();
        }

        /// <summary>
        /// Command for creating a new simulation from a template.
        /// </summary>
        public DelegateCommand NewCommand { get; private set; }

        /// <summary>
        /// Command for triggering the OpenSimDialog function code.
        /// </summary>
        public DelegateCommand OpenCommand { get; private set; }

        /// <summary>
        /// Command for triggering the file import code.
        /// </summary>
        public DelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// Initialize Commands function.
        /// </summary>
        private void InitializeCommands()
        {
            // Creating a new simulation only raises a flag on the data model; opening the template
            // chooser is left to whatever observes ActivateSimulationTemplate.
            NewCommand = new DelegateCommand(_ => { clientDataModel.ActivateSimulationTemplate = true; });

            // Opening only asks the data access layer to list simulations; the command has no
            // parameter and never checks whether a simulation is already open.
            OpenCommand = new DelegateCommand(_ => { clientDataModel.ClientDataAccess.ListSims(); });

            ImportCommand = new DelegateCommand(parameter => { SimulationHelper.ImportSimulation(clientDataModel); });
        }
    }
}
