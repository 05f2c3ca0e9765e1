/*
 * Turns the service preferences into a connection by opening both service channels on a local
 * store folder, then lists the engineering data source's memos as notifications in the background.
 * ConnectDisconnect toggles between the connected and disconnected states. A failure during
 * listing, or a call to SetConnectionFailure, marks the manager disconnected with an error
 * message. Listeners observe the connection flags and the Notifications collection through
 * property-change and collection-change events.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using MELNOVO.IntegrationService.DataAPI.SDK;
using MELNOVO.IntegrationService.DataAPI.SDK.Models.SimulationData;
using SimCentral.Client.IUIServices.Connect;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.ObveRo.Resources;

namespace SimCentral.Client.ObveRo.Service
{
    /// <summary>
    /// Connects to the integration service at the private service location; through MELNOVO Connect, the
    /// Connect solution token ("AIS") must be stored first. Connected, it hands out the service's channels and
    /// lists the cases published to the engineering data source as notifications.
    /// </summary>
    [Export(typeof(IMelnovoConnectionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MelnovoConnectionManager : NotificationObject, IMelnovoConnectionManager
    {
        private readonly IMelnovoAddinPreferences preferences;
        private readonly IAVEVAConnect melnovoConnect;
        private bool isConnected;
        private bool hasConnectionError;
        private string connectionErrorMessage = string.Empty;

        [ImportingConstructor]
        public MelnovoConnectionManager(IMelnovoAddinPreferences preferences, IAVEVAConnect melnovoConnect)
        {
            this.preferences = preferences;
            this.melnovoConnect = melnovoConnect;
        }

        public bool IsConnected { get => isConnected; private set => SetProperty(ref isConnected, value); }

        public bool HasConnectionError { get => hasConnectionError; private set => SetProperty(ref hasConnectionError, value); }

        public string ConnectionErrorMessage { get => connectionErrorMessage; private set => SetProperty(ref connectionErrorMessage, value); }

        public ObservableCollection<IMelnovoNotification> Notifications { get; } = new ObservableCollection<IMelnovoNotification>();

        public SimulationCommunicationChannel SimulationCommunicationChannel { get; private set; }

        public GenericCommunicationChannel GenericCommunicationChannel { get; private set; }

        public void ConnectDisconnect()
        {
            // Disconnecting drops both channels and every listed notification, but it leaves any
            // previous error flag and message as they are.
            if (IsConnected)
            {
                SimulationCommunicationChannel = null;
                GenericCommunicationChannel = null;
                Notifications.Clear();
                IsConnected = false;
                return;
            }

            // The token check runs before the location check, so with Connect selected a missing
            // token is reported even when the location is also missing.
            if (preferences.ServerConnection == ServerConnectionType.MelnovoConnectWithServiceToken
                && string.IsNullOrEmpty(melnovoConnect.GetUserToken("AIS")))
            {
                throw new InvalidOperationException(ObveRoResources.SolutionTokenMissingMessage);
            }

            string location = preferences.PrivateServiceLocation;
            if (string.IsNullOrWhiteSpace(location))
            {
                throw new InvalidOperationException(ObveRoResources.ServiceLocationMissingMessage);
            }

            if (Uri.TryCreate(location, UriKind.Absolute, out var uri) && uri.IsFile)
            {
                location = uri.LocalPath;
            }

            // CreateDirectory creates the folder and any missing parents, and does nothing if it
            // already exists. If it throws, nothing has been changed yet and the manager stays
            // disconnected.
            Directory.CreateDirectory(location);
            SimulationCommunicationChannel = new SimulationCommunicationChannel(location);
            GenericCommunicationChannel = new GenericCommunicationChannel(location);
            // A successful connect clears any earlier error before it reports IsConnected.
            HasConnectionError = false;
            ConnectionErrorMessage = string.Empty;
            IsConnected = true;
            if (!string.IsNullOrEmpty(preferences.EngineeringDataSource))
            {
                // The listing is not awaited, so ConnectDisconnect returns at once. Errors are
                // caught inside LoadNotifications and surface through the connection flags.
                _ = LoadNotifications();
            }
        }

        private async Task LoadNotifications()
        {
            try
            {
                var client = (IBaseClient<SimulationDataSource>)SimulationCommunicationChannel;
                foreach (var memo in await client.GetMemos(preferences.EngineeringDataSource))
                {
                    Notifications.Add(new MelnovoNotification(client, memo));
                }
            }
            catch (Exception ex)
            {
                // A failure marks the manager disconnected but keeps the channels. The next
                // ConnectDisconnect therefore takes the connect path and replaces them.
                SetConnectionFailure(ex.Message);
                LogUtilities.LogError(ex);
            }
        }

        /// <summary>
        /// Notifications are not cleared here, so cases listed before the failure stay visible.
        /// </summary>
        public void SetConnectionFailure(string errorMessage)
        {
            IsConnected = false;
            ConnectionErrorMessage = errorMessage;
            HasConnectionError = true;
        }
    }
}
