/*
 * Lists pending notifications for the active simulation and imports the selected one. Objects
 * filters the connection manager's shared notification collection by plant area, or by simulation
 * name when the plant area is empty. Objects and CasesAvailable are re-raised when that collection
 * changes, when ActiveSimulation changes, and, through the DependsOn mapping, when the info's
 * PlantArea changes. The read command runs while connected with an unacknowledged selection: it
 * sends the case data to the server, then acknowledges, deletes and removes the notification.
 * Switching to a simulation with another name clears the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.ObveRo.Resources;
using SimCentral.Client.ObveRo.Service;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.ObveRo.ViewModel
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MELNOVOImportCasesViewModel : NotificationObjectMapper
    {
        /// <summary>
        /// Computed once for this type and shared by all instances; every info property change is
        /// passed with it to MappedPropertyChanged.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping = GetPropertiesMapping<MELNOVOImportCasesViewModel>();

        private readonly IClientDataModel clientDataModel;
        private readonly IMelnovoIntegrationReader integrationReader;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IDispatcherInvoke dispatcher;
        private readonly Lazy<MelnovoRibbonTabViewModel> melnovoRibbonViewModel;
        private readonly IMelnovoConnectionManager melnovoConnectionManager;
        private readonly IMelnovoAddinPreferences melnovoPreferences;

        /// <summary>
        /// The active simulation's info that currently carries the mapping handler, or null when
        /// there is none.
        /// </summary>
        private IObveRoInfo obveRoInfo;
        private IMelnovoNotification selectedObject;

        [ImportingConstructor]
        public MELNOVOImportCasesViewModel(IClientDataModel clientDataModel, IMelnovoIntegrationReader integrationReader, IDisplayMessageService displayMessageService, IDispatcherInvoke dispatcher, Lazy<MelnovoRibbonTabViewModel> melnovoRibbonViewModel, IMelnovoConnectionManager melnovoConnectionManager, IMelnovoAddinPreferences addinPreferences)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            integrationReader.ThrowIfNullArgument(nameof(integrationReader));
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));
            dispatcher.ThrowIfNullArgument(nameof(dispatcher));
            melnovoRibbonViewModel.ThrowIfNullArgument(nameof(melnovoRibbonViewModel));
            melnovoConnectionManager.ThrowIfNullArgument(nameof(melnovoConnectionManager));
            addinPreferences.ThrowIfNullArgument(nameof(addinPreferences));


            this.clientDataModel = clientDataModel;
            this.integrationReader = integrationReader;
            this.displayMessageService = displayMessageService;
            this.dispatcher = dispatcher;
            this.melnovoRibbonViewModel = melnovoRibbonViewModel;
            this.melnovoConnectionManager = melnovoConnectionManager;
            melnovoPreferences = addinPreferences;


            // Both handlers listen to the same event and run in registration order. The info
            // subscription is swapped first, then the list is refreshed and a stale selection is
            // cleared.
            this.clientDataModel.PropertyChanged += ClientDataModelPropertyChanged;
            this.clientDataModel.PropertyChanged += this.OnClientDataModelOnPropertyChanged;
            // Any add or remove in the shared collection refreshes Objects and CasesAvailable,
            // including the removal done after a successful read.
            this.melnovoConnectionManager.Notifications.CollectionChanged += NotifyCaseChanged;

            // Once the selected notification's AcknowledgedTask has completed, the command stays
            // disabled for it, even while connected.
            MelnovoReadValuesCommand = new AsyncRelayCommand(dispatcher, TriggerMelnovoReadValues,
                () => Task.FromResult(melnovoConnectionManager.IsConnected && SelectedObject != null && !SelectedObject.AcknowledgedTask.IsCompleted));

        }

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(clientDataModel.ActiveSimulation))
            {
                // The old info is detached before the new one is attached; otherwise the previous
                // simulation's PlantArea changes would still refresh this list.
                if (obveRoInfo != null)
                {
                    obveRoInfo.PropertyChanged -= GenericModelPropertyChanged;
                    obveRoInfo = null;
                }

                if (clientDataModel.ActiveSimulation != null)
                {
                    obveRoInfo = clientDataModel.ActiveSimulation.GetObveRoInfo();
                    obveRoInfo.PropertyChanged += GenericModelPropertyChanged;
                }
            }
        }

        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
        }
        
        public IAsyncCommand MelnovoReadValuesCommand { get; }

        /// <summary>
        /// Picking a case re-evaluates whether it can be read.
        /// </summary>
        public IMelnovoNotification SelectedObject
        {
            get => selectedObject;
            set
            {
                selectedObject = value;
                ((AsyncRelayCommand)MelnovoReadValuesCommand).RaiseCanExecuteChanged();
            }
        }

        [DependsOn(nameof(IObveRoInfo.PlantArea))]
        public IEnumerable<IMelnovoNotification> Objects
        {
            get
            {
                // With no active simulation the list is empty, so CasesAvailable is false.
                if (clientDataModel.ActiveSimulation != null && clientDataModel.ActiveSimulation != null)
                {
                    var plantArea = clientDataModel.ActiveSimulation.GetObveRoInfo().PlantArea;
                    // With no plant area, matching falls back to an ordinal, case-sensitive
                    // comparison of the notification's SimulationName with the active simulation's
                    // SimName.
                    if (string.IsNullOrEmpty(plantArea))
                    {
                        return melnovoConnectionManager.Notifications.Where(e => string.Equals(e.SimulationName, clientDataModel.ActiveSimulation.SimName, StringComparison.Ordinal));
                    }

                    // For a plant area "Area1", only notifications whose Scope is exactly "Area1"
                    // are listed. The Where query is deferred, so each enumeration filters the
                    // live collection again.
                    return melnovoConnectionManager.Notifications.Where(e => string.Equals(e.Scope, plantArea, StringComparison.Ordinal));
                }

                return Array.Empty<IMelnovoNotification>();
            }
        }

        [DependsOn(nameof(IObveRoInfo.PlantArea))]
        public bool CasesAvailable => Objects.Any();

        /// <summary>
        /// Takes EventArgs so that the same method can serve both the collection-changed and the
        /// property-changed subscriptions.
        /// </summary>
        private void NotifyCaseChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Objects));
            OnPropertyChanged(nameof(CasesAvailable));
        }

        private void OnClientDataModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "ActiveSimulation")
            {
                NotifyCaseChanged(sender, args);
                if (SelectedObject != null)
                {
                    // The selection is dropped when no simulation is active or its SimName differs
                    // from the notification's SimulationName. The setter re-raises can-execute,
                    // and the explicit notification updates bindings.
                    if (clientDataModel.ActiveSimulation == null || clientDataModel.ActiveSimulation.SimName != SelectedObject.SimulationName)
                    {
                        SelectedObject = null;
                        OnPropertyChanged(nameof(SelectedObject));
                    }
                }
            }
        }

        /// <summary>
        /// The steps run in order: read, acknowledge, delete from the engineering data source,
        /// remove locally. If any step throws, the later steps are skipped and the notification
        /// stays listed. The notification is captured first, so the acknowledge, delete and remove
        /// steps act on the same item even if the selection changes during the awaits.
        /// </summary>
        private async Task TriggerMelnovoReadValues()
        {
            try
            {
                var notification = SelectedObject;
                await MelnovoReadValues();
                await notification.Acknowledge();
                await notification.Delete(melnovoPreferences.EngineeringDataSource);
                melnovoConnectionManager.Notifications.Remove(notification);

            }
            catch (Exception ex)
            {
                // The formatted text goes only to the connection failure. The user sees the
                // generic import message, and the failure is recorded directly rather than through
                // the dispatcher.
                var errorMessage = string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}", ObveRoResources.ExportExceptionMessage, Environment.NewLine, ex.Message);
                melnovoConnectionManager.SetConnectionFailure(errorMessage);
                dispatcher.Execute(() =>
                {
                    displayMessageService.DisplayMessage(ObveRoResources.ImportGenericExceptionMessage, ObveRoResources.ImportExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Hand);

                });

                LogUtilities.LogError(ex);
            }
        }

        private async Task MelnovoReadValues()
        {
            var notification = SelectedObject;
            // A notification scoped "UpdateAll" passes null in place of the model list; any other
            // scope passes its UpdatedModels.
            if (notification.Scope == "UpdateAll")
            {
                await integrationReader.GetAndSendCaseDataToServer(clientDataModel.ActiveSimulation, notification.CaseName, notification.Id, null);
            }
            else
            {
                await integrationReader.GetAndSendCaseDataToServer(clientDataModel.ActiveSimulation, notification.CaseName, notification.Id, notification?.UpdatedModels);
            }
        }
    }
}
