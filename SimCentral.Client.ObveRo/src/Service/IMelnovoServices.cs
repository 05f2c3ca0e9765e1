using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using MELNOVO.IntegrationService.DataAPI.SDK;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ObveRo.Model;

namespace SimCentral.Client.ObveRo.Service
{
    /// <summary>
    /// The add-in's preferences (<see cref="MelnovoAddinPreferences"/>).
    /// </summary>
    public interface IMelnovoAddinPreferences : INotifyPropertyChanged
    {
        ServerConnectionType ServerConnection { get; set; }

        /// <summary>Gets or sets where the private integration service is (its store folder here).</summary>
        string PrivateServiceLocation { get; set; }

        string ProjectName { get; set; }

        /// <summary>Gets or sets the topic the simulation data is published to.</summary>
        string APSDataSource { get; set; }

        /// <summary>Gets or sets the topic the cases to import come from.</summary>
        string EngineeringDataSource { get; set; }

        /// <summary>Gets or sets whether an export keeps its folder, with the posted data as JSON files.</summary>
        bool WriteToTempOnExport { get; set; }

        /// <summary>Gets or sets how long posted data stays at the service.</summary>
        TimeSpan NotificationExpiryDuration { get; set; }
    }

    /// <summary>
    /// The connection to the integration service and the notifications (cases to import) it gives.
    /// </summary>
    public interface IMelnovoConnectionManager : INotifyPropertyChanged
    {
        bool IsConnected { get; }

        bool HasConnectionError { get; }

        string ConnectionErrorMessage { get; }

        ObservableCollection<IMelnovoNotification> Notifications { get; }

        SimulationCommunicationChannel SimulationCommunicationChannel { get; }

        GenericCommunicationChannel GenericCommunicationChannel { get; }

        /// <summary>Connects when disconnected, disconnects when connected.</summary>
        void ConnectDisconnect();

        /// <summary>Marks the connection as failed with the message.</summary>
        void SetConnectionFailure(string errorMessage);
    }

    /// <summary>
    /// A case published for a simulation or plant area, to be read into the simulation.
    /// </summary>
    public interface IMelnovoNotification
    {
        string Id { get; }

        string CaseName { get; }

        string SimulationName { get; }

        /// <summary>Gets the plant area, or "UpdateAll" for a case that updates every model.</summary>
        string Scope { get; }

        DateTime Date { get; }

        /// <summary>Gets the models the case updates.</summary>
        IReadOnlyList<(string Name, string Type)> UpdatedModels { get; }

        /// <summary>Gets a task that ends once the notification is acknowledged.</summary>
        Task AcknowledgedTask { get; }

        Task Acknowledge();

        Task Delete(string dataSource);
    }

    /// <summary>
    /// Reads a published case into a simulation.
    /// </summary>
    public interface IMelnovoIntegrationReader
    {
        /// <summary>
        /// Reads the case's data and sends it to the server for the simulation; only the updated models'
        /// data, or all of it when they are null.
        /// </summary>
        Task GetAndSendCaseDataToServer(ISimulation simulation, string caseName, string id, IReadOnlyList<(string Name, string Type)> updatedModels);
    }

    /// <summary>
    /// Publishes a simulation's snapshot to the integration service (<see cref="MelnovoIntegrationWriter"/>).
    /// </summary>
    public interface IMelnovoIntegrationWriter
    {
        Task<string> Notify(ISimulation simulation, ISnapshot snapshot);
    }
}
