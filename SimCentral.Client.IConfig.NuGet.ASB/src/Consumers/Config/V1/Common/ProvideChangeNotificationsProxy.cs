namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using System;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ProvideChangeNotificationsProxy : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.ArchestrAServiceProxyBase, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IProvideChangeNotificationsProxy, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAServiceProxy
    {
        
        public ProvideChangeNotificationsProxy() : 
                base(typeof(ProvideChangeNotificationsChannelProxy))
        {
        }
        
        public ProvideChangeNotificationsProxy(string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration) : 
                base(typeof(ProvideChangeNotificationsChannelProxy), solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ProvideChangeNotificationsProxy(ProvideChangeNotificationsChannelProxy innerProxy) : 
                base(innerProxy)
        {
        }
        
        public ProvideChangeNotificationsProxy(string endpointConfigurationName, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ProvideChangeNotificationsChannelProxy), endpointConfigurationName, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ProvideChangeNotificationsProxy(string endpointConfigurationName, string remoteAddress, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ProvideChangeNotificationsChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ProvideChangeNotificationsProxy(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ProvideChangeNotificationsChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ProvideChangeNotificationsProxy(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ProvideChangeNotificationsChannelProxy), binding, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ProvideChangeNotificationsChannelProxy InnerProxy
        {
            get
            {
                object obj = this.innerProxyField;
                return (obj as ProvideChangeNotificationsChannelProxy);
            }
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult RequestChangeMonitoring(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemCollection itemsToMonitor, System.TimeSpan requestedMinimumPollTimeout, string locale, out System.Guid subscriptionId, out System.TimeSpan actualMinimumPollTimeout)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = ArchestrAResult.Create(null);
            System.Guid subscriptionId1;
            System.TimeSpan actualMinimumPollTimeout1;
            result.Concatenate(this.InnerProxy.RequestChangeMonitoring(securityToken, itemsToMonitor, requestedMinimumPollTimeout, locale, out subscriptionId1, out actualMinimumPollTimeout1));
            subscriptionId = subscriptionId1;
            actualMinimumPollTimeout = actualMinimumPollTimeout1;
            return result;
        }
        
        public System.IAsyncResult BeginRequestChangeMonitoring(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemCollection itemsToMonitor, System.TimeSpan requestedMinimumPollTimeout, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginRequestChangeMonitoring(securityToken, itemsToMonitor, requestedMinimumPollTimeout, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndRequestChangeMonitoring(System.IAsyncResult result, out System.Guid subscriptionId, out System.TimeSpan actualMinimumPollTimeout)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result1 = ArchestrAResult.Create(null);
            System.Guid subscriptionId1;
            System.TimeSpan actualMinimumPollTimeout1;
            result1.Concatenate(this.InnerProxy.EndRequestChangeMonitoring(result, out subscriptionId1, out actualMinimumPollTimeout1));
            subscriptionId = subscriptionId1;
            actualMinimumPollTimeout = actualMinimumPollTimeout1;
            return result1;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetMonitoredChanges(string securityToken, System.Guid subscriptionId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemChangeCollection changes)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemChangeCollection changes1;
            result.Concatenate(this.InnerProxy.GetMonitoredChanges(securityToken, subscriptionId, locale, out changes1));
            changes = changes1;
            return result;
        }
        
        public System.IAsyncResult BeginGetMonitoredChanges(string securityToken, System.Guid subscriptionId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetMonitoredChanges(securityToken, subscriptionId, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetMonitoredChanges(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemChangeCollection changes)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result1 = ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.MonitoredConfigurationItemChangeCollection changes1;
            result1.Concatenate(this.InnerProxy.EndGetMonitoredChanges(result, out changes1));
            changes = changes1;
            return result1;
        }
        
        public void TerminateChangeMonitoring(string securityToken, System.Guid subscriptionId)
        {
            this.InnerProxy.TerminateChangeMonitoring(securityToken, subscriptionId);
        }
        
        public System.IAsyncResult BeginTerminateChangeMonitoring(string securityToken, System.Guid subscriptionId, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginTerminateChangeMonitoring(securityToken, subscriptionId, callback, asyncState);
        }
        
        public void EndTerminateChangeMonitoring(System.IAsyncResult result)
        {
            this.InnerProxy.EndTerminateChangeMonitoring(result);
        }
    }
}
