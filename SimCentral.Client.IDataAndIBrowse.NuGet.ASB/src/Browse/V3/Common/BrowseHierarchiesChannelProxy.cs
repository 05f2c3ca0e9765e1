namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Common {
    using System;
    using System.Diagnostics;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class BrowseHierarchiesChannelProxy : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.ArchestrAServiceChannelProxyBase<SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies>, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAService, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Common.IBrowseHierarchiesProxy, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.IArchestrAServiceProxy {
        
        public BrowseHierarchiesChannelProxy(string keySelector, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.SharedKeySelectorType keySelectorType, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.CryptographicConfiguration cryptographicConfiguration) : 
                base(keySelector, keySelectorType, cryptographicConfiguration) {
        }
        
        public BrowseHierarchiesChannelProxy(string keySelector, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.SharedKeySelectorType keySelectorType, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.CryptographicConfiguration cryptographicConfiguration = null) : 
                base(keySelector, keySelectorType, binding, remoteAddress, cryptographicConfiguration) {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.GetRelationships(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsRequest request) {
            return this.Channel.GetRelationships(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetRelationships(out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraRelationshipCollection relationships) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsRequest();
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).GetRelationships(request1);
            relationships = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                relationships = response1.Relationships;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginGetRelationships(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetRelationships(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetRelationships(System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsRequest();
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginGetRelationships(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndGetRelationships(System.IAsyncResult result) {
            return this.Channel.EndGetRelationships(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetRelationships(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraRelationshipCollection relationships) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetRelationshipsResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndGetRelationships(result);
            relationships = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                relationships = response1.Relationships;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.Browse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseRequest request) {
            return this.Channel.Browse(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult Browse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseResult browseResult) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseRequest(nodesToBrowse, maxResult, fillUserData, allDescendents);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).Browse(request1);
            browseResult = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                browseResult = response1.BrowseResult;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginBrowse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginBrowse(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginBrowse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseRequest(nodesToBrowse, maxResult, fillUserData, allDescendents);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginBrowse(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndBrowse(System.IAsyncResult result) {
            return this.Channel.EndBrowse(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndBrowse(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseResult browseResult) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndBrowse(result);
            browseResult = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                browseResult = response1.BrowseResult;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BrowseNext(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextRequest request) {
            return this.Channel.BrowseNext(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult BrowseNext(ulong continuationPoint, ushort maxResult, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseResult browseResult) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextRequest(continuationPoint, maxResult);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BrowseNext(request1);
            browseResult = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                browseResult = response1.BrowseResult;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginBrowseNext(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginBrowseNext(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginBrowseNext(ulong continuationPoint, ushort maxResult, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextRequest(continuationPoint, maxResult);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginBrowseNext(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndBrowseNext(System.IAsyncResult result) {
            return this.Channel.EndBrowseNext(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndBrowseNext(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseResult browseResult) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseNextResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndBrowseNext(result);
            browseResult = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                browseResult = response1.BrowseResult;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.GetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailRequest request) {
            return this.Channel.GetNodeDetail(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.UInt64Collection nodeID, bool fillUserData, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestrAEntityCollection entity) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailRequest(nodeID, fillUserData);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).GetNodeDetail(request1);
            entity = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                entity = response1.Entity;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginGetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetNodeDetail(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.UInt64Collection nodeID, bool fillUserData, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailRequest(nodeID, fillUserData);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginGetNodeDetail(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndGetNodeDetail(System.IAsyncResult result) {
            return this.Channel.EndGetNodeDetail(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetNodeDetail(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestrAEntityCollection entity) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndGetNodeDetail(result);
            entity = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                entity = response1.Entity;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.AddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterRequest request) {
            return this.Channel.AddBrowseFilter(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult AddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilterCollection filters) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterRequest(filters);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).AddBrowseFilter(request1);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginAddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginAddBrowseFilter(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginAddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilterCollection filters, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterRequest(filters);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginAddBrowseFilter(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndAddBrowseFilter(System.IAsyncResult result) {
            return this.Channel.EndAddBrowseFilter(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndAddBrowseFilter(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AddBrowseFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndAddBrowseFilter(result);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.DeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterRequest request) {
            return this.Channel.DeleteBrowseFilter(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult DeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilterCollection filters) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterRequest(filters);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).DeleteBrowseFilter(request1);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginDeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginDeleteBrowseFilter(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginDeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilterCollection filters, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterRequest(filters);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginDeleteBrowseFilter(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndDeleteBrowseFilter(System.IAsyncResult result) {
            return this.Channel.EndDeleteBrowseFilter(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndDeleteBrowseFilter(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.DeleteBrowseFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndDeleteBrowseFilter(result);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.GetBrowseFilters(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersRequest request) {
            return this.Channel.GetBrowseFilters(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetBrowseFilters(out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilterCollection filters) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersRequest();
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).GetBrowseFilters(request1);
            filters = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                filters = response1.Filters;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginGetBrowseFilters(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetBrowseFilters(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetBrowseFilters(System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersRequest();
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginGetBrowseFilters(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndGetBrowseFilters(System.IAsyncResult result) {
            return this.Channel.EndGetBrowseFilters(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetBrowseFilters(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilterCollection filters) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetBrowseFiltersResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndGetBrowseFilters(result);
            filters = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                filters = response1.Filters;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.SelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterRequest request) {
            return this.Channel.SelectBrowseFilter(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult SelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilter filter) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterRequest(filter);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).SelectBrowseFilter(request1);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginSelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginSelectBrowseFilter(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginSelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.BrowseFilter filter, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterRequest(filter);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginSelectBrowseFilter(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndSelectBrowseFilter(System.IAsyncResult result) {
            return this.Channel.EndSelectBrowseFilter(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndSelectBrowseFilter(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SelectBrowseFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndSelectBrowseFilter(result);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.GetAttributeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailRequest request) {
            return this.Channel.GetAttributeDetail(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetAttributeDetail(string attributeFullName, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestrAAttribute attribute) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailRequest(attributeFullName);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).GetAttributeDetail(request1);
            attribute = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                attribute = response1.Attribute;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginGetAttributeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetAttributeDetail(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetAttributeDetail(string attributeFullName, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailRequest(attributeFullName);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginGetAttributeDetail(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndGetAttributeDetail(System.IAsyncResult result) {
            return this.Channel.EndGetAttributeDetail(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetAttributeDetail(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestrAAttribute attribute) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAttributeDetailResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndGetAttributeDetail(result);
            attribute = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                attribute = response1.Attribute;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.GetNodeDetailEx(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExRequest request) {
            return this.Channel.GetNodeDetailEx(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetNodeDetailEx(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestrAEntityCollection entity) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExRequest(nodeUniqueID, fillUserData);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).GetNodeDetailEx(request1);
            entity = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                entity = response1.Entity;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginGetNodeDetailEx(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetNodeDetailEx(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetNodeDetailEx(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExRequest(nodeUniqueID, fillUserData);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginGetNodeDetailEx(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndGetNodeDetailEx(System.IAsyncResult result) {
            return this.Channel.EndGetNodeDetailEx(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetNodeDetailEx(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ArchestrAEntityCollection entity) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetNodeDetailExResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndGetNodeDetailEx(result);
            entity = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                entity = response1.Entity;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.GetAutoCompleteList(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListRequest request) {
            return this.Channel.GetAutoCompleteList(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetAutoCompleteList(string filter, int start, int count, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SortOrder sort, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AutoCompleteInfoCollection autoCompleteList, out int totalCount) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListRequest(filter, start, count, sort);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).GetAutoCompleteList(request1);
            autoCompleteList = null;
            totalCount = 0;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                autoCompleteList = response1.AutoCompleteList;
                totalCount = response1.TotalCount;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginGetAutoCompleteList(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetAutoCompleteList(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetAutoCompleteList(string filter, int start, int count, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SortOrder sort, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListRequest(filter, start, count, sort);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginGetAutoCompleteList(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndGetAutoCompleteList(System.IAsyncResult result) {
            return this.Channel.EndGetAutoCompleteList(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetAutoCompleteList(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.AutoCompleteInfoCollection autoCompleteList, out int totalCount) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetAutoCompleteListResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndGetAutoCompleteList(result);
            autoCompleteList = null;
            totalCount = 0;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                autoCompleteList = response1.AutoCompleteList;
                totalCount = response1.TotalCount;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.ActivateSession(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionRequest request) {
            return this.Channel.ActivateSession(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult ActivateSession(string securityToken) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionRequest(securityToken);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).ActivateSession(request1);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginActivateSession(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginActivateSession(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginActivateSession(string securityToken, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionRequest(securityToken);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginActivateSession(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndActivateSession(System.IAsyncResult result) {
            return this.Channel.EndActivateSession(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndActivateSession(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.ActivateSessionResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndActivateSession(result);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.GetTotalCount(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountRequest request) {
            return this.Channel.GetTotalCount(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetTotalCount(System.Guid filterId, out uint totalCount) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountRequest(filterId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).GetTotalCount(request1);
            totalCount = 0;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                totalCount = response1.TotalCount;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginGetTotalCount(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetTotalCount(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetTotalCount(System.Guid filterId, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountRequest(filterId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginGetTotalCount(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndGetTotalCount(System.IAsyncResult result) {
            return this.Channel.EndGetTotalCount(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetTotalCount(System.IAsyncResult result, out uint totalCount) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetTotalCountResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndGetTotalCount(result);
            totalCount = 0;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                totalCount = response1.TotalCount;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.RegisterFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterRequest request) {
            return this.Channel.RegisterFilter(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult RegisterFilter(ref System.Guid filterId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SortPropertyCollection sortOrder, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection propertiesToInclude, uint maxResults, System.TimeSpan suggestedPollInterval, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterExpression filterCriteria, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterExpression cursorCriteria, uint rowNumber) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterRequest(filterId, sortOrder, propertiesToInclude, maxResults, suggestedPollInterval, filterCriteria, cursorCriteria, rowNumber);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).RegisterFilter(request1);
            filterId = System.Guid.Empty;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                filterId = response1.FilterId;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginRegisterFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginRegisterFilter(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginRegisterFilter(System.Guid filterId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.SortPropertyCollection sortOrder, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection propertiesToInclude, uint maxResults, System.TimeSpan suggestedPollInterval, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterExpression filterCriteria, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterExpression cursorCriteria, uint rowNumber, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterRequest(filterId, sortOrder, propertiesToInclude, maxResults, suggestedPollInterval, filterCriteria, cursorCriteria, rowNumber);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginRegisterFilter(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndRegisterFilter(System.IAsyncResult result) {
            return this.Channel.EndRegisterFilter(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndRegisterFilter(System.IAsyncResult result, out System.Guid filterId) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.RegisterFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndRegisterFilter(result);
            filterId = System.Guid.Empty;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                filterId = response1.FilterId;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.UnregisterFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterRequest request) {
            return this.Channel.UnregisterFilter(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult UnregisterFilter(System.Guid filterId) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterRequest(filterId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).UnregisterFilter(request1);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginUnregisterFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginUnregisterFilter(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginUnregisterFilter(System.Guid filterId, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterRequest(filterId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginUnregisterFilter(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndUnregisterFilter(System.IAsyncResult result) {
            return this.Channel.EndUnregisterFilter(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndUnregisterFilter(System.IAsyncResult result) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.UnregisterFilterResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndUnregisterFilter(result);
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.GetChangedNodes(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesRequest request) {
            return this.Channel.GetChangedNodes(request);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetChangedNodes(System.Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.EntityInfoCollection added, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.EntityInfoCollection updated, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection deleted) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesRequest(filterId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).GetChangedNodes(request1);
            isInitialResult = false;
            indexOfFirstEntityWithinTotalResults = 0;
            totalEntityCount = 0;
            added = null;
            updated = null;
            deleted = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                isInitialResult = response1.IsInitialResult;
                indexOfFirstEntityWithinTotalResults = response1.IndexOfFirstEntityWithinTotalResults;
                totalEntityCount = response1.TotalEntityCount;
                added = response1.Added;
                updated = response1.Updated;
                deleted = response1.Deleted;
                result.Concatenate(response1.Result);
            }
            else {
                result.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.BeginGetChangedNodes(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesRequest request, System.AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetChangedNodes(request, callback, asyncState);
        }
        
        public System.IAsyncResult BeginGetChangedNodes(System.Guid filterId, System.AsyncCallback callback, object asyncState) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesRequest request1 = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesRequest(filterId);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.Sign(((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ConnectedRequest)(request1)), ConnectionId);
            return ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).BeginGetChangedNodes(request1, callback, asyncState);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesResponse SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies.EndGetChangedNodes(System.IAsyncResult result) {
            return this.Channel.EndGetChangedNodes(result);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetChangedNodes(System.IAsyncResult result, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.EntityInfoCollection added, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.EntityInfoCollection updated, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection deleted) {
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult result1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult.Create(null);
            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.GetChangedNodesResponse response1 = ((SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.IBrowseHierarchies)(this)).EndGetChangedNodes(result);
            isInitialResult = false;
            indexOfFirstEntityWithinTotalResults = 0;
            totalEntityCount = 0;
            added = null;
            updated = null;
            deleted = null;
            if (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common.Connection.IsValidResponse(response1)) {
                isInitialResult = response1.IsInitialResult;
                indexOfFirstEntityWithinTotalResults = response1.IndexOfFirstEntityWithinTotalResults;
                totalEntityCount = response1.TotalEntityCount;
                added = response1.Added;
                updated = response1.Updated;
                deleted = response1.Deleted;
                result1.Concatenate(response1.Result);
            }
            else {
                result1.AddErrorMessage(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
            }
            return result1;
        }
    }
}
