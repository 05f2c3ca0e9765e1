namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Common {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System;
    using System.ComponentModel;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties;
    
    
    /// <summary>
    /// ASBIDataChannelProxy
    /// </summary>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class ASBIDataChannelProxy : ArchestrAServiceChannelProxyBase<IASBIData>, IASBIData, IArchestrAService {
        /// <summary>
        /// ASBIDataChannelProxy
        /// </summary>
        public ASBIDataChannelProxy() {
        }
        
        /// <summary>
        /// ASBIDataChannelProxy
        /// </summary>
        public ASBIDataChannelProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Read
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        ReadResponse IASBIData.Read(ReadRequest request) {
            return this.Channel.Read(request);
        }
        
        /// <summary>
        /// Read
        /// </summary>
        public ArchestrAResult Read(ItemIdentityCollection items, out ItemStatusCollection status, out RuntimeValueCollection values) {
            ArchestrAResult result = ArchestrAResult.Create();
            ReadRequest request = new ReadRequest(items);
            Connection.Sign(request, this.ConnectionId);
            ReadResponse response = ((IASBIData)(this)).Read(request);
            status = null;
            values = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                values = response.Values;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginRead
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginRead(ReadRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginRead(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginRead
        /// </summary>
        public IAsyncResult BeginRead(ItemIdentityCollection items, AsyncCallback callback, object asyncState) {
            ReadRequest request = new ReadRequest(items);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginRead(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndRead
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        ReadResponse IASBIData.EndRead(IAsyncResult result) {
            return this.Channel.EndRead(result);
        }
        
        /// <summary>
        /// EndRead
        /// </summary>
        public ArchestrAResult EndRead(IAsyncResult result, out ItemStatusCollection status, out RuntimeValueCollection values) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            ReadResponse response = ((IASBIData)(this)).EndRead(result);
            status = null;
            values = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                values = response.Values;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// WriteUser
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteUserResponse IASBIData.WriteUser(WriteUserRequest request) {
            return this.Channel.WriteUser(request);
        }
        
        /// <summary>
        /// WriteUser
        /// </summary>
        public ArchestrAResult WriteUser(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, out ItemStatusCollection status) {
            ArchestrAResult result = ArchestrAResult.Create();
            WriteUserRequest request = new WriteUserRequest(items, values, user, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            WriteUserResponse response = ((IASBIData)(this)).WriteUser(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginWriteUser
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginWriteUser(WriteUserRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginWriteUser(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginWriteUser
        /// </summary>
        public IAsyncResult BeginWriteUser(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, AsyncCallback callback, object asyncState) {
            WriteUserRequest request = new WriteUserRequest(items, values, user, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginWriteUser(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndWriteUser
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteUserResponse IASBIData.EndWriteUser(IAsyncResult result) {
            return this.Channel.EndWriteUser(result);
        }
        
        /// <summary>
        /// EndWriteUser
        /// </summary>
        public ArchestrAResult EndWriteUser(IAsyncResult result, out ItemStatusCollection status) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            WriteUserResponse response = ((IASBIData)(this)).EndWriteUser(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// WriteVerified
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteVerifiedResponse IASBIData.WriteVerified(WriteVerifiedRequest request) {
            return this.Channel.WriteVerified(request);
        }
        
        /// <summary>
        /// WriteVerified
        /// </summary>
        public ArchestrAResult WriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle, out ItemStatusCollection status) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            WriteVerifiedRequest request = new WriteVerifiedRequest(items, values, user, supervisor, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            WriteVerifiedResponse response = ((IASBIData)(this)).WriteVerified(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// BeginWriteVerified
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginWriteVerified(WriteVerifiedRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginWriteVerified(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginWriteVerified
        /// </summary>
        public IAsyncResult BeginWriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle, AsyncCallback callback, object asyncState) {
            WriteVerifiedRequest request = new WriteVerifiedRequest(items, values, user, supervisor, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginWriteVerified(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndWriteVerified
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteVerifiedResponse IASBIData.EndWriteVerified(IAsyncResult result) {
            return this.Channel.EndWriteVerified(result);
        }
        
        /// <summary>
        /// EndWriteVerified
        /// </summary>
        public ArchestrAResult EndWriteVerified(IAsyncResult result, out ItemStatusCollection status) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            WriteVerifiedResponse response = ((IASBIData)(this)).EndWriteVerified(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// WriteSecured
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteSecuredResponse IASBIData.WriteSecured(WriteSecuredRequest request) {
            return this.Channel.WriteSecured(request);
        }
        
        /// <summary>
        /// WriteSecured
        /// </summary>
        public ArchestrAResult WriteSecured(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, out ItemStatusCollection status) {
            ArchestrAResult result = ArchestrAResult.Create();
            WriteSecuredRequest request = new WriteSecuredRequest(items, values, user, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            WriteSecuredResponse response = ((IASBIData)(this)).WriteSecured(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginWriteSecured
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginWriteSecured(WriteSecuredRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginWriteSecured(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginWriteSecured
        /// </summary>
        public IAsyncResult BeginWriteSecured(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, AsyncCallback callback, object asyncState) {
            WriteSecuredRequest request = new WriteSecuredRequest(items, values, user, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginWriteSecured(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndWriteSecured
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteSecuredResponse IASBIData.EndWriteSecured(IAsyncResult result) {
            return this.Channel.EndWriteSecured(result);
        }
        
        /// <summary>
        /// EndWriteSecured
        /// </summary>
        public ArchestrAResult EndWriteSecured(IAsyncResult result, out ItemStatusCollection status) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            WriteSecuredResponse response = ((IASBIData)(this)).EndWriteSecured(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// WriteConfirmed
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteConfirmedResponse IASBIData.WriteConfirmed(WriteConfirmedRequest request) {
            return this.Channel.WriteConfirmed(request);
        }
        
        /// <summary>
        /// WriteConfirmed
        /// </summary>
        public ArchestrAResult WriteConfirmed(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor, out WriteValue valueReceived, out long writeToken) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            WriteConfirmedRequest request = new WriteConfirmedRequest(item, value, user, supervisor);
            Connection.Sign(request, this.ConnectionId);
            WriteConfirmedResponse response = ((IASBIData)(this)).WriteConfirmed(request);
            valueReceived = null;
            writeToken = 0;
            if (Connection.IsValidResponse(response)) {
                valueReceived = response.ValueReceived;
                writeToken = response.WriteToken;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// BeginWriteConfirmed
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginWriteConfirmed(WriteConfirmedRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginWriteConfirmed(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginWriteConfirmed
        /// </summary>
        public IAsyncResult BeginWriteConfirmed(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor, AsyncCallback callback, object asyncState) {
            WriteConfirmedRequest request = new WriteConfirmedRequest(item, value, user, supervisor);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginWriteConfirmed(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndWriteConfirmed
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteConfirmedResponse IASBIData.EndWriteConfirmed(IAsyncResult result) {
            return this.Channel.EndWriteConfirmed(result);
        }
        
        /// <summary>
        /// EndWriteConfirmed
        /// </summary>
        public ArchestrAResult EndWriteConfirmed(IAsyncResult result, out WriteValue valueReceived, out long writeToken) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            WriteConfirmedResponse response = ((IASBIData)(this)).EndWriteConfirmed(result);
            valueReceived = null;
            writeToken = 0;
            if (Connection.IsValidResponse(response)) {
                valueReceived = response.ValueReceived;
                writeToken = response.WriteToken;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// ConfirmWrite
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        ConfirmWriteResponse IASBIData.ConfirmWrite(ConfirmWriteRequest request) {
            return this.Channel.ConfirmWrite(request);
        }
        
        /// <summary>
        /// ConfirmWrite
        /// </summary>
        public ArchestrAResult ConfirmWrite(ItemIdentity item, long writeToken, WriteValue value, UserToken user, UserToken supervisor, uint writeHandle) {
            ArchestrAResult result = ArchestrAResult.Create();
            ConfirmWriteRequest request = new ConfirmWriteRequest(item, writeToken, value, user, supervisor, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            ConfirmWriteResponse response = ((IASBIData)(this)).ConfirmWrite(request);
            if (Connection.IsValidResponse(response)) {
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginConfirmWrite
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginConfirmWrite(ConfirmWriteRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginConfirmWrite(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginConfirmWrite
        /// </summary>
        public IAsyncResult BeginConfirmWrite(ItemIdentity item, long writeToken, WriteValue value, UserToken user, UserToken supervisor, uint writeHandle, AsyncCallback callback, object asyncState) {
            ConfirmWriteRequest request = new ConfirmWriteRequest(item, writeToken, value, user, supervisor, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginConfirmWrite(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndConfirmWrite
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        ConfirmWriteResponse IASBIData.EndConfirmWrite(IAsyncResult result) {
            return this.Channel.EndConfirmWrite(result);
        }
        
        /// <summary>
        /// EndConfirmWrite
        /// </summary>
        public ArchestrAResult EndConfirmWrite(IAsyncResult result) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            ConfirmWriteResponse response = ((IASBIData)(this)).EndConfirmWrite(result);
            if (Connection.IsValidResponse(response)) {
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// PublishWriteComplete
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        PublishWriteCompleteResponse IASBIData.PublishWriteComplete(PublishWriteCompleteRequest request) {
            return this.Channel.PublishWriteComplete(request);
        }
        
        /// <summary>
        /// PublishWriteComplete
        /// </summary>
        public ArchestrAResult PublishWriteComplete(out ItemWriteCompleteCollection completeWrites) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            PublishWriteCompleteRequest request = new PublishWriteCompleteRequest();
            Connection.Sign(request, this.ConnectionId);
            PublishWriteCompleteResponse response = ((IASBIData)(this)).PublishWriteComplete(request);
            completeWrites = null;
            if (Connection.IsValidResponse(response)) {
                completeWrites = response.CompleteWrites;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// BeginPublishWriteComplete
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginPublishWriteComplete(PublishWriteCompleteRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginPublishWriteComplete(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginPublishWriteComplete
        /// </summary>
        public IAsyncResult BeginPublishWriteComplete(AsyncCallback callback, object asyncState) {
            PublishWriteCompleteRequest request = new PublishWriteCompleteRequest();
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginPublishWriteComplete(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndPublishWriteComplete
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        PublishWriteCompleteResponse IASBIData.EndPublishWriteComplete(IAsyncResult result) {
            return this.Channel.EndPublishWriteComplete(result);
        }
        
        /// <summary>
        /// EndPublishWriteComplete
        /// </summary>
        public ArchestrAResult EndPublishWriteComplete(IAsyncResult result, out ItemWriteCompleteCollection completeWrites) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            PublishWriteCompleteResponse response = ((IASBIData)(this)).EndPublishWriteComplete(result);
            completeWrites = null;
            if (Connection.IsValidResponse(response)) {
                completeWrites = response.CompleteWrites;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// CreateSubscription
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        CreateSubscriptionResponse IASBIData.CreateSubscription(CreateSubscriptionRequest request) {
            return this.Channel.CreateSubscription(request);
        }
        
        /// <summary>
        /// CreateSubscription
        /// </summary>
        public ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId) {
            ArchestrAResult result = ArchestrAResult.Create();
            CreateSubscriptionRequest request = new CreateSubscriptionRequest(maxQueueSize, sampleInterval);
            Connection.Sign(request, this.ConnectionId);
            CreateSubscriptionResponse response = ((IASBIData)(this)).CreateSubscription(request);
            subscriptionId = 0;
            if (Connection.IsValidResponse(response)) {
                subscriptionId = response.SubscriptionId;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginCreateSubscription
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginCreateSubscription(CreateSubscriptionRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginCreateSubscription(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginCreateSubscription
        /// </summary>
        public IAsyncResult BeginCreateSubscription(long maxQueueSize, ulong sampleInterval, AsyncCallback callback, object asyncState) {
            CreateSubscriptionRequest request = new CreateSubscriptionRequest(maxQueueSize, sampleInterval);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginCreateSubscription(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndCreateSubscription
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        CreateSubscriptionResponse IASBIData.EndCreateSubscription(IAsyncResult result) {
            return this.Channel.EndCreateSubscription(result);
        }
        
        /// <summary>
        /// EndCreateSubscription
        /// </summary>
        public ArchestrAResult EndCreateSubscription(IAsyncResult result, out long subscriptionId) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            CreateSubscriptionResponse response = ((IASBIData)(this)).EndCreateSubscription(result);
            subscriptionId = 0;
            if (Connection.IsValidResponse(response)) {
                subscriptionId = response.SubscriptionId;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// SetSubscriptionState
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SetSubscriptionStateResponse IASBIData.SetSubscriptionState(SetSubscriptionStateRequest request) {
            return this.Channel.SetSubscriptionState(request);
        }
        
        /// <summary>
        /// SetSubscriptionState
        /// </summary>
        public ArchestrAResult SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange) {
            ArchestrAResult result = ArchestrAResult.Create();
            SetSubscriptionStateRequest request = new SetSubscriptionStateRequest(subscriptionId, newState, stateToChange);
            Connection.Sign(request, this.ConnectionId);
            SetSubscriptionStateResponse response = ((IASBIData)(this)).SetSubscriptionState(request);
            if (Connection.IsValidResponse(response)) {
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginSetSubscriptionState
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginSetSubscriptionState(SetSubscriptionStateRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginSetSubscriptionState(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginSetSubscriptionState
        /// </summary>
        public IAsyncResult BeginSetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange, AsyncCallback callback, object asyncState) {
            SetSubscriptionStateRequest request = new SetSubscriptionStateRequest(subscriptionId, newState, stateToChange);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginSetSubscriptionState(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndSetSubscriptionState
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        SetSubscriptionStateResponse IASBIData.EndSetSubscriptionState(IAsyncResult result) {
            return this.Channel.EndSetSubscriptionState(result);
        }
        
        /// <summary>
        /// EndSetSubscriptionState
        /// </summary>
        public ArchestrAResult EndSetSubscriptionState(IAsyncResult result) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            SetSubscriptionStateResponse response = ((IASBIData)(this)).EndSetSubscriptionState(result);
            if (Connection.IsValidResponse(response)) {
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// GetSubscriptionState
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetSubscriptionStateResponse IASBIData.GetSubscriptionState(GetSubscriptionStateRequest request) {
            return this.Channel.GetSubscriptionState(request);
        }
        
        /// <summary>
        /// GetSubscriptionState
        /// </summary>
        public ArchestrAResult GetSubscriptionState(long subscriptionId, ushort stateToGet, out Variant state) {
            ArchestrAResult result = ArchestrAResult.Create();
            GetSubscriptionStateRequest request = new GetSubscriptionStateRequest(subscriptionId, stateToGet);
            Connection.Sign(request, this.ConnectionId);
            GetSubscriptionStateResponse response = ((IASBIData)(this)).GetSubscriptionState(request);
            state = null;
            if (Connection.IsValidResponse(response)) {
                state = response.State;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginGetSubscriptionState
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginGetSubscriptionState(GetSubscriptionStateRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetSubscriptionState(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginGetSubscriptionState
        /// </summary>
        public IAsyncResult BeginGetSubscriptionState(long subscriptionId, ushort stateToGet, AsyncCallback callback, object asyncState) {
            GetSubscriptionStateRequest request = new GetSubscriptionStateRequest(subscriptionId, stateToGet);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginGetSubscriptionState(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndGetSubscriptionState
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetSubscriptionStateResponse IASBIData.EndGetSubscriptionState(IAsyncResult result) {
            return this.Channel.EndGetSubscriptionState(result);
        }
        
        /// <summary>
        /// EndGetSubscriptionState
        /// </summary>
        public ArchestrAResult EndGetSubscriptionState(IAsyncResult result, out Variant state) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            GetSubscriptionStateResponse response = ((IASBIData)(this)).EndGetSubscriptionState(result);
            state = null;
            if (Connection.IsValidResponse(response)) {
                state = response.State;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// DeleteSubscription
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        DeleteSubscriptionResponse IASBIData.DeleteSubscription(DeleteSubscriptionRequest request) {
            return this.Channel.DeleteSubscription(request);
        }
        
        /// <summary>
        /// DeleteSubscription
        /// </summary>
        public ArchestrAResult DeleteSubscription(long subscriptionId) {
            ArchestrAResult result = ArchestrAResult.Create();
            DeleteSubscriptionRequest request = new DeleteSubscriptionRequest(subscriptionId);
            Connection.Sign(request, this.ConnectionId);
            DeleteSubscriptionResponse response = ((IASBIData)(this)).DeleteSubscription(request);
            if (Connection.IsValidResponse(response)) {
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginDeleteSubscription
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginDeleteSubscription(DeleteSubscriptionRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginDeleteSubscription(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginDeleteSubscription
        /// </summary>
        public IAsyncResult BeginDeleteSubscription(long subscriptionId, AsyncCallback callback, object asyncState) {
            DeleteSubscriptionRequest request = new DeleteSubscriptionRequest(subscriptionId);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginDeleteSubscription(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndDeleteSubscription
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        DeleteSubscriptionResponse IASBIData.EndDeleteSubscription(IAsyncResult result) {
            return this.Channel.EndDeleteSubscription(result);
        }
        
        /// <summary>
        /// EndDeleteSubscription
        /// </summary>
        public ArchestrAResult EndDeleteSubscription(IAsyncResult result) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            DeleteSubscriptionResponse response = ((IASBIData)(this)).EndDeleteSubscription(result);
            if (Connection.IsValidResponse(response)) {
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// AddMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        AddMonitoredItemsResponse IASBIData.AddMonitoredItems(AddMonitoredItemsRequest request) {
            return this.Channel.AddMonitoredItems(request);
        }
        
        /// <summary>
        /// AddMonitoredItems
        /// </summary>
        public ArchestrAResult AddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities) {
            ArchestrAResult result = ArchestrAResult.Create();
            AddMonitoredItemsRequest request = new AddMonitoredItemsRequest(subscriptionId, items, requireId);
            Connection.Sign(request, this.ConnectionId);
            AddMonitoredItemsResponse response = ((IASBIData)(this)).AddMonitoredItems(request);
            status = null;
            itemCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                itemCapabilities = response.ItemCapabilities;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginAddMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginAddMonitoredItems(AddMonitoredItemsRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginAddMonitoredItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginAddMonitoredItems
        /// </summary>
        public IAsyncResult BeginAddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, AsyncCallback callback, object asyncState) {
            AddMonitoredItemsRequest request = new AddMonitoredItemsRequest(subscriptionId, items, requireId);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginAddMonitoredItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndAddMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        AddMonitoredItemsResponse IASBIData.EndAddMonitoredItems(IAsyncResult result) {
            return this.Channel.EndAddMonitoredItems(result);
        }
        
        /// <summary>
        /// EndAddMonitoredItems
        /// </summary>
        public ArchestrAResult EndAddMonitoredItems(IAsyncResult result, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            AddMonitoredItemsResponse response = ((IASBIData)(this)).EndAddMonitoredItems(result);
            status = null;
            itemCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                itemCapabilities = response.ItemCapabilities;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// DeleteMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        DeleteMonitoredItemsResponse IASBIData.DeleteMonitoredItems(DeleteMonitoredItemsRequest request) {
            return this.Channel.DeleteMonitoredItems(request);
        }
        
        /// <summary>
        /// DeleteMonitoredItems
        /// </summary>
        public ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, out ItemStatusCollection status) {
            ArchestrAResult result = ArchestrAResult.Create();
            DeleteMonitoredItemsRequest request = new DeleteMonitoredItemsRequest(subscriptionId, items);
            Connection.Sign(request, this.ConnectionId);
            DeleteMonitoredItemsResponse response = ((IASBIData)(this)).DeleteMonitoredItems(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginDeleteMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginDeleteMonitoredItems(DeleteMonitoredItemsRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginDeleteMonitoredItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginDeleteMonitoredItems
        /// </summary>
        public IAsyncResult BeginDeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, AsyncCallback callback, object asyncState) {
            DeleteMonitoredItemsRequest request = new DeleteMonitoredItemsRequest(subscriptionId, items);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginDeleteMonitoredItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndDeleteMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        DeleteMonitoredItemsResponse IASBIData.EndDeleteMonitoredItems(IAsyncResult result) {
            return this.Channel.EndDeleteMonitoredItems(result);
        }
        
        /// <summary>
        /// EndDeleteMonitoredItems
        /// </summary>
        public ArchestrAResult EndDeleteMonitoredItems(IAsyncResult result, out ItemStatusCollection status) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            DeleteMonitoredItemsResponse response = ((IASBIData)(this)).EndDeleteMonitoredItems(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// GetMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetMonitoredItemsResponse IASBIData.GetMonitoredItems(GetMonitoredItemsRequest request) {
            return this.Channel.GetMonitoredItems(request);
        }
        
        /// <summary>
        /// GetMonitoredItems
        /// </summary>
        public ArchestrAResult GetMonitoredItems(long subscriptionId, out MonitoredItemCollection items) {
            ArchestrAResult result = ArchestrAResult.Create();
            GetMonitoredItemsRequest request = new GetMonitoredItemsRequest(subscriptionId);
            Connection.Sign(request, this.ConnectionId);
            GetMonitoredItemsResponse response = ((IASBIData)(this)).GetMonitoredItems(request);
            items = null;
            if (Connection.IsValidResponse(response)) {
                items = response.Items;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginGetMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginGetMonitoredItems(GetMonitoredItemsRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginGetMonitoredItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginGetMonitoredItems
        /// </summary>
        public IAsyncResult BeginGetMonitoredItems(long subscriptionId, AsyncCallback callback, object asyncState) {
            GetMonitoredItemsRequest request = new GetMonitoredItemsRequest(subscriptionId);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginGetMonitoredItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndGetMonitoredItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        GetMonitoredItemsResponse IASBIData.EndGetMonitoredItems(IAsyncResult result) {
            return this.Channel.EndGetMonitoredItems(result);
        }
        
        /// <summary>
        /// EndGetMonitoredItems
        /// </summary>
        public ArchestrAResult EndGetMonitoredItems(IAsyncResult result, out MonitoredItemCollection items) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            GetMonitoredItemsResponse response = ((IASBIData)(this)).EndGetMonitoredItems(result);
            items = null;
            if (Connection.IsValidResponse(response)) {
                items = response.Items;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// Publish
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        PublishResponse IASBIData.Publish(PublishRequest request) {
            return this.Channel.Publish(request);
        }
        
        /// <summary>
        /// Publish
        /// </summary>
        public ArchestrAResult Publish(long subscriptionId, out ItemStatusCollection status, out MonitoredItemValueCollection values) {
            ArchestrAResult result = ArchestrAResult.Create();
            PublishRequest request = new PublishRequest(subscriptionId);
            Connection.Sign(request, this.ConnectionId);
            PublishResponse response = ((IASBIData)(this)).Publish(request);
            status = null;
            values = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                values = response.Values;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginPublish
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginPublish(PublishRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginPublish(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginPublish
        /// </summary>
        public IAsyncResult BeginPublish(long subscriptionId, AsyncCallback callback, object asyncState) {
            PublishRequest request = new PublishRequest(subscriptionId);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginPublish(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndPublish
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        PublishResponse IASBIData.EndPublish(IAsyncResult result) {
            return this.Channel.EndPublish(result);
        }
        
        /// <summary>
        /// EndPublish
        /// </summary>
        public ArchestrAResult EndPublish(IAsyncResult result, out ItemStatusCollection status, out MonitoredItemValueCollection values) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            PublishResponse response = ((IASBIData)(this)).EndPublish(result);
            status = null;
            values = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                values = response.Values;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// RegisterItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        RegisterItemsResponse IASBIData.RegisterItems(RegisterItemsRequest request) {
            return this.Channel.RegisterItems(request);
        }
        
        /// <summary>
        /// RegisterItems
        /// </summary>
        public ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, bool registerOnly, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities) {
            ArchestrAResult result = ArchestrAResult.Create();
            RegisterItemsRequest request = new RegisterItemsRequest(items, requireId, registerOnly);
            Connection.Sign(request, this.ConnectionId);
            RegisterItemsResponse response = ((IASBIData)(this)).RegisterItems(request);
            status = null;
            itemCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                itemCapabilities = response.ItemCapabilities;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginRegisterItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginRegisterItems(RegisterItemsRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginRegisterItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginRegisterItems
        /// </summary>
        public IAsyncResult BeginRegisterItems(ItemIdentityCollection items, bool requireId, bool registerOnly, AsyncCallback callback, object asyncState) {
            RegisterItemsRequest request = new RegisterItemsRequest(items, requireId, registerOnly);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginRegisterItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndRegisterItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        RegisterItemsResponse IASBIData.EndRegisterItems(IAsyncResult result) {
            return this.Channel.EndRegisterItems(result);
        }
        
        /// <summary>
        /// EndRegisterItems
        /// </summary>
        public ArchestrAResult EndRegisterItems(IAsyncResult result, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            RegisterItemsResponse response = ((IASBIData)(this)).EndRegisterItems(result);
            status = null;
            itemCapabilities = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                itemCapabilities = response.ItemCapabilities;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// UnregisterItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        UnregisterItemsResponse IASBIData.UnregisterItems(UnregisterItemsRequest request) {
            return this.Channel.UnregisterItems(request);
        }
        
        /// <summary>
        /// UnregisterItems
        /// </summary>
        public ArchestrAResult UnregisterItems(ItemIdentityCollection items, out ItemStatusCollection status) {
            ArchestrAResult result = ArchestrAResult.Create();
            UnregisterItemsRequest request = new UnregisterItemsRequest(items);
            Connection.Sign(request, this.ConnectionId);
            UnregisterItemsResponse response = ((IASBIData)(this)).UnregisterItems(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginUnregisterItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginUnregisterItems(UnregisterItemsRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginUnregisterItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginUnregisterItems
        /// </summary>
        public IAsyncResult BeginUnregisterItems(ItemIdentityCollection items, AsyncCallback callback, object asyncState) {
            UnregisterItemsRequest request = new UnregisterItemsRequest(items);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginUnregisterItems(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndUnregisterItems
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        UnregisterItemsResponse IASBIData.EndUnregisterItems(IAsyncResult result) {
            return this.Channel.EndUnregisterItems(result);
        }
        
        /// <summary>
        /// EndUnregisterItems
        /// </summary>
        public ArchestrAResult EndUnregisterItems(IAsyncResult result, out ItemStatusCollection status) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            UnregisterItemsResponse response = ((IASBIData)(this)).EndUnregisterItems(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
        
        /// <summary>
        /// WriteBasic
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteBasicResponse IASBIData.WriteBasic(WriteBasicRequest request) {
            return this.Channel.WriteBasic(request);
        }
        
        /// <summary>
        /// WriteBasic
        /// </summary>
        public ArchestrAResult WriteBasic(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, out ItemStatusCollection status) {
            ArchestrAResult result = ArchestrAResult.Create();
            WriteBasicRequest request = new WriteBasicRequest(items, values, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            WriteBasicResponse response = ((IASBIData)(this)).WriteBasic(request);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                result.Concatenate(response.Result);
            }
            else {
                result.AddErrorMessage(Resources.InvalidResponse);
            }
            return result;
        }
        
        /// <summary>
        /// BeginWriteBasic
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        IAsyncResult IASBIData.BeginWriteBasic(WriteBasicRequest request, AsyncCallback callback, object asyncState) {
            return this.Channel.BeginWriteBasic(request, callback, asyncState);
        }
        
        /// <summary>
        /// BeginWriteBasic
        /// </summary>
        public IAsyncResult BeginWriteBasic(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, AsyncCallback callback, object asyncState) {
            WriteBasicRequest request = new WriteBasicRequest(items, values, writeHandle);
            Connection.Sign(request, this.ConnectionId);
            return ((IASBIData)(this)).BeginWriteBasic(request, callback, asyncState);
        }
        
        /// <summary>
        /// EndWriteBasic
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        WriteBasicResponse IASBIData.EndWriteBasic(IAsyncResult result) {
            return this.Channel.EndWriteBasic(result);
        }
        
        /// <summary>
        /// EndWriteBasic
        /// </summary>
        public ArchestrAResult EndWriteBasic(IAsyncResult result, out ItemStatusCollection status) {
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            WriteBasicResponse response = ((IASBIData)(this)).EndWriteBasic(result);
            status = null;
            if (Connection.IsValidResponse(response)) {
                status = response.Status;
                archestrAResult.Concatenate(response.Result);
            }
            else {
                archestrAResult.AddErrorMessage(Resources.InvalidResponse);
            }
            return archestrAResult;
        }
    }
}
