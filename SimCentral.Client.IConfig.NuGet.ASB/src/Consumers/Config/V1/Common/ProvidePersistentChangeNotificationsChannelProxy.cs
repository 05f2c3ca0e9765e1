namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using System;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ProvidePersistentChangeNotificationsChannelProxy : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.ArchestrAServiceChannelProxyBase<SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications>, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAService, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotificationsProxy, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAServiceProxy
    {

        public ProvidePersistentChangeNotificationsChannelProxy(string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration) : 
                base(solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ProvidePersistentChangeNotificationsChannelProxy(string solutionName, string securityToken, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(solutionName, securityToken, binding, remoteAddress, cryptographicConfiguration)
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringResponse SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.RequestPersistentChangeMonitoring(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringRequest request)
        {
            return base.Channel.RequestPersistentChangeMonitoring(request);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult RequestPersistentChangeMonitoring(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemCollection itemsToMonitor, System.TimeSpan requestedMinimumPollTimeout, System.DateTime lastChangesReceivedAt, string locale, out System.Guid subscriptionId, out System.TimeSpan actualMinimumPollTimeout)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringRequest req = new SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringRequest(securityToken, itemsToMonitor, requestedMinimumPollTimeout, lastChangesReceivedAt, locale);
            SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.Sign(req, this.ConnectionId);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringResponse resp = ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).RequestPersistentChangeMonitoring(req);
            subscriptionId = System.Guid.Empty;
            actualMinimumPollTimeout = System.TimeSpan.Zero;
            if (SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.IsValidResponse(resp))
            {
                subscriptionId = resp.SubscriptionId;
                actualMinimumPollTimeout = resp.ActualMinimumPollTimeoutTimeSpan;
                result.Concatenate(resp.Result);
            }
            else
            {
                result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.BeginRequestPersistentChangeMonitoring(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginRequestPersistentChangeMonitoring(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginRequestPersistentChangeMonitoring(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemCollection itemsToMonitor, System.TimeSpan requestedMinimumPollTimeout, System.DateTime lastChangesReceivedAt, string locale, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringRequest request = new SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringRequest(securityToken, itemsToMonitor, requestedMinimumPollTimeout, lastChangesReceivedAt, locale);
            SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.Sign(request, this.ConnectionId);
            return ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).BeginRequestPersistentChangeMonitoring(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringResponse SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.EndRequestPersistentChangeMonitoring(System.IAsyncResult result)
        {
            return base.Channel.EndRequestPersistentChangeMonitoring(result);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndRequestPersistentChangeMonitoring(System.IAsyncResult result, out System.Guid subscriptionId, out System.TimeSpan actualMinimumPollTimeout)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result1 = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RequestPersistentChangeMonitoringResponse resp = ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).EndRequestPersistentChangeMonitoring(result);
            subscriptionId = System.Guid.Empty;
            actualMinimumPollTimeout = System.TimeSpan.Zero;
            if (SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.IsValidResponse(resp))
            {
                subscriptionId = resp.SubscriptionId;
                actualMinimumPollTimeout = resp.ActualMinimumPollTimeoutTimeSpan;
                result1.Concatenate(resp.Result);
            }
            else
            {
                result1.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesResponse SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.GetMonitoredChanges(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesRequest request)
        {
            return base.Channel.GetMonitoredChanges(request);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetMonitoredChanges(string securityToken, System.Guid subscriptionId, string locale, out System.Guid batchId, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemChangeCollection changes)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesRequest req = new SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesRequest(securityToken, subscriptionId, locale);
            SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.Sign(req, this.ConnectionId);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesResponse resp = ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).GetMonitoredChanges(req);
            batchId = System.Guid.Empty;
            changes = null;
            if (SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.IsValidResponse(resp))
            {
                batchId = resp.BatchId;
                changes = resp.Changes;
                result.Concatenate(resp.Result);
            }
            else
            {
                result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.BeginGetMonitoredChanges(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetMonitoredChanges(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetMonitoredChanges(string securityToken, System.Guid subscriptionId, string locale, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesRequest request = new SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesRequest(securityToken, subscriptionId, locale);
            SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.Sign(request, this.ConnectionId);
            return ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).BeginGetMonitoredChanges(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesResponse SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.EndGetMonitoredChanges(System.IAsyncResult result)
        {
            return base.Channel.EndGetMonitoredChanges(result);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetMonitoredChanges(System.IAsyncResult result, out System.Guid batchId, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemChangeCollection changes)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result1 = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetMonitoredChangesResponse resp = ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).EndGetMonitoredChanges(result);
            batchId = System.Guid.Empty;
            changes = null;
            if (SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.IsValidResponse(resp))
            {
                batchId = resp.BatchId;
                changes = resp.Changes;
                result1.Concatenate(resp.Result);
            }
            else
            {
                result1.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchResponse SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.FreeMonitoredChangesBatch(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchRequest request)
        {
            return base.Channel.FreeMonitoredChangesBatch(request);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult FreeMonitoredChangesBatch(string securityToken, System.Guid subscriptionId, System.Guid batchId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchRequest req = new SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchRequest(securityToken, subscriptionId, batchId);
            SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.Sign(req, this.ConnectionId);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchResponse resp = ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).FreeMonitoredChangesBatch(req);
            if (SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.IsValidResponse(resp))
            {
                result.Concatenate(resp.Result);
            }
            else
            {
                result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.BeginFreeMonitoredChangesBatch(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginFreeMonitoredChangesBatch(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginFreeMonitoredChangesBatch(string securityToken, System.Guid subscriptionId, System.Guid batchId, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchRequest request = new SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchRequest(securityToken, subscriptionId, batchId);
            SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.Sign(request, this.ConnectionId);
            return ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).BeginFreeMonitoredChangesBatch(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchResponse SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.EndFreeMonitoredChangesBatch(System.IAsyncResult result)
        {
            return base.Channel.EndFreeMonitoredChangesBatch(result);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndFreeMonitoredChangesBatch(System.IAsyncResult result)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result1 = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.FreeMonitoredChangesBatchResponse resp = ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).EndFreeMonitoredChangesBatch(result);
            if (SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.IsValidResponse(resp))
            {
                result1.Concatenate(resp.Result);
            }
            else
            {
                result1.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.TerminateChangeMonitoring(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.TerminateChangeMonitoringRequest request)
        {
            base.Channel.TerminateChangeMonitoring(request);
        }
        
        public void TerminateChangeMonitoring(string securityToken, System.Guid subscriptionId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.TerminateChangeMonitoringRequest req = new SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.TerminateChangeMonitoringRequest(securityToken, subscriptionId);
            SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.Sign(req, this.ConnectionId);
            ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).TerminateChangeMonitoring(req);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications.BeginTerminateChangeMonitoring(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.TerminateChangeMonitoringRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginTerminateChangeMonitoring(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginTerminateChangeMonitoring(string securityToken, System.Guid subscriptionId, System.AsyncCallback callback, object asyncState)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.TerminateChangeMonitoringRequest request = new SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.TerminateChangeMonitoringRequest(securityToken, subscriptionId);
            SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.SystemAuthentication.Sign(request, this.ConnectionId);
            return ((SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications)(this)).BeginTerminateChangeMonitoring(request, callback, asyncState);
        }
        
        public void EndTerminateChangeMonitoring(System.IAsyncResult result)
        {
            base.Channel.EndTerminateChangeMonitoring(result);
        }
    }
}
