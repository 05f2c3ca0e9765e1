using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    /// <summary>
    /// Proxy-friendly form of IProvideChangeNotifications that takes plain parameters and returns
    /// ArchestrAResult plus out values, instead of the request and response messages.
    /// </summary>
    public interface IProvideChangeNotificationsProxy : IArchestrAServiceProxy
    {
        #region RequestChangeMonitoring

        /// <summary>
        /// Establishes a Configuration Service Subscription.  This allows the Consumer 
        /// to request monitoring of the specified Configuration Items.  Changes can 
        /// be retrieved using GetChanges.
        /// </summary>
        /// <param name="requestedMinimumPollTimeout">Specifies the minimum hint for when the consumer would like to poll for changes.</param>
        /// <param name="subscriptionId">PropertyType - GUID.  Context provided with Get and Terminate calls.</param>
        /// <param name="actualMinimumPollTimeout">Specifies the minimum hint for when the consumer should poll for changes.</param>
        ArchestrAResult RequestChangeMonitoring(string securityToken,
                                                MonitoredConfigurationItemCollection itemsToMonitor,
                                                System.TimeSpan requestedMinimumPollTimeout,
                                                string locale,
                                                out System.Guid subscriptionId,
                                                out System.TimeSpan actualMinimumPollTimeout);
        /// <summary>
        /// The subscription id and the granted poll timeout come back only through
        /// EndRequestChangeMonitoring.
        /// </summary>
        System.IAsyncResult BeginRequestChangeMonitoring(string securityToken,
                                                         MonitoredConfigurationItemCollection itemsToMonitor,
                                                         System.TimeSpan requestedMinimumPollTimeout,
                                                         string locale,
                                                         System.AsyncCallback callback,
                                                         object asyncState);
        /// <summary>
        /// actualMinimumPollTimeout may differ from the requested value; poll on the returned
        /// value, since changes older than it can be dropped.
        /// </summary>
        ArchestrAResult EndRequestChangeMonitoring(System.IAsyncResult result,
                                                   out System.Guid subscriptionId,
                                                   out System.TimeSpan actualMinimumPollTimeout);

        #endregion // RequestChangeMonitoring

        #region GetMonitoredChanges
        /// <summary>
        /// Retrieves any changes since the last retrieval, or since monitoring was requested.
        /// 
        /// Note: The changes have a default retention time of <see cref="RequestChangeMonitoringResponse.ActualMinimumPollTimeout"/>.  
        /// Clients should poll at least this often, or changes may be lost.
        /// </summary>
        ArchestrAResult GetMonitoredChanges(string securityToken,
                                            System.Guid subscriptionId,
                                            string locale,
                                            out MonitoredConfigurationItemChangeCollection changes);
        /// <summary>
        /// Each call returns the changes since the previous retrieval, so a call whose result is
        /// lost also loses those changes.
        /// </summary>
        System.IAsyncResult BeginGetMonitoredChanges(string securityToken,
                                                     System.Guid subscriptionId,
                                                     string locale,
                                                     System.AsyncCallback callback,
                                                     object asyncState);
        /// <summary>
        /// changes holds only what accumulated since the previous Get on this subscription.
        /// </summary>
        ArchestrAResult EndGetMonitoredChanges(System.IAsyncResult result,
                                               out MonitoredConfigurationItemChangeCollection changes);

        #endregion // GetMonitoredChanges

        #region TerminateChangeMonitoring

        /// <summary>
        /// Terminates an existing subscription, releasing any allocated resources 
        /// and invalidating the subscription id.
        /// </summary>
        void TerminateChangeMonitoring(string securityToken,
                                       System.Guid subscriptionId);

        /// <summary>
        /// Terminates an existing subscription, releasing any allocated resources 
        /// and invalidating the subscription id.
        /// </summary>
        System.IAsyncResult BeginTerminateChangeMonitoring(string securityToken,
                                                           System.Guid subscriptionId,
                                                           System.AsyncCallback callback,
                                                           object asyncState);

        /// <summary>
        /// Terminates an existing subscription, releasing any allocated resources 
        /// and invalidating the subscription id.
        /// </summary>
        void EndTerminateChangeMonitoring(System.IAsyncResult result);

        #endregion // TerminateChangeMonitoring
    }
}
