/*
 * Holds the add-in's connection and publishing settings as change-notifying properties in one
 * shared exported instance. The connection manager and the reader read these values when they
 * connect or read a case, so a change takes effect at the next connect or read.
 */
using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.ObveRo.Model;

namespace SimCentral.Client.ObveRo.Service
{
    /// <summary>
    /// The add-in's preferences for the client's session; posted data expires after a day unless set otherwise.
    /// </summary>
    [Export(typeof(IMelnovoAddinPreferences))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MelnovoAddinPreferences : NotificationObject, IMelnovoAddinPreferences
    {
        /// <summary>
        /// By default the add-in uses a private service, so no Connect token is needed until this
        /// setting is changed.
        /// </summary>
        private ServerConnectionType serverConnection = ServerConnectionType.PrivateService;
        /// <summary>
        /// While this stays empty or whitespace, ConnectDisconnect throws instead of connecting.
        /// </summary>
        private string privateServiceLocation = string.Empty;
        private string projectName = string.Empty;
        private string apsDataSource = string.Empty;
        /// <summary>
        /// While this is empty, connecting lists no notifications, and the reader has no topic to
        /// fetch case data from.
        /// </summary>
        private string engineeringDataSource = string.Empty;
        /// <summary>
        /// False by default, so an export keeps no folder of posted JSON unless this is turned on.
        /// </summary>
        private bool writeToTempOnExport;
        /// <summary>
        /// Posted data expires after one day unless the user sets another duration.
        /// </summary>
        private TimeSpan notificationExpiryDuration = TimeSpan.FromDays(1);

        public ServerConnectionType ServerConnection { get => serverConnection; set => SetProperty(ref serverConnection, value); }

        public string PrivateServiceLocation { get => privateServiceLocation; set => SetProperty(ref privateServiceLocation, value); }

        public string ProjectName { get => projectName; set => SetProperty(ref projectName, value); }

        public string APSDataSource { get => apsDataSource; set => SetProperty(ref apsDataSource, value); }

        public string EngineeringDataSource { get => engineeringDataSource; set => SetProperty(ref engineeringDataSource, value); }

        public bool WriteToTempOnExport { get => writeToTempOnExport; set => SetProperty(ref writeToTempOnExport, value); }

        public TimeSpan NotificationExpiryDuration { get => notificationExpiryDuration; set => SetProperty(ref notificationExpiryDuration, value); }
    }
}
