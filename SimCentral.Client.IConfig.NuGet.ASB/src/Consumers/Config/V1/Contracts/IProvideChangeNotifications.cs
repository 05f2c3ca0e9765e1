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
    public interface IProvideChangeNotifications
        : IArchestrAService
    {
        #region Request Change Monitoring

        /// <summary>
        /// Establishes a Configuration Service Subscription.  This allows the Consumer 
        /// to request monitoring of the specified Configuration Items.  Changes can 
        /// be retrieved using GetChanges.
        /// </summary>
        [OperationContract(Action = "urn:config.asb.iom:1/IProvideChangeNotifications/RequestChangeMonitoring", ReplyAction = "urn:config.asb.iom:1/IProvideChangeNotifications/RequestChangeMonitoringResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        RequestChangeMonitoringResponse RequestChangeMonitoring(RequestChangeMonitoringRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IProvideChangeNotifications/RequestChangeMonitoring", ReplyAction = "urn:config.asb.iom:1/IProvideChangeNotifications/RequestChangeMonitoringResponse")]
        System.IAsyncResult BeginRequestChangeMonitoring(RequestChangeMonitoringRequest request, System.AsyncCallback callback, object asyncState);

        RequestChangeMonitoringResponse EndRequestChangeMonitoring(System.IAsyncResult result);

        #endregion // Request Change Monitoring

        #region Get Monitored Changes

        /// <summary>
        /// Retrieves any changes since the last retrieval, or since monitoring was requested.
        /// 
        /// Note: The changes have a default retention time of <see cref="RequestChangeMonitoringResponse.ActualMinimumPollTimeout"/>.  
        /// Clients should poll at least this often, or changes may be lost.
        /// </summary>
        [OperationContract(Action = "urn:config.asb.iom:1/IProvideChangeNotifications/GetMonitoredChanges", ReplyAction = "urn:config.asb.iom:1/IProvideChangeNotifications/GetMonitoredChangesResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetMonitoredChangesResponse GetMonitoredChanges(GetMonitoredChangesRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IProvideChangeNotifications/GetMonitoredChanges", ReplyAction = "urn:config.asb.iom:1/IProvideChangeNotifications/GetMonitoredChangesResponse")]
        System.IAsyncResult BeginGetMonitoredChanges(GetMonitoredChangesRequest request, System.AsyncCallback callback, object asyncState);

        GetMonitoredChangesResponse EndGetMonitoredChanges(System.IAsyncResult result);

        #endregion // Get Monitored Changes

        #region Terminate Change Monitoring

        /// <summary>
        /// Terminates an existing subscription, releasing any allocated resources 
        /// and invalidating the subscription id.
        /// </summary>
        [OperationContract(IsOneWay = true, Action = "urn:config.asb.iom:1/IProvideChangeNotifications/TerminateChangeMonitoring")]
        [XmlSerializerFormat(SupportFaults = true)]
        void TerminateChangeMonitoring(TerminateChangeMonitoringRequest request);

        [OperationContract(IsOneWay = true, AsyncPattern = true, Action = "urn:config.asb.iom:1/IProvideChangeNotifications/TerminateChangeMonitoring")]
        System.IAsyncResult BeginTerminateChangeMonitoring(TerminateChangeMonitoringRequest request, System.AsyncCallback callback, object asyncState);

        void EndTerminateChangeMonitoring(System.IAsyncResult result);

        #endregion // Terminate Change Monitoring
    }
}
