namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;
    using System;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using Properties = SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ManageSolutionsProxy : ArchestrAServiceProxyBase, IManageSolutionsProxy, IArchestrAServiceProxy
    {
        #region Constructors

        public ManageSolutionsProxy() :
            base(typeof(ManageSolutionsChannelProxy))
        {
        }

        public ManageSolutionsProxy(
            string solutionName,
            string securityToken,
            CryptographicConfiguration cryptographicConfiguration) :
            base(typeof(ManageSolutionsChannelProxy),
            solutionName,
            securityToken,
            cryptographicConfiguration)
        {
        }

        public ManageSolutionsProxy(ManageSolutionsChannelProxy innerProxy) :
            base(innerProxy)
        {
        }

        public ManageSolutionsProxy(
            string endpointConfigurationName,
            string solutionName,
            string securityToken,
            CryptographicConfiguration cryptographicConfiguration = null) :

            base(typeof(ManageSolutionsChannelProxy),
            endpointConfigurationName,
            solutionName,
            securityToken,
            cryptographicConfiguration)
        {
        }

        public ManageSolutionsProxy(
            string endpointConfigurationName,
            string remoteAddress,
            string solutionName,
            string securityToken,
            CryptographicConfiguration cryptographicConfiguration = null) :

            base(typeof(ManageSolutionsChannelProxy),
            endpointConfigurationName,
            remoteAddress,
            solutionName,
            securityToken,
            cryptographicConfiguration)
        {
        }

        public ManageSolutionsProxy(
            string endpointConfigurationName,
            EndpointAddress remoteAddress,
            string solutionName,
            string securityToken,
            CryptographicConfiguration cryptographicConfiguration = null) :

            base(typeof(ManageSolutionsChannelProxy),
            endpointConfigurationName,
            remoteAddress,
            solutionName,
            securityToken,
            cryptographicConfiguration)
        {
        }

        public ManageSolutionsProxy(
            Binding binding,
            EndpointAddress remoteAddress,
            string solutionName,
            string securityToken,
            CryptographicConfiguration cryptographicConfiguration = null) :
            base(typeof(ManageSolutionsChannelProxy),
            binding,
            remoteAddress,
            solutionName,
            securityToken,
            cryptographicConfiguration)
        {
        }
        #endregion

        public ManageSolutionsChannelProxy InnerProxy
        {
            get
            {
                return this.innerProxyField as ManageSolutionsChannelProxy;
            }
        }

        #region IManageSolutionsProxy Members
        public ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale)
        {
            var result = ArchestrAResult.Create();
            result.Concatenate(this.InnerProxy.CancelOperation(securityToken, operationId, locale));
            return result;
        }

        public IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginCancelOperation(securityToken, operationId, locale, callback, asyncState);
        }

        public ArchestrAResult EndCancelOperation(IAsyncResult result)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.EndCancelOperation(result));
            return archestrAResult;
        }

        public ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.GetOperationSummary(operationId, locale, out OperationSummary localStatus));
            status = localStatus;
            return archestrAResult;
        }

        public IAsyncResult BeginGetOperationSummary(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetOperationSummary(operationId, locale, callback, asyncState);
        }

        public ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.EndGetOperationSummary(result, out OperationSummary localStatus));
            status = localStatus;
            return archestrAResult;
        }

        public ArchestrAResult Backup(string securityToken, string filePath, NamedValueCollection options, string locale, out Guid operationId)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.Backup(securityToken, filePath, options, locale, out Guid localOperationId));
            operationId = localOperationId;
            return archestrAResult;
        }

        public IAsyncResult BeginBackup(string securityToken, string filePath, NamedValueCollection options, string locale, AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginBackup(securityToken, filePath, options, locale, callback, asyncState);
        }

        public ArchestrAResult EndBackup(IAsyncResult result, out Guid operationId)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.EndBackup(result, out Guid localOperationId));
            operationId = localOperationId;
            return archestrAResult;
        }

        public ArchestrAResult Restore(string securityToken, string filePath, NamedValueCollection options, string locale, out Guid operationId)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.Restore(securityToken, filePath, options, locale, out Guid localOperationId));
            operationId = localOperationId;
            return archestrAResult;
        }

        public IAsyncResult BeginRestore(string securityToken, string filePath, NamedValueCollection options, string locale, AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginRestore(securityToken, filePath, options, locale, callback, asyncState);
        }

        public ArchestrAResult EndRestore(IAsyncResult result, out Guid operationId)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.EndRestore(result, out Guid localOperationId));
            operationId = localOperationId;
            return archestrAResult;
        }

        public ArchestrAResult GetBackupDetails(Guid operationId, string locale, out BackupStatus status)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.GetBackupDetails(operationId, locale, out BackupStatus localStatus));
            status = localStatus;
            return archestrAResult;
        }

        public IAsyncResult BeginGetBackupDetails(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetBackupDetails(operationId, locale, callback, asyncState);
        }

        public ArchestrAResult EndGetBackupDetails(IAsyncResult result, out BackupStatus status)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.EndGetBackupDetails(result, out BackupStatus localStatus));
            status = localStatus;
            return archestrAResult;
        }

        public ArchestrAResult GetRestoreDetails(Guid operationId, string locale, out RestoreStatus status)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.GetRestoreDetails(operationId, locale, out RestoreStatus localStatus));
            status = localStatus;
            return archestrAResult;
        }

        public IAsyncResult BeginGetRestoreDetails(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetRestoreDetails(operationId, locale, callback, asyncState);
        }

        public ArchestrAResult EndGetRestoreDetails(IAsyncResult result, out RestoreStatus status)
        {
            var archestrAResult = ArchestrAResult.Create();
            archestrAResult.Concatenate(this.InnerProxy.EndGetRestoreDetails(result, out RestoreStatus localStatus));
            status = localStatus;
            return archestrAResult;
        }
        #endregion
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ProvideChangeNotificationsChannelProxy : ArchestrAServiceChannelProxyBase<IProvideChangeNotifications>, IProvideChangeNotifications, IArchestrAService, IProvideChangeNotificationsProxy, IArchestrAServiceProxy
    {
        #region IProvideChangeNotificationsProxy Members

        #region Constructors
        public ProvideChangeNotificationsChannelProxy(
            string solutionName,
            string securityToken,
            CryptographicConfiguration cryptographicConfiguration) :

            base(solutionName,
            securityToken,
            cryptographicConfiguration)
        {
        }

        public ProvideChangeNotificationsChannelProxy(
            string solutionName,
            string securityToken,
            Binding binding,
            EndpointAddress remoteAddress,
            CryptographicConfiguration cryptographicConfiguration = null) :

            base(solutionName,
            securityToken,
            binding,
            remoteAddress,
            cryptographicConfiguration)
        {
        }
        #endregion

        #region IProvideChangeNotifications operation to IProvideChangeNotificationsProxy methods
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RequestChangeMonitoringResponse IProvideChangeNotifications.RequestChangeMonitoring(RequestChangeMonitoringRequest request)
        {
            return base.Channel.RequestChangeMonitoring(request);
        }

        public ArchestrAResult RequestChangeMonitoring(string securityToken, MonitoredConfigurationItemCollection itemsToMonitor, TimeSpan requestedMinimumPollTimeout, string locale, out Guid subscriptionId, out TimeSpan actualMinimumPollTimeout)
        {
            var result = ArchestrAResult.Create();

            var request = new RequestChangeMonitoringRequest(
                securityToken,
                itemsToMonitor,
                requestedMinimumPollTimeout,
                locale);

            SystemAuthentication.Sign(request, this.ConnectionId);

            var response = ((IProvideChangeNotifications)this).RequestChangeMonitoring(request);

            subscriptionId = Guid.Empty;
            actualMinimumPollTimeout = TimeSpan.Zero;

            if (SystemAuthentication.IsValidResponse(response))
            {
                subscriptionId = response.SubscriptionId;
                actualMinimumPollTimeout = response.ActualMinimumPollTimeoutTimeSpan;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IProvideChangeNotifications.BeginRequestChangeMonitoring(RequestChangeMonitoringRequest request, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginRequestChangeMonitoring(request, callback, asyncState);
        }

        public IAsyncResult BeginRequestChangeMonitoring(string securityToken, MonitoredConfigurationItemCollection itemsToMonitor, TimeSpan requestedMinimumPollTimeout, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new RequestChangeMonitoringRequest(
                securityToken,
                itemsToMonitor,
                requestedMinimumPollTimeout,
                locale);

            SystemAuthentication.Sign(request, this.ConnectionId);

            return ((IProvideChangeNotifications)this).BeginRequestChangeMonitoring(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RequestChangeMonitoringResponse IProvideChangeNotifications.EndRequestChangeMonitoring(IAsyncResult result)
        {
            return base.Channel.EndRequestChangeMonitoring(result);
        }

        public ArchestrAResult EndRequestChangeMonitoring(IAsyncResult result, out Guid subscriptionId, out TimeSpan actualMinimumPollTimeout)
        {
            var archestrAResult = ArchestrAResult.Create();
            var response = ((IProvideChangeNotifications)this).EndRequestChangeMonitoring(result);

            subscriptionId = Guid.Empty;
            actualMinimumPollTimeout = TimeSpan.Zero;

            if (SystemAuthentication.IsValidResponse(response))
            {
                subscriptionId = response.SubscriptionId;
                actualMinimumPollTimeout = response.ActualMinimumPollTimeoutTimeSpan;
                archestrAResult.Concatenate(response.Result);
            }
            else
            {
                archestrAResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return archestrAResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetMonitoredChangesResponse IProvideChangeNotifications.GetMonitoredChanges(GetMonitoredChangesRequest request)
        {
            return base.Channel.GetMonitoredChanges(request);
        }

        public ArchestrAResult GetMonitoredChanges(string securityToken, Guid subscriptionId, string locale, out MonitoredConfigurationItemChangeCollection changes)
        {
            var result = ArchestrAResult.Create();

            var request = new GetMonitoredChangesRequest(
                securityToken,
                subscriptionId,
                locale);

            SystemAuthentication.Sign(request, this.ConnectionId);

            var response = ((IProvideChangeNotifications)this).GetMonitoredChanges(request);

            changes = null;

            if (SystemAuthentication.IsValidResponse(response))
            {
                changes = response.Changes;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return result;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IProvideChangeNotifications.BeginGetMonitoredChanges(GetMonitoredChangesRequest request, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetMonitoredChanges(request, callback, asyncState);
        }

        public IAsyncResult BeginGetMonitoredChanges(string securityToken, Guid subscriptionId, string locale, AsyncCallback callback, object asyncState)
        {
            var request = new GetMonitoredChangesRequest(
                securityToken,
                subscriptionId,
                locale);

            SystemAuthentication.Sign(request, this.ConnectionId);

            return ((IProvideChangeNotifications)this).BeginGetMonitoredChanges(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetMonitoredChangesResponse IProvideChangeNotifications.EndGetMonitoredChanges(IAsyncResult result)
        {
            return base.Channel.EndGetMonitoredChanges(result);
        }

        public ArchestrAResult EndGetMonitoredChanges(IAsyncResult result, out MonitoredConfigurationItemChangeCollection changes)
        {
            var archestrAResult = ArchestrAResult.Create();
            var response = ((IProvideChangeNotifications)this).EndGetMonitoredChanges(result);

            changes = null;

            if (SystemAuthentication.IsValidResponse(response))
            {
                changes = response.Changes;
                archestrAResult.Concatenate(response.Result);
            }
            else
            {
                archestrAResult.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return archestrAResult;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        void IProvideChangeNotifications.TerminateChangeMonitoring(TerminateChangeMonitoringRequest request)
        {
            base.Channel.TerminateChangeMonitoring(request);
        }

        public void TerminateChangeMonitoring(string securityToken, Guid subscriptionId)
        {
            var request = new TerminateChangeMonitoringRequest(
                securityToken,
                subscriptionId);

            SystemAuthentication.Sign(request, this.ConnectionId);

            ((IProvideChangeNotifications)this).TerminateChangeMonitoring(request);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IProvideChangeNotifications.BeginTerminateChangeMonitoring(TerminateChangeMonitoringRequest request, AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginTerminateChangeMonitoring(request, callback, asyncState);
        }

        public IAsyncResult BeginTerminateChangeMonitoring(string securityToken, Guid subscriptionId, AsyncCallback callback, object asyncState)
        {
            var request = new TerminateChangeMonitoringRequest(
                securityToken,
                subscriptionId);

            SystemAuthentication.Sign(request, this.ConnectionId);

            return ((IProvideChangeNotifications)this).BeginTerminateChangeMonitoring(request, callback, asyncState);
        }

        public void EndTerminateChangeMonitoring(IAsyncResult result)
        {
            base.Channel.EndTerminateChangeMonitoring(result);
        }
        #endregion
        #endregion
    }
}
