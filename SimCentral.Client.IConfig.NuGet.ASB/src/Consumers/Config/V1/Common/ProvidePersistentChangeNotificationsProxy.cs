namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common {
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;
    using System;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    
    
    /// <summary>
    ///Client for the ArchestrA Config Change Notification SOAP Service.  Change notifications are based on a
    ///    polling mechanism.<br />
    ///<br />
    ///Localization: Culture Info is passed to Service at time of Request
    ///</summary>
    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ProvidePersistentChangeNotificationsProxy : ArchestrAServiceProxyBase, IProvidePersistentChangeNotificationsProxy {
        public ProvidePersistentChangeNotificationsProxy() : 
                base(typeof(ProvidePersistentChangeNotificationsChannelProxy)) {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="solutionName">"ArchestrA.ASB.SimCentral"</param>
        /// <param name="securityToken">Token for the user in this application.</param>
        /// <param name="cryptographicConfiguration">Configuration data for how message content should be generated/protected.  If null, contents 
        ///  will be unencoded and unencrypted.</param>
        public ProvidePersistentChangeNotificationsProxy(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration) : 
                base(typeof(ProvidePersistentChangeNotificationsChannelProxy), solutionName, securityToken, cryptographicConfiguration) {
        }
        
        public ProvidePersistentChangeNotificationsProxy(ProvidePersistentChangeNotificationsChannelProxy innerProxy) : 
                base(innerProxy) {
        }
        
        public ProvidePersistentChangeNotificationsProxy(string endpointConfigurationName, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ProvidePersistentChangeNotificationsChannelProxy), endpointConfigurationName, solutionName, securityToken, cryptographicConfiguration) {
        }
        
        public ProvidePersistentChangeNotificationsProxy(string endpointConfigurationName, string remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ProvidePersistentChangeNotificationsChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration) {
        }
        
        public ProvidePersistentChangeNotificationsProxy(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ProvidePersistentChangeNotificationsChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration) {
        }
        
        public ProvidePersistentChangeNotificationsProxy(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ProvidePersistentChangeNotificationsChannelProxy), binding, remoteAddress, solutionName, securityToken, cryptographicConfiguration) {
        }
        
        public ProvidePersistentChangeNotificationsChannelProxy InnerProxy {
            get {
                object oProxy = this.innerProxyField;
                return oProxy as ProvidePersistentChangeNotificationsChannelProxy;
            }
        }
        
        public ArchestrAResult RequestPersistentChangeMonitoring(string securityToken, MonitoredConfigurationItemCollection itemsToMonitor, System.TimeSpan requestedMinimumPollTimeout, System.DateTime lastChangesReceivedAt, string locale, out System.Guid subscriptionId, out System.TimeSpan actualMinimumPollTimeout) {
            ArchestrAResult returnValue = ArchestrAResult.Create(null);
            System.Guid subscriptionId1 = default(System.Guid);
            System.TimeSpan actualMinimumPollTimeout1 = default(System.TimeSpan);
            returnValue.Concatenate(this.InnerProxy.RequestPersistentChangeMonitoring(securityToken, itemsToMonitor, requestedMinimumPollTimeout, lastChangesReceivedAt, locale, out subscriptionId1, out actualMinimumPollTimeout1));
            subscriptionId = subscriptionId1;
            actualMinimumPollTimeout = actualMinimumPollTimeout1;
            return returnValue;
        }
        
        public System.IAsyncResult BeginRequestPersistentChangeMonitoring(string securityToken, MonitoredConfigurationItemCollection itemsToMonitor, System.TimeSpan requestedMinimumPollTimeout, System.DateTime lastChangesReceivedAt, string locale, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxy.BeginRequestPersistentChangeMonitoring(securityToken, itemsToMonitor, requestedMinimumPollTimeout, lastChangesReceivedAt, locale, callback, asyncState);
        }
        
        public ArchestrAResult EndRequestPersistentChangeMonitoring(System.IAsyncResult result, out System.Guid subscriptionId, out System.TimeSpan actualMinimumPollTimeout) {
            ArchestrAResult returnValue = ArchestrAResult.Create(null);
            System.Guid subscriptionId1 = default(System.Guid);
            System.TimeSpan actualMinimumPollTimeout1 = default(System.TimeSpan);
            returnValue.Concatenate(this.InnerProxy.EndRequestPersistentChangeMonitoring(result, out subscriptionId1, out actualMinimumPollTimeout1));
            subscriptionId = subscriptionId1;
            actualMinimumPollTimeout = actualMinimumPollTimeout1;
            return returnValue;
        }
        
        public ArchestrAResult GetMonitoredChanges(string securityToken, System.Guid subscriptionId, string locale, out System.Guid batchId, out MonitoredConfigurationItemChangeCollection changes) {
            ArchestrAResult returnValue = ArchestrAResult.Create(null);
            System.Guid batchId1 = default(System.Guid);
            MonitoredConfigurationItemChangeCollection changes1 = default(MonitoredConfigurationItemChangeCollection);
            returnValue.Concatenate(this.InnerProxy.GetMonitoredChanges(securityToken, subscriptionId, locale, out batchId1, out changes1));
            batchId = batchId1;
            changes = changes1;
            return returnValue;
        }
        
        public System.IAsyncResult BeginGetMonitoredChanges(string securityToken, System.Guid subscriptionId, string locale, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxy.BeginGetMonitoredChanges(securityToken, subscriptionId, locale, callback, asyncState);
        }
        
        public ArchestrAResult EndGetMonitoredChanges(System.IAsyncResult result, out System.Guid batchId, out MonitoredConfigurationItemChangeCollection changes) {
            ArchestrAResult returnValue = ArchestrAResult.Create(null);
            System.Guid batchId1 = default(System.Guid);
            MonitoredConfigurationItemChangeCollection changes1 = default(MonitoredConfigurationItemChangeCollection);
            returnValue.Concatenate(this.InnerProxy.EndGetMonitoredChanges(result, out batchId1, out changes1));
            batchId = batchId1;
            changes = changes1;
            return returnValue;
        }
        
        public ArchestrAResult FreeMonitoredChangesBatch(string securityToken, System.Guid subscriptionId, System.Guid batchId) {
            ArchestrAResult returnValue = ArchestrAResult.Create(null);
            returnValue.Concatenate(this.InnerProxy.FreeMonitoredChangesBatch(securityToken, subscriptionId, batchId));
            return returnValue;
        }
        
        public System.IAsyncResult BeginFreeMonitoredChangesBatch(string securityToken, System.Guid subscriptionId, System.Guid batchId, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxy.BeginFreeMonitoredChangesBatch(securityToken, subscriptionId, batchId, callback, asyncState);
        }
        
        public ArchestrAResult EndFreeMonitoredChangesBatch(System.IAsyncResult result) {
            ArchestrAResult returnValue = ArchestrAResult.Create(null);
            returnValue.Concatenate(this.InnerProxy.EndFreeMonitoredChangesBatch(result));
            return returnValue;
        }
        
        public void TerminateChangeMonitoring(string securityToken, System.Guid subscriptionId) {
            this.InnerProxy.TerminateChangeMonitoring(securityToken, subscriptionId);
        }
        
        public System.IAsyncResult BeginTerminateChangeMonitoring(string securityToken, System.Guid subscriptionId, System.AsyncCallback callback, object asyncState) {
            return this.InnerProxy.BeginTerminateChangeMonitoring(securityToken, subscriptionId, callback, asyncState);
        }
        
        public void EndTerminateChangeMonitoring(System.IAsyncResult result) {
            this.InnerProxy.EndTerminateChangeMonitoring(result);
        }
    }
}
