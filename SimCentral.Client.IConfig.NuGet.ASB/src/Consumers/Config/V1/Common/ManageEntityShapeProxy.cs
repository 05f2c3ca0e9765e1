namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ManageEntityShapeProxy : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common.ArchestrAServiceProxyBase, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IManageEntityShapeProxy, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAServiceProxy
    {
        public ManageEntityShapeProxy() : 
                base((object)typeof(ManageEntityShapeChannelProxy))
        {
        }

        public ManageEntityShapeProxy(
                    string solutionName, 
                    string securityToken, 
                    SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration) : 
                base(typeof(ManageEntityShapeChannelProxy), solutionName, securityToken, cryptographicConfiguration)
        {
        }

        public ManageEntityShapeProxy(ManageEntityShapeChannelProxy innerProxy) : 
                base((object)innerProxy)
        {
        }

        public ManageEntityShapeProxy(
                    string endpointConfigurationName, 
                    string solutionName, 
                    string securityToken, 
                    SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntityShapeChannelProxy), endpointConfigurationName, solutionName, securityToken, cryptographicConfiguration)
        {
        }

        public ManageEntityShapeProxy(
                    string endpointConfigurationName, 
                    string remoteAddress, 
                    string solutionName, 
                    string securityToken, 
                    SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntityShapeChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }

        public ManageEntityShapeProxy(
                    string endpointConfigurationName, 
                    System.ServiceModel.EndpointAddress remoteAddress, 
                    string solutionName, 
                    string securityToken, 
                    SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntityShapeChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }

        public ManageEntityShapeProxy(
                    System.ServiceModel.Channels.Binding binding, 
                    System.ServiceModel.EndpointAddress remoteAddress, 
                    string solutionName, 
                    string securityToken, 
                    SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntityShapeChannelProxy), binding, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        public new ManageEntityShapeChannelProxy InnerProxy
        {
            get
            {
                object innerProxy = this.innerProxyField;
                return (innerProxy as ManageEntityShapeChannelProxy);
            }
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult CancelOperation(string securityToken, System.Guid operationId, string locale)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            result.Concatenate(this.InnerProxy.CancelOperation(securityToken, operationId, locale));
            return result;
        }
        
        public System.IAsyncResult BeginCancelOperation(string securityToken, System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginCancelOperation(securityToken, operationId, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndCancelOperation(System.IAsyncResult result)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            responseBase.Concatenate(this.InnerProxy.EndCancelOperation(result));
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetOperationSummary(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary statusLocal;
            result.Concatenate(this.InnerProxy.GetOperationSummary(operationId, locale, out statusLocal));
            status = statusLocal;
            return result;
        }
        
        public System.IAsyncResult BeginGetOperationSummary(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetOperationSummary(operationId, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetOperationSummary(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary statusLocal;
            responseBase.Concatenate(this.InnerProxy.EndGetOperationSummary(result, out statusLocal));
            status = statusLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetEntityShapeModifiers(out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.EntityShapeModifier modifierDefinition)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.EntityShapeModifier modifierDefinitionLocal;
            result.Concatenate(this.InnerProxy.GetEntityShapeModifiers(out modifierDefinitionLocal));
            modifierDefinition = modifierDefinitionLocal;
            return result;
        }
        
        public System.IAsyncResult BeginGetEntityShapeModifiers(System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetEntityShapeModifiers(callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetEntityShapeModifiers(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.EntityShapeModifier modifierDefinition)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.EntityShapeModifier modifierDefinitionLocal;
            responseBase.Concatenate(this.InnerProxy.EndGetEntityShapeModifiers(result, out modifierDefinitionLocal));
            modifierDefinition = modifierDefinitionLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetEntityShape(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.SourceHandleCollection handles, SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection itemsOfInterest, out SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.EntityCollection entities)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.EntityCollection entitiesLocal;
            result.Concatenate(this.InnerProxy.GetEntityShape(handles, itemsOfInterest, out entitiesLocal));
            entities = entitiesLocal;
            return result;
        }
        
        public System.IAsyncResult BeginGetEntityShape(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.SourceHandleCollection handles, SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection itemsOfInterest, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetEntityShape(handles, itemsOfInterest, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetEntityShape(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.EntityCollection entities)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data.EntityCollection entitiesLocal;
            responseBase.Concatenate(this.InnerProxy.EndGetEntityShape(result, out entitiesLocal));
            entities = entitiesLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult AddShape(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeDataCollection shapeData, string locale, out System.Guid operationId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            System.Guid operationIdLocal;
            result.Concatenate(this.InnerProxy.AddShape(securityToken, shapeData, locale, out operationIdLocal));
            operationId = operationIdLocal;
            return result;
        }
        
        public System.IAsyncResult BeginAddShape(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeDataCollection shapeData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginAddShape(securityToken, shapeData, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndAddShape(System.IAsyncResult result, out System.Guid operationId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            System.Guid operationIdLocal;
            responseBase.Concatenate(this.InnerProxy.EndAddShape(result, out operationIdLocal));
            operationId = operationIdLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult RemoveShape(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeDataCollection shapeData, string locale, out System.Guid operationId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            System.Guid operationIdLocal;
            result.Concatenate(this.InnerProxy.RemoveShape(securityToken, shapeData, locale, out operationIdLocal));
            operationId = operationIdLocal;
            return result;
        }
        
        public System.IAsyncResult BeginRemoveShape(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeDataCollection shapeData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginRemoveShape(securityToken, shapeData, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndRemoveShape(System.IAsyncResult result, out System.Guid operationId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            System.Guid operationIdLocal;
            responseBase.Concatenate(this.InnerProxy.EndRemoveShape(result, out operationIdLocal));
            operationId = operationIdLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult UpdateShape(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeDataCollection shapeData, string locale, out System.Guid operationId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            System.Guid operationIdLocal;
            result.Concatenate(this.InnerProxy.UpdateShape(securityToken, shapeData, locale, out operationIdLocal));
            operationId = operationIdLocal;
            return result;
        }
        
        public System.IAsyncResult BeginUpdateShape(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeDataCollection shapeData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginUpdateShape(securityToken, shapeData, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndUpdateShape(System.IAsyncResult result, out System.Guid operationId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            System.Guid operationIdLocal;
            responseBase.Concatenate(this.InnerProxy.EndUpdateShape(result, out operationIdLocal));
            operationId = operationIdLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult RenameShape(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeDataCollection shapeData, string locale, out System.Guid operationId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            System.Guid operationIdLocal;
            result.Concatenate(this.InnerProxy.RenameShape(securityToken, shapeData, locale, out operationIdLocal));
            operationId = operationIdLocal;
            return result;
        }
        
        public System.IAsyncResult BeginRenameShape(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeDataCollection shapeData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginRenameShape(securityToken, shapeData, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndRenameShape(System.IAsyncResult result, out System.Guid operationId)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            System.Guid operationIdLocal;
            responseBase.Concatenate(this.InnerProxy.EndRenameShape(result, out operationIdLocal));
            operationId = operationIdLocal;
            return responseBase;
        }

        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetAddShapeDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeStatus status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeStatus statusLocal;
            result.Concatenate(this.InnerProxy.GetAddShapeDetail(operationId, locale, out statusLocal));
            status = statusLocal;
            return result;
        }
        
        public System.IAsyncResult BeginGetAddShapeDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetAddShapeDetail(operationId, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetAddShapeDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeStatus status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeStatus statusLocal;
            responseBase.Concatenate(this.InnerProxy.EndGetAddShapeDetail(result, out statusLocal));
            status = statusLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetRemoveShapeDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeStatus status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeStatus statusLocal;
            result.Concatenate(this.InnerProxy.GetRemoveShapeDetail(operationId, locale, out statusLocal));
            status = statusLocal;
            return result;
        }
        
        public System.IAsyncResult BeginGetRemoveShapeDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetRemoveShapeDetail(operationId, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetRemoveShapeDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeStatus status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeStatus statusLocal;
            responseBase.Concatenate(this.InnerProxy.EndGetRemoveShapeDetail(result, out statusLocal));
            status = statusLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetUpdateShapeDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeStatus status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeStatus statusLocal;
            result.Concatenate(this.InnerProxy.GetUpdateShapeDetail(operationId, locale, out statusLocal));
            status = statusLocal;
            return result;
        }
        
        public System.IAsyncResult BeginGetUpdateShapeDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetUpdateShapeDetail(operationId, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetUpdateShapeDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeStatus status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeStatus statusLocal;
            responseBase.Concatenate(this.InnerProxy.EndGetUpdateShapeDetail(result, out statusLocal));
            status = statusLocal;
            return responseBase;
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetRenameShapeDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeStatus status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult result = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeStatus statusLocal;
            result.Concatenate(this.InnerProxy.GetRenameShapeDetail(operationId, locale, out statusLocal));
            status = statusLocal;
            return result;
        }
        
        public System.IAsyncResult BeginGetRenameShapeDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return this.InnerProxy.BeginGetRenameShapeDetail(operationId, locale, callback, asyncState);
        }
        
        public SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetRenameShapeDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeStatus status)
        {
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult responseBase = SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult.Create(null);
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeStatus statusLocal;
            responseBase.Concatenate(this.InnerProxy.EndGetRenameShapeDetail(result, out statusLocal));
            status = statusLocal;
            return responseBase;
        }
    }
}
