using System.CodeDom.Compiler;
using System.ServiceModel;
using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    /// <summary>
    /// Allows external applications to monitor changes in configurations
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "urn:config.asb.iom:1")]
    public interface IProvidePersistentChangeNotifications
        : IArchestrAService
    {
        #region Request Persistent Change Monitoring

        /// <summary>
        /// Establishes a Configuration Service Persistent Subscription.  This allows the Consumer 
        /// to request monitoring of the specified Configuration Items.  Changes can 
        /// be retrieved using streaming GetChanges.
        /// </summary>
        [OperationContract(Action = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/RequestPersistentChangeMonitoring", ReplyAction = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/RequestPersistentChangeMonitoringResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        RequestPersistentChangeMonitoringResponse RequestPersistentChangeMonitoring(RequestPersistentChangeMonitoringRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/RequestPersistentChangeMonitoring", ReplyAction = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/RequestPersistentChangeMonitoringResponse")]
        System.IAsyncResult BeginRequestPersistentChangeMonitoring(RequestPersistentChangeMonitoringRequest request, System.AsyncCallback callback, object asyncState);

        RequestPersistentChangeMonitoringResponse EndRequestPersistentChangeMonitoring(System.IAsyncResult result);

        #endregion // Request Persistent Change Monitoring

        #region Get Monitored Changes

        /// <summary>
        /// Retrieves any changes since the last retrieval, or since monitoring was requested.
        /// 
        /// Note: The changes have a default retention time of <see cref="RequestPersistentChangeMonitoringResponse.ActualMinimumPollTimeout"/>.  
        /// Clients should poll at least this often, or changes may be lost.
        /// </summary>
        [OperationContract(Action = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/GetMonitoredChanges", ReplyAction = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/GetMonitoredChangesResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetMonitoredChangesResponse GetMonitoredChanges(GetMonitoredChangesRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/GetMonitoredChanges", ReplyAction = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/GetMonitoredChangesResponse")]
        System.IAsyncResult BeginGetMonitoredChanges(GetMonitoredChangesRequest request, System.AsyncCallback callback, object asyncState);

        GetMonitoredChangesResponse EndGetMonitoredChanges(System.IAsyncResult result);

        #endregion // Get Monitored Changes

        #region Free Monitored Changes

        /// <summary>
        /// Frees any resources that were allocated for the identified monitored changes batch.
        /// 
        /// Typically, this operation is called after the consumer has retrieved and successfully
        /// handled the monitored changes.
        /// </summary>
        [OperationContract(Action = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/FreeMonitoredChangesBatch", ReplyAction = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/FreeMonitoredChangesBatchResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        FreeMonitoredChangesBatchResponse FreeMonitoredChangesBatch(FreeMonitoredChangesBatchRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/FreeMonitoredChangesBatch", ReplyAction = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/FreeMonitoredChangesBatchResponse")]
        System.IAsyncResult BeginFreeMonitoredChangesBatch(FreeMonitoredChangesBatchRequest request, System.AsyncCallback callback, object asyncState);

        FreeMonitoredChangesBatchResponse EndFreeMonitoredChangesBatch(System.IAsyncResult result);

        #endregion

        #region Terminate Change Monitoring

        /// <summary>
        /// Terminates an existing subscription, releasing any allocated resources 
        /// and invalidating the subscription id.
        /// </summary>
        [OperationContract(IsOneWay = true, Action = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/TerminateChangeMonitoring")]
        [XmlSerializerFormat(SupportFaults = true)]
        void TerminateChangeMonitoring(TerminateChangeMonitoringRequest request);

        [OperationContract(IsOneWay = true, AsyncPattern = true, Action = "urn:config.asb.iom:1/IProvidePersistentChangeNotifications/TerminateChangeMonitoring")]
        System.IAsyncResult BeginTerminateChangeMonitoring(TerminateChangeMonitoringRequest request, System.AsyncCallback callback, object asyncState);

        void EndTerminateChangeMonitoring(System.IAsyncResult result);

        #endregion // Terminate Change Monitoring
    }
}
