using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Telemetry;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Factory;

namespace SimCentral.Client.ViewModel.MenuBar
{
    /// <summary>
    /// The menu bar's view model (the shell's MenuBarView takes it from the container): it makes the
    /// preferences view model of the Preference tab, and gives the mode tools their view model.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MenuBarViewModel
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IResourceManager resourceManager;
        private readonly ITelemetryService telemetryService;
        private readonly IExperimentalFeatures experimentalFeatures;

        [ImportingConstructor]
        public MenuBarViewModel(IClientDataModel clientDataModel, IResourceManager resourceManager,
            ITelemetryService telemetryService, IExperimentalFeatures experimentalFeatures, SimulationModeViewModel simulationMode)
        {
            this.clientDataModel = clientDataModel;
            this.resourceManager = resourceManager;
            this.telemetryService = telemetryService;
            this.experimentalFeatures = experimentalFeatures;
            this.SimulationMode = simulationMode;
        }

        /// <summary>The mode tools' view model: switching the active simulation's mode, solving it.</summary>
        public SimulationModeViewModel SimulationMode { get; }

        /// <summary>The preferences view model over the client's user preferences.</summary>
        public PreferencesViewModel GetPreferencesViewModel(IMessageBus messageBus)
        {
            return new PreferencesViewModel(clientDataModel.Preferences, messageBus, clientDataModel, resourceManager, telemetryService, experimentalFeatures);
        }
    }
}
