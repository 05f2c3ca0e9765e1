namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common {
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ASBIDataV2ChannelProxy : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common.ArchestrAServiceChannelProxyBase<SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2>, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService, IASBIDataV2Proxy, IArchestrAServiceProxy {
        
        public ASBIDataV2ChannelProxy() {
        }
        
        public ASBIDataV2ChannelProxy(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.Read(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadRequest request) {
            return base.Channel.Read(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult Read(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValueCollection values) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadRequest(items);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).Read(request);
            status = null;
            values = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                values = response.Values;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginRead(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRead(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginRead(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadRequest(items);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginRead(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndRead(System.IAsyncResult result) {
            return base.Channel.EndRead(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndRead(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValueCollection values) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ReadResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndRead(result);
            status = null;
            values = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                values = response.Values;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.WriteUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserRequest request) {
            return base.Channel.WriteUser(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, uint writeHandle, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserRequest(items, values, user, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).WriteUser(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginWriteUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginWriteUser(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginWriteUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, uint writeHandle, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserRequest(items, values, user, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginWriteUser(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndWriteUser(System.IAsyncResult result) {
            return base.Channel.EndWriteUser(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteUser(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteUserResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndWriteUser(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.WriteVerified(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedRequest request) {
            return base.Channel.WriteVerified(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteVerified(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken supervisor, uint writeHandle, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedRequest(items, values, user, supervisor, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).WriteVerified(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginWriteVerified(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginWriteVerified(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginWriteVerified(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken supervisor, uint writeHandle, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedRequest(items, values, user, supervisor, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginWriteVerified(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndWriteVerified(System.IAsyncResult result) {
            return base.Channel.EndWriteVerified(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteVerified(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteVerifiedResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndWriteVerified(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.WriteSecured(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredRequest request) {
            return base.Channel.WriteSecured(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteSecured(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, uint writeHandle, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredRequest(items, values, user, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).WriteSecured(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginWriteSecured(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginWriteSecured(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginWriteSecured(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, uint writeHandle, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredRequest(items, values, user, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginWriteSecured(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndWriteSecured(System.IAsyncResult result) {
            return base.Channel.EndWriteSecured(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteSecured(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteSecuredResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndWriteSecured(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.WriteConfirmed(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedRequest request) {
            return base.Channel.WriteConfirmed(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult WriteConfirmed(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentity item, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue value, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken supervisor, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue valueReceived, out long writeToken) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedRequest(item, value, user, supervisor);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).WriteConfirmed(request);
            valueReceived = null;
            writeToken = 0;
            if (Connection.IsValidResponse(response)) {
                valueReceived = response.ValueReceived;
                writeToken = response.WriteToken;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginWriteConfirmed(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginWriteConfirmed(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginWriteConfirmed(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentity item, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue value, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken supervisor, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedRequest(item, value, user, supervisor);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginWriteConfirmed(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndWriteConfirmed(System.IAsyncResult result) {
            return base.Channel.EndWriteConfirmed(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWriteConfirmed(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue valueReceived, out long writeToken) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteConfirmedResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndWriteConfirmed(result);
            valueReceived = null;
            writeToken = 0;
            if (Connection.IsValidResponse(response)) {
                valueReceived = response.ValueReceived;
                writeToken = response.WriteToken;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.ConfirmWrite(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteRequest request) {
            return base.Channel.ConfirmWrite(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult ConfirmWrite(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentity item, long writeToken, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue value, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken supervisor, uint writeHandle) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteRequest(item, writeToken, value, user, supervisor, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).ConfirmWrite(request);
            if (Connection.IsValidResponse(response)) {
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginConfirmWrite(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginConfirmWrite(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginConfirmWrite(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentity item, long writeToken, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue value, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken supervisor, uint writeHandle, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteRequest(item, writeToken, value, user, supervisor, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginConfirmWrite(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndConfirmWrite(System.IAsyncResult result) {
            return base.Channel.EndConfirmWrite(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndConfirmWrite(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ConfirmWriteResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndConfirmWrite(result);
            if (Connection.IsValidResponse(response)) {
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.PublishWriteComplete(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteRequest request) {
            return base.Channel.PublishWriteComplete(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult PublishWriteComplete(out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteCompleteCollection completeWrites) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteRequest();
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).PublishWriteComplete(request);
            completeWrites = null;
            if (Connection.IsValidResponse(response)) {
                completeWrites = response.CompleteWrites;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginPublishWriteComplete(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPublishWriteComplete(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginPublishWriteComplete(System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteRequest();
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginPublishWriteComplete(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndPublishWriteComplete(System.IAsyncResult result) {
            return base.Channel.EndPublishWriteComplete(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndPublishWriteComplete(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteCompleteCollection completeWrites) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishWriteCompleteResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndPublishWriteComplete(result);
            completeWrites = null;
            if (Connection.IsValidResponse(response)) {
                completeWrites = response.CompleteWrites;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.CreateSubscription(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionRequest request) {
            return base.Channel.CreateSubscription(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionRequest(maxQueueSize, sampleInterval);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).CreateSubscription(request);
            subscriptionId = 0;
            if (Connection.IsValidResponse(response)) {
                subscriptionId = response.SubscriptionId;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginCreateSubscription(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCreateSubscription(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginCreateSubscription(long maxQueueSize, ulong sampleInterval, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionRequest(maxQueueSize, sampleInterval);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginCreateSubscription(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndCreateSubscription(System.IAsyncResult result) {
            return base.Channel.EndCreateSubscription(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndCreateSubscription(System.IAsyncResult result, out long subscriptionId) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.CreateSubscriptionResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndCreateSubscription(result);
            subscriptionId = 0;
            if (Connection.IsValidResponse(response)) {
                subscriptionId = response.SubscriptionId;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.SetSubscriptionState(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateRequest request) {
            return base.Channel.SetSubscriptionState(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult SetSubscriptionState(long subscriptionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.Variant newState, ushort stateToChange) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateRequest(subscriptionId, newState, stateToChange);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).SetSubscriptionState(request);
            if (Connection.IsValidResponse(response)) {
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginSetSubscriptionState(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSetSubscriptionState(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginSetSubscriptionState(long subscriptionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.Variant newState, ushort stateToChange, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateRequest(subscriptionId, newState, stateToChange);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginSetSubscriptionState(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndSetSubscriptionState(System.IAsyncResult result) {
            return base.Channel.EndSetSubscriptionState(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndSetSubscriptionState(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.SetSubscriptionStateResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndSetSubscriptionState(result);
            if (Connection.IsValidResponse(response)) {
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.GetSubscriptionState(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateRequest request) {
            return base.Channel.GetSubscriptionState(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult GetSubscriptionState(long subscriptionId, ushort stateToGet, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.Variant state) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateRequest(subscriptionId, stateToGet);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).GetSubscriptionState(request);
            state = null;
            if (Connection.IsValidResponse(response)) {
                state = response.State;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginGetSubscriptionState(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSubscriptionState(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetSubscriptionState(long subscriptionId, ushort stateToGet, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateRequest(subscriptionId, stateToGet);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginGetSubscriptionState(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndGetSubscriptionState(System.IAsyncResult result) {
            return base.Channel.EndGetSubscriptionState(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndGetSubscriptionState(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.Variant state) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetSubscriptionStateResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndGetSubscriptionState(result);
            state = null;
            if (Connection.IsValidResponse(response)) {
                state = response.State;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.DeleteSubscription(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionRequest request) {
            return base.Channel.DeleteSubscription(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult DeleteSubscription(long subscriptionId) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionRequest(subscriptionId);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).DeleteSubscription(request);
            if (Connection.IsValidResponse(response)) {
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginDeleteSubscription(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteSubscription(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginDeleteSubscription(long subscriptionId, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionRequest(subscriptionId);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginDeleteSubscription(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndDeleteSubscription(System.IAsyncResult result) {
            return base.Channel.EndDeleteSubscription(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndDeleteSubscription(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteSubscriptionResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndDeleteSubscription(result);
            if (Connection.IsValidResponse(response)) {
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.AddMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsRequest request) {
            return base.Channel.AddMonitoredItems(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult AddMonitoredItems(long subscriptionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection items, bool requireId, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistrationCollection itemCapabilities) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsRequest(subscriptionId, items, requireId);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).AddMonitoredItems(request);
            status = null;
            itemCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                itemCapabilities = response.ItemCapabilities;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginAddMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddMonitoredItems(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginAddMonitoredItems(long subscriptionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection items, bool requireId, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsRequest(subscriptionId, items, requireId);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginAddMonitoredItems(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndAddMonitoredItems(System.IAsyncResult result) {
            return base.Channel.EndAddMonitoredItems(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndAddMonitoredItems(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistrationCollection itemCapabilities) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.AddMonitoredItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndAddMonitoredItems(result);
            status = null;
            itemCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                itemCapabilities = response.ItemCapabilities;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.DeleteMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsRequest request) {
            return base.Channel.DeleteMonitoredItems(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult DeleteMonitoredItems(long subscriptionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection items, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsRequest(subscriptionId, items);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).DeleteMonitoredItems(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginDeleteMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteMonitoredItems(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginDeleteMonitoredItems(long subscriptionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection items, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsRequest(subscriptionId, items);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginDeleteMonitoredItems(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndDeleteMonitoredItems(System.IAsyncResult result) {
            return base.Channel.EndDeleteMonitoredItems(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndDeleteMonitoredItems(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.DeleteMonitoredItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndDeleteMonitoredItems(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.GetMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsRequest request) {
            return base.Channel.GetMonitoredItems(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult GetMonitoredItems(long subscriptionId, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection items) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsRequest(subscriptionId);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).GetMonitoredItems(request);
            items = null;
            if (Connection.IsValidResponse(response)) {
                items = response.Items;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginGetMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetMonitoredItems(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetMonitoredItems(long subscriptionId, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsRequest(subscriptionId);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginGetMonitoredItems(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndGetMonitoredItems(System.IAsyncResult result) {
            return base.Channel.EndGetMonitoredItems(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndGetMonitoredItems(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection items) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.GetMonitoredItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndGetMonitoredItems(result);
            items = null;
            if (Connection.IsValidResponse(response)) {
                items = response.Items;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.Publish(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishRequest request) {
            return base.Channel.Publish(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult Publish(long subscriptionId, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValueCollection values) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishRequest(subscriptionId);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).Publish(request);
            status = null;
            values = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                values = response.Values;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginPublish(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPublish(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginPublish(long subscriptionId, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishRequest(subscriptionId);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginPublish(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndPublish(System.IAsyncResult result) {
            return base.Channel.EndPublish(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndPublish(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValueCollection values) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.PublishResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndPublish(result);
            status = null;
            values = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                values = response.Values;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.RegisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsRequest request) {
            return base.Channel.RegisterItems(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult RegisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, bool requireId, bool registerOnly, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistrationCollection itemCapabilities) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsRequest(items, requireId, registerOnly);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).RegisterItems(request);
            status = null;
            itemCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                itemCapabilities = response.ItemCapabilities;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginRegisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterItems(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginRegisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, bool requireId, bool registerOnly, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsRequest(items, requireId, registerOnly);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginRegisterItems(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndRegisterItems(System.IAsyncResult result) {
            return base.Channel.EndRegisterItems(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndRegisterItems(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistrationCollection itemCapabilities) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RegisterItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndRegisterItems(result);
            status = null;
            itemCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                itemCapabilities = response.ItemCapabilities;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.UnregisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsRequest request) {
            return base.Channel.UnregisterItems(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult UnregisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsRequest(items);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).UnregisterItems(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginUnregisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUnregisterItems(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginUnregisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsRequest(items);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginUnregisterItems(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndUnregisterItems(System.IAsyncResult result) {
            return base.Channel.EndUnregisterItems(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndUnregisterItems(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UnregisterItemsResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndUnregisterItems(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.Write(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteRequest request) {
            return base.Channel.Write(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult Write(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, uint writeHandle, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteRequest(items, values, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).Write(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginWrite(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginWrite(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginWrite(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, uint writeHandle, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteRequest(items, values, writeHandle);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginWrite(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndWrite(System.IAsyncResult result) {
            return base.Channel.EndWrite(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndWrite(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndWrite(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.ActivateUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserRequest request) {
            return base.Channel.ActivateUser(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult ActivateUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken userToken) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserRequest(userToken);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).ActivateUser(request);
            if (Connection.IsValidResponse(response)) {
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginActivateUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginActivateUser(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginActivateUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken userToken, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserRequest(userToken);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginActivateUser(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndActivateUser(System.IAsyncResult result) {
            return base.Channel.EndActivateUser(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndActivateUser(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ActivateUserResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndActivateUser(result);
            if (Connection.IsValidResponse(response)) {
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.ExchangeCapabilities(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesRequest request) {
            return base.Channel.ExchangeCapabilities(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult ExchangeCapabilities(string clientCapabilities, out string serviceCapabilities) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesRequest(clientCapabilities);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).ExchangeCapabilities(request);
            serviceCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                serviceCapabilities = response.ServiceCapabilities;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.BeginExchangeCapabilities(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginExchangeCapabilities(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginExchangeCapabilities(string clientCapabilities, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesRequest request = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesRequest(clientCapabilities);
            Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest)(request)), this.ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).BeginExchangeCapabilities(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2.EndExchangeCapabilities(System.IAsyncResult result) {
            return base.Channel.EndExchangeCapabilities(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult EndExchangeCapabilities(System.IAsyncResult result, out string serviceCapabilities) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult base4 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ExchangeCapabilitiesResponse response = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.IASBIDataV2)(this)).EndExchangeCapabilities(result);
            serviceCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                serviceCapabilities = response.ServiceCapabilities;
                base4.Concatenate(response.Result);
            }
            else {
                base4.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return base4;
        }
    }
}
