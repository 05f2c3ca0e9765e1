namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using System;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ManageAssociationsProxy : ArchestrAServiceProxyBase, IManageAssociationsProxy, IArchestrAServiceProxy
    {
        public ManageAssociationsProxy() : 
                base(typeof(ManageAssociationsChannelProxy))
        {
        }
        
        public ManageAssociationsProxy(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration) : 
                base(typeof(ManageAssociationsChannelProxy), solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ManageAssociationsProxy(ManageAssociationsChannelProxy innerProxy) : 
                base(innerProxy)
        {
        }
        
        public ManageAssociationsProxy(string endpointConfigurationName, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageAssociationsChannelProxy), endpointConfigurationName, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ManageAssociationsProxy(string endpointConfigurationName, string remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageAssociationsChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ManageAssociationsProxy(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageAssociationsChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public ManageAssociationsProxy(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageAssociationsChannelProxy), binding, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }

        public ManageAssociationsChannelProxy InnerProxy
        {
            get
            {
                object innerProxy = this.innerProxyField;
                ManageAssociationsChannelProxy typedInnerProxy = innerProxy as ManageAssociationsChannelProxy;
                return typedInnerProxy;
            }
        }
        
        public ArchestrAResult CancelOperation(string securityToken, System.Guid operationId, string locale)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            result.Concatenate(this.InnerProxy.CancelOperation(securityToken, operationId, locale));
            return result;
        }
        
        public System.IAsyncResult BeginCancelOperation(string securityToken, System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginCancelOperation(securityToken, operationId, locale, callback, asyncState);
        }
        
        public ArchestrAResult EndCancelOperation(System.IAsyncResult result)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            result0.Concatenate(this.InnerProxy.EndCancelOperation(result));
            return result0;
        }
        
        public ArchestrAResult GetOperationSummary(System.Guid operationId, string locale, out OperationSummary status)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            OperationSummary tempStatus;
            result.Concatenate(this.InnerProxy.GetOperationSummary(operationId, locale, out tempStatus));
            status = tempStatus;
            return result;
        }
        
        public System.IAsyncResult BeginGetOperationSummary(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetOperationSummary(operationId, locale, callback, asyncState);
        }
        
        public ArchestrAResult EndGetOperationSummary(System.IAsyncResult result, out OperationSummary status)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            OperationSummary tempStatus;
            result0.Concatenate(this.InnerProxy.EndGetOperationSummary(result, out tempStatus));
            status = tempStatus;
            return result0;
        }
        
        public ArchestrAResult GetAssociationTypes(out AssociationTypeCollection associationTypes)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            result.Concatenate(this.InnerProxy.GetAssociationTypes(out associationTypes));
            return result;
        }
        
        public System.IAsyncResult BeginGetAssociationTypes(System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetAssociationTypes(callback, asyncState);
        }
        
        public ArchestrAResult EndGetAssociationTypes(System.IAsyncResult result, out AssociationTypeCollection associationTypes)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            result0.Concatenate(this.InnerProxy.EndGetAssociationTypes(result, out associationTypes));
            return result0;
        }
        
        public ArchestrAResult GetAssociations(string securityToken, SourceHandleCollection handles, StringCollection associationTypeNames, bool includeInheritedAssociations, out AssociationCollection associations)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            result.Concatenate(this.InnerProxy.GetAssociations(securityToken, handles, associationTypeNames, includeInheritedAssociations, out associations));
            return result;
        }
        
        public System.IAsyncResult BeginGetAssociations(string securityToken, SourceHandleCollection handles, StringCollection associationTypeNames, bool includeInheritedAssociations, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetAssociations(securityToken, handles, associationTypeNames, includeInheritedAssociations, callback, asyncState);
        }
        
        public ArchestrAResult EndGetAssociations(System.IAsyncResult result, out AssociationCollection associations)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            result0.Concatenate(this.InnerProxy.EndGetAssociations(result, out associations));
            return result0;
        }
        
        public ArchestrAResult CreateAssociations(string securityToken, AssociationCollection associations, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            result.Concatenate(this.InnerProxy.CreateAssociations(securityToken, associations, out operationId));
            return result;
        }
        
        public System.IAsyncResult BeginCreateAssociations(string securityToken, AssociationCollection associations, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginCreateAssociations(securityToken, associations, callback, asyncState);
        }
        
        public ArchestrAResult EndCreateAssociations(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            result0.Concatenate(this.InnerProxy.EndCreateAssociations(result, out operationId));
            return result0;
        }
        
        public ArchestrAResult DeleteAssociations(string securityToken, AssociationCollection associations, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            result.Concatenate(this.InnerProxy.DeleteAssociations(securityToken, associations, out operationId));
            return result;
        }
        
        public System.IAsyncResult BeginDeleteAssociations(string securityToken, AssociationCollection associations, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginDeleteAssociations(securityToken, associations, callback, asyncState);
        }
        
        public ArchestrAResult EndDeleteAssociations(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            result0.Concatenate(this.InnerProxy.EndDeleteAssociations(result, out operationId));
            return result0;
        }
        
        public ArchestrAResult ModifyAssociations(string securityToken, ModifyAssociationDataCollection modifications, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            result.Concatenate(this.InnerProxy.ModifyAssociations(securityToken, modifications, out operationId));
            return result;
        }
        
        public System.IAsyncResult BeginModifyAssociations(string securityToken, ModifyAssociationDataCollection modifications, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginModifyAssociations(securityToken, modifications, callback, asyncState);
        }
        
        public ArchestrAResult EndModifyAssociations(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            result0.Concatenate(this.InnerProxy.EndModifyAssociations(result, out operationId));
            return result0;
        }
        
        public ArchestrAResult GetCreateAssociationsDetails(System.Guid operationId, string locale, out CreateAssociationsStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            CreateAssociationsStatus tempStatus;
            result.Concatenate(this.InnerProxy.GetCreateAssociationsDetails(operationId, locale, out tempStatus));
            status = tempStatus;
            return result;
        }
        
        public System.IAsyncResult BeginGetCreateAssociationsDetails(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetCreateAssociationsDetails(operationId, locale, callback, asyncState);
        }
        
        public ArchestrAResult EndGetCreateAssociationsDetails(System.IAsyncResult result, out CreateAssociationsStatus status)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            CreateAssociationsStatus tempStatus;
            result0.Concatenate(this.InnerProxy.EndGetCreateAssociationsDetails(result, out tempStatus));
            status = tempStatus;
            return result0;
        }
        
        public ArchestrAResult GetDeleteAssociationsDetails(System.Guid operationId, string locale, out DeleteAssociationsStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            DeleteAssociationsStatus tempStatus;
            result.Concatenate(this.InnerProxy.GetDeleteAssociationsDetails(operationId, locale, out tempStatus));
            status = tempStatus;
            return result;
        }
        
        public System.IAsyncResult BeginGetDeleteAssociationsDetails(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetDeleteAssociationsDetails(operationId, locale, callback, asyncState);
        }
        
        public ArchestrAResult EndGetDeleteAssociationsDetails(System.IAsyncResult result, out DeleteAssociationsStatus status)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            DeleteAssociationsStatus tempStatus;
            result0.Concatenate(this.InnerProxy.EndGetDeleteAssociationsDetails(result, out tempStatus));
            status = tempStatus;
            return result0;
        }
        
        public ArchestrAResult GetModifyAssociationsDetails(System.Guid operationId, string locale, out ModifyAssociationStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            ModifyAssociationStatus tempStatus;
            result.Concatenate(this.InnerProxy.GetModifyAssociationsDetails(operationId, locale, out tempStatus));
            status = tempStatus;
            return result;
        }
        
        public System.IAsyncResult BeginGetModifyAssociationsDetails(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetModifyAssociationsDetails(operationId, locale, callback, asyncState);
        }
        
        public ArchestrAResult EndGetModifyAssociationsDetails(System.IAsyncResult result, out ModifyAssociationStatus status)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            ModifyAssociationStatus tempStatus;
            result0.Concatenate(this.InnerProxy.EndGetModifyAssociationsDetails(result, out tempStatus));
            status = tempStatus;
            return result0;
        }
        
        public ArchestrAResult ValidateAssociations(string securityToken, AssociationCollection associations, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            result.Concatenate(this.InnerProxy.ValidateAssociations(securityToken, associations, out operationId));
            return result;
        }
        
        public System.IAsyncResult BeginValidateAssociations(string securityToken, AssociationCollection associations, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginValidateAssociations(securityToken, associations, callback, asyncState);
        }
        
        public ArchestrAResult EndValidateAssociations(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            result0.Concatenate(this.InnerProxy.EndValidateAssociations(result, out operationId));
            return result0;
        }
        
        public ArchestrAResult GetValidateAssociationsDetails(System.Guid operationId, string locale, out ValidateAssociationStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            ValidateAssociationStatus tempStatus;
            result.Concatenate(this.InnerProxy.GetValidateAssociationsDetails(operationId, locale, out tempStatus));
            status = tempStatus;
            return result;
        }
        
        public System.IAsyncResult BeginGetValidateAssociationsDetails(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetValidateAssociationsDetails(operationId, locale, callback, asyncState);
        }
        
        public ArchestrAResult EndGetValidateAssociationsDetails(System.IAsyncResult result, out ValidateAssociationStatus status)
        {
            ArchestrAResult result0 = ArchestrAResult.Create(null);
            ValidateAssociationStatus tempStatus;
            result0.Concatenate(this.InnerProxy.EndGetValidateAssociationsDetails(result, out tempStatus));
            status = tempStatus;
            return result0;
        }
    }
}
