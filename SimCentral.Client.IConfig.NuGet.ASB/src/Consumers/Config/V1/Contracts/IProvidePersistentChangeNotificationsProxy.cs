using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    /// <summary>
    /// Persistent variant: each Get returns a batch id that must be freed once handled, and a new
    /// subscription can resume from lastChangesReceivedAt.
    /// </summary>
    public interface IProvidePersistentChangeNotificationsProxy : IArchestrAServiceProxy
    {
        #region RequestPersistentChangeMonitoring

        /// <summary>
        /// Establishes a Configuration Service Persistent Subscription.  This allows the Consumer 
        /// to request monitoring of the specified Configuration Items.  Changes can 
        /// be retrieved using streaming GetChanges.
        /// </summary>
        /// <param name="requestedMinimumPollTimeout">Specifies the minimum hint for when the consumer would like to poll for changes.</param>
        /// <param name="subscriptionId">PropertyType - GUID.  Context provided with Get and Terminate calls.</param>
        /// <param name="actualMinimumPollTimeout">Specifies the minimum hint for when the consumer should poll for changes.</param>
        ArchestrAResult RequestPersistentChangeMonitoring(string securityToken,
                                                          MonitoredConfigurationItemCollection itemsToMonitor,
                                                          System.TimeSpan requestedMinimumPollTimeout,
                                                          System.DateTime lastChangesReceivedAt,
                                                          string locale,
                                                          out System.Guid subscriptionId,
                                                          out System.TimeSpan actualMinimumPollTimeout);
        /// <summary>
        /// lastChangesReceivedAt is sent so a resubscribing consumer can state where its previous
        /// stream stopped.
        /// </summary>
        System.IAsyncResult BeginRequestPersistentChangeMonitoring(string securityToken,
                                                                   MonitoredConfigurationItemCollection itemsToMonitor,
                                                                   System.TimeSpan requestedMinimumPollTimeout,
                                                                   System.DateTime lastChangesReceivedAt,
                                                                   string locale,
                                                                   System.AsyncCallback callback,
                                                                   object asyncState);
        /// <summary>
        /// The same out values as the non-persistent request; the subscription id is needed for
        /// Get, Free and Terminate.
        /// </summary>
        ArchestrAResult EndRequestPersistentChangeMonitoring(System.IAsyncResult result,
                                                             out System.Guid subscriptionId,
                                                             out System.TimeSpan actualMinimumPollTimeout);

        #endregion // RequestPersistentChangeMonitoring

        #region GetMonitoredChanges
        /// <summary>
        /// Retrieves any changes since the last retrieval, or since monitoring was requested.
        /// 
        /// Note: The changes have a default retention time of <see cref="RequestPersistentChangeMonitoringResponse.ActualMinimumPollTimeout"/>.  
        /// Clients should poll at least this often, or changes may be lost.
        /// </summary>
        ArchestrAResult GetMonitoredChanges(string securityToken,
                                            System.Guid subscriptionId,
                                            string locale,
                                            out System.Guid batchId,
                                            out MonitoredConfigurationItemChangeCollection changes);
        /// <summary>
        /// The batch id comes back with the changes in EndGetMonitoredChanges and is needed later
        /// by FreeMonitoredChangesBatch.
        /// </summary>
        System.IAsyncResult BeginGetMonitoredChanges(string securityToken,
                                                     System.Guid subscriptionId,
                                                     string locale,
                                                     System.AsyncCallback callback,
                                                     object asyncState);
        /// <summary>
        /// Handle the changes before freeing batchId; freeing first releases the server's copy of
        /// that batch.
        /// </summary>
        ArchestrAResult EndGetMonitoredChanges(System.IAsyncResult result,
                                               out System.Guid batchId,
                                               out MonitoredConfigurationItemChangeCollection changes);

        #endregion // GetMonitoredChanges

        #region FreeMonitoredChangesBatch

        /// <summary>
        /// Frees any resources that were allocated for the identified monitored changes batch.
        /// 
        /// Typically, this operation is called after the consumer has retrieved and successfully
        /// handled the monitored changes.
        /// </summary>
        ArchestrAResult FreeMonitoredChangesBatch(string securityToken,
                                                  System.Guid subscriptionId,
                                                  System.Guid batchId);
        /// <summary>
        /// Needs both the subscription id and the batch id returned by the matching Get.
        /// </summary>
        System.IAsyncResult BeginFreeMonitoredChangesBatch(string securityToken,
                                                           System.Guid subscriptionId,
                                                           System.Guid batchId,
                                                           System.AsyncCallback callback,
                                                           object asyncState);
        /// <summary>
        /// Unlike Terminate, Free returns an ArchestrAResult, so a failed release can be detected.
        /// </summary>
        ArchestrAResult EndFreeMonitoredChangesBatch(System.IAsyncResult result);

        #endregion // FreeMonitoredChangesBatch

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
