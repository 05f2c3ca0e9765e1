/*
 * Drives the export-side notify action. A single async command sends a notification for the
 * selected simulation and snapshot through the integration writer and records whether it
 * succeeded. The command is enabled only while the connection manager is connected, a snapshot is
 * selected and the plant area is non-empty. Setting SelectedSnapshot, or any property change on
 * the active simulation's ObveRo info, re-raises CanExecuteChanged. When ActiveSimulation changes,
 * the info subscription moves from the old simulation to the new one. A failing result is logged;
 * an exception also marks the connection as failed and shows a message box.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.ObveRo.Resources;
using SimCentral.Client.ObveRo.Service;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.ObveRo.ViewModel
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export]
    public class MELNOVOExportCasesViewModel : NotificationObject
    {

        private readonly IMainLayoutViewModel mainLayoutViewModel;
        /// <summary>
        /// Backs LastNotificationWasGood; it starts false and changes only after a notify attempt
        /// returns.
        /// </summary>
        private bool lastNotificationWasGood;

        private readonly IMelnovoAddinPreferences addinPreferences;
        private readonly ISystemEnvironment sysEnv;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IDispatcherInvoke dispatcher;
        private readonly IMelnovoConnectionManager melnovoConnectionManager;
        private readonly Lazy<MelnovoRibbonTabViewModel> melnovoRibbonViewModel;
        private readonly IMelnovoIntegrationWriter melnovoIntegrationWriter;

        /// <summary>
        /// The info object that currently carries the property-change handler, or null when none is
        /// attached. It is kept so the handler can be detached from the same instance on the next
        /// switch.
        /// </summary>
        private IObveRoInfo obveRoInfo;
        private ISnapshot selectedSnapshot;
        /// <summary>
        /// The simulation seen at the last ActiveSimulation change; it is null until the first
        /// change arrives.
        /// </summary>
        private ISimulation activeSimulation;

        [ImportingConstructor]
        public MELNOVOExportCasesViewModel(IClientDataModel clientDataModel, IMainLayoutViewModel mainLayoutViewModel, IDispatcherInvoke dispatcher, IMelnovoAddinPreferences addinPreferences, ISystemEnvironment sysEnv, IDisplayMessageService messageService, IMelnovoConnectionManager melnovoConnectionManager, IMelnovoIntegrationWriter melnovoIntegrationWriter, Lazy<MelnovoRibbonTabViewModel> melnovoRibbonViewModel)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            mainLayoutViewModel.ThrowIfNullArgument(nameof(mainLayoutViewModel));
            dispatcher.ThrowIfNullArgument(nameof(dispatcher));
            addinPreferences.ThrowIfNullArgument(nameof(addinPreferences));
            melnovoConnectionManager.ThrowIfNullArgument(nameof(melnovoConnectionManager));
            melnovoIntegrationWriter.ThrowIfNullArgument(nameof(melnovoIntegrationWriter));
            melnovoRibbonViewModel.ThrowIfNullArgument(nameof(melnovoRibbonViewModel));

            this.sysEnv = sysEnv;

            ClientDataModel = clientDataModel;
            this.mainLayoutViewModel = mainLayoutViewModel;
            this.dispatcher = dispatcher;
            this.addinPreferences = addinPreferences;
            this.displayMessageService = messageService;
            this.melnovoConnectionManager = melnovoConnectionManager;
            this.melnovoIntegrationWriter = melnovoIntegrationWriter;
            this.melnovoRibbonViewModel = melnovoRibbonViewModel;
            

            // The info handler is attached only when ActiveSimulation later changes, not for a
            // simulation that is already active when this runs.
            ClientDataModel.PropertyChanged += ClientDataModelPropertyChanged;

            // Can-execute needs all three conditions together. For example, connected with a
            // snapshot chosen but PlantArea "" leaves the command disabled.
            NotifySimulationCompletedCommand = new AsyncRelayCommand(dispatcher, NotifySimulationCompleted, () => Task.FromResult(melnovoConnectionManager.IsConnected && SelectedSnapshot != null && !string.IsNullOrEmpty(PlantArea)));
        }

        public IClientDataModel ClientDataModel { get; }

        public IAsyncCommand NotifySimulationCompletedCommand { get; }



        /// <summary>
        /// Picking a snapshot re-evaluates whether notify can run.
        /// </summary>
        public ISnapshot SelectedSnapshot
        {
            get => selectedSnapshot;
            set
            {
                selectedSnapshot = value;
                ((AsyncRelayCommand)NotifySimulationCompletedCommand).RaiseCanExecuteChanged();
            }
        }


        /// <summary>
        /// Collapses a missing simulation or missing info to an empty string, which keeps the
        /// notify command disabled.
        /// </summary>
        public string PlantArea => mainLayoutViewModel.ClientDataModel.ActiveSimulation?.GetObveRoInfo()?.PlantArea ?? string.Empty;
        
        public bool LastNotificationWasGood
        {
            get => lastNotificationWasGood;
            // Raises change notification on every assignment, even when the value is unchanged.
            private set
            {
                lastNotificationWasGood = value;
                OnPropertyChanged(nameof(LastNotificationWasGood));
            }
        }

        public async Task NotifySimulationCompleted()
        {
            string errorMessage;
            // Runs outside the try, so an exception from synchronizing the canvas reaches the
            // command instead of the catch below. It is awaited first so the document is
            // synchronized before the writer reads the simulation.
            await mainLayoutViewModel.SelectedSimViewModel.CanvasTemplate.SynchronizeDocument();
            try
            {
                var result = await melnovoIntegrationWriter.Notify(mainLayoutViewModel.SelectedSimViewModel.RelatedSimulation, SelectedSnapshot);

                // The writer returns an error text; null or empty means success. A non-empty
                // result is only logged, with no message box and no connection failure.
                LastNotificationWasGood = string.IsNullOrEmpty(result);

                if (!LastNotificationWasGood)
                {
                    LogUtilities.LogError("Could not send notification : {0}", result);
                }
            }
            catch (Exception ex)
            {
                // Message format is the export error resource, a space, a newline, then the
                // exception message.
                errorMessage = string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}", ObveRoResources.ExportExceptionMessage, Environment.NewLine, ex.Message);
                // The connection failure and the message box go through the dispatcher and are
                // awaited before logging; LastNotificationWasGood keeps its previous value on this
                // path.
                await dispatcher.ExecuteAsync(() =>
                {
                    melnovoConnectionManager.SetConnectionFailure(errorMessage);
                    displayMessageService.DisplayMessage(errorMessage, ObveRoResources.ExportExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                });
                LogUtilities.LogError(ex.ToString());
            }
        }

        private void ClientDataModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ClientDataModel.ActiveSimulation))
            {
                // Unsubscribe runs before the field is replaced, so the old simulation's info
                // stops re-raising can-execute.
                UnSubscribe(activeSimulation);
                activeSimulation = ClientDataModel.ActiveSimulation;
                Subscribe(activeSimulation);
            }
        }

        private void Subscribe(ISimulation sim)
        {
            if (sim != null)
            {
                // Caches the info instance so that UnSubscribe detaches the handler from this same
                // object.
                obveRoInfo = sim.GetObveRoInfo();
                obveRoInfo.PropertyChanged += GenericModelPropertyChanged;
            }
        }

        /// <summary>
        /// Ignores its argument and detaches whatever info object is cached, then clears the cache.
        /// </summary>
        private void UnSubscribe(ISimulation sim)
        {
            if (obveRoInfo != null)
            {
                obveRoInfo.PropertyChanged -= GenericModelPropertyChanged;
                obveRoInfo = null;
            }
        }

        /// <summary>
        /// Any info property change, such as PlantArea, re-evaluates whether notify can run.
        /// </summary>
        private void GenericModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ((AsyncRelayCommand)NotifySimulationCompletedCommand).RaiseCanExecuteChanged();
        }
    }
}
