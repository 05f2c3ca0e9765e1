using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;


namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common {

	public interface IASBIDataV2Proxy : IArchestrAServiceProxy {
		/// <summary>Sends a synchronous request to read the current value for the identified item.</summary>
		/// <param name="items">The collection of item identities whose values are to be read.</param>
		/// <param name="status">An array of status items that provide the status for each item whose value is being read.</param>
		/// <param name="values">An array of item values that set forth the current values for each instance of the item identified in the Items input parameter.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult Read(ItemIdentityCollection items, out ItemStatusCollection status, out RuntimeValueCollection values);
		
		/// <summary>Sends an asynchronous request to read the current value for the identified item.</summary>
		/// <param name="items">The collection of item identities whose values are to be read.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginRead(ItemIdentityCollection items, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to read the current value for the identified item.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each item whose value is being read.</param>
		/// <param name="values">An array of item values that set forth the current values for each instance of the item identified in the Items input parameter.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndRead(IAsyncResult result, out ItemStatusCollection status, out RuntimeValueCollection values);
		
		/// <summary>Sends a synchronous request to write the specified data to the identified items.</summary>
		/// <param name="items">The collection of item identities to which new values are to be written.</param>
		/// <param name="values">The collection of item values to be written to the specified items.</param>
		/// <param name="user">Delivers user context (when using non-security modes).</param>
		/// <param name="writeHandle">A Client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="status">An array of status items that provide the status for each item included in the 
		/// request to write the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult WriteUser(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, out ItemStatusCollection status);
		
		/// <summary>Sends an asynchronous request to write the specified data to the identified items.</summary>
		/// <param name="items">The collection of item identities to which new values are to be written.</param>
		/// <param name="values">The collection of item values to be written to the specified items.</param>
		/// <param name="user">Delivers user context (when using non-security modes).</param>
		/// <param name="writeHandle">A Client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginWriteUser(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to write the specified data to the identified items.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each item included in the 
		/// request to write the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndWriteUser(IAsyncResult result, out ItemStatusCollection status);
		
		/// <summary>Sends a synchronous request to write the specified data to the identified items.</summary>
		/// <param name="items">The collection of item identities to which new values are to be written.</param>
		/// <param name="values">The collection of item values to be written to the specified items.</param>
		/// <param name="user">Delivers user context (when using non-security modes).</param>
		/// <param name="supervisor">Identifies the supervisor that is to verify the write.</param>
		/// <param name="writeHandle">A Client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="status">An array of status items that provide the status for each item included in the 
		/// request to write the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult WriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle, out ItemStatusCollection status);
		
		/// <summary>Sends an asynchronous request to write the specified data to the identified items.</summary>
		/// <param name="items">The collection of item identities to which new values are to be written.</param>
		/// <param name="values">The collection of item values to be written to the specified items.</param>
		/// <param name="user">Delivers user context (when using non-security modes).</param>
		/// <param name="supervisor">Identifies the supervisor that is to verify the write.</param>
		/// <param name="writeHandle">A Client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginWriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to write the specified data to the identified items.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each item included in the 
		/// request to write the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndWriteVerified(IAsyncResult result, out ItemStatusCollection status);
		
		/// <summary>Sends a synchronous request to write the specified data to the identified items.</summary>
		/// <param name="items">The collection of item identities to which new values are to be written.</param>
		/// <param name="values">The collection of item values to be written to the specified items.</param>
		/// <param name="user">Delivers user context (when using non-security modes).</param>
		/// <param name="writeHandle">A Client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="status">An array of status items that provide the status for each item included in the 
		/// request to write the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult WriteSecured(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, out ItemStatusCollection status);
		
		/// <summary>Sends an asynchronous request to write the specified data to the identified items.</summary>
		/// <param name="items">The collection of item identities to which new values are to be written.</param>
		/// <param name="values">The collection of item values to be written to the specified items.</param>
		/// <param name="user">Delivers user context (when using non-security modes).</param>
		/// <param name="writeHandle">A Client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginWriteSecured(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to write the specified data to the identified items.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each item included in the 
		/// request to write the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndWriteSecured(IAsyncResult result, out ItemStatusCollection status);
		
		/// <summary>Sends a synchronous request to write a value to an identified item.</summary>
		/// <param name="item">Identifies the item to which the value is to be written.</param>
		/// <param name="value">The value to be written to the item.</param>
		/// <param name="user">The client-submitted user context.</param>
		/// <param name="supervisor">The supervisor user context (required when the value requires verification).</param>
		/// <param name="valueReceived">When the operation returns successfully, contains the value that was actually sent to the Application Server.</param>
		/// <param name="writeToken">Uniquely identifies this write if an additional confirmation of value delivery is required.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult WriteConfirmed(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor, out WriteValue valueReceived, out long writeToken);
		
		/// <summary>Sends an asynchronous request to write a value to an identified item.</summary>
		/// <param name="item">Identifies the item to which the value is to be written.</param>
		/// <param name="value">The value to be written to the item.</param>
		/// <param name="user">The client-submitted user context.</param>
		/// <param name="supervisor">The supervisor user context (required when the value requires verification).</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginWriteConfirmed(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to write a value to an identified item.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="valueReceived">When the operation returns successfully, contains the value that was actually sent to the Application Server.</param>
		/// <param name="writeToken">Uniquely identifies this write if an additional confirmation of value delivery is required.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndWriteConfirmed(IAsyncResult result, out WriteValue valueReceived, out long writeToken);
		
		/// <summary>Sends a synchronous request to confirm delivery of a written value to an identified item.</summary>
		/// <param name="item">Identifies the item to which the value is to be written.</param>
		/// <param name="writeToken">Uniquely identifies this write transaction.</param>
		/// <param name="value">The value to be written to the item.</param>
		/// <param name="user">The client-submitted user context.</param>
		/// <param name="supervisor">The supervisor user context (required when the value requires verification).</param>
		/// <param name="writeHandle">A client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult ConfirmWrite(ItemIdentity item, long writeToken, WriteValue value, UserToken user, UserToken supervisor, uint writeHandle);
		
		/// <summary>Sends an asynchronous request to confirm delivery of a written value to an identified item.</summary>
		/// <param name="item">Identifies the item to which the value is to be written.</param>
		/// <param name="writeToken">Uniquely identifies this write transaction.</param>
		/// <param name="value">The value to be written to the item.</param>
		/// <param name="user">The client-submitted user context.</param>
		/// <param name="supervisor">The supervisor user context (required when the value requires verification).</param>
		/// <param name="writeHandle">A client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginConfirmWrite(ItemIdentity item, long writeToken, WriteValue value, UserToken user, UserToken supervisor, uint writeHandle, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to confirm delivery of a written value to an identified item.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndConfirmWrite(IAsyncResult result);
		
		/// <summary>Sends a synchronous request that publishes the results of all writes for which delivery has been confirmed.</summary>
		/// <param name="completeWrites">An array of item writes that have been confirmed since the last call to this operation.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult PublishWriteComplete(out ItemWriteCompleteCollection completeWrites);
		
		/// <summary>Sends an asynchronous request that publishes the results of all writes for which delivery has been confirmed.</summary>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginPublishWriteComplete(AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request that publishes the results of all writes for which delivery has been confirmed.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="completeWrites">An array of item writes that have been confirmed since the last call to this operation.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndPublishWriteComplete(IAsyncResult result, out ItemWriteCompleteCollection completeWrites);
		
		/// <summary>Sends a synchronous request to create a subscription with the specified maximum queue size and sample interval.</summary>
		/// <param name="maxQueueSize">The maximum number of values to be cached at any point in time in case the client endpoint can't process the incoming data.</param>
		/// <param name="sampleInterval">The number of milliseconds between data samples.</param>
		/// <param name="subscriptionId">When the call to create the subscription is successful, contains the id of the subscription that was created.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId);
		
		/// <summary>Sends an asynchronous request to create a subscription with the specified maximum queue size and sample interval.</summary>
		/// <param name="maxQueueSize">The maximum number of values to be cached at any point in time in case the client endpoint can't process the incoming data.</param>
		/// <param name="sampleInterval">The number of milliseconds between data samples.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginCreateSubscription(long maxQueueSize, ulong sampleInterval, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to create a subscription with the specified maximum queue size and sample interval.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="subscriptionId">When the call to create the subscription is successful, contains the id of the subscription that was created.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndCreateSubscription(IAsyncResult result, out long subscriptionId);
		
		/// <summary>Sends a synchronous request to set the state of the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="newState">The new value for the subscription state.</param>
		/// <param name="stateToChange">The state for the subscription that is to be set.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange);
		
		/// <summary>Sends an asynchronous request to set the state of the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="newState">The new value for the subscription state.</param>
		/// <param name="stateToChange">The state for the subscription that is to be set.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginSetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to set the state of the identified subscription.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndSetSubscriptionState(IAsyncResult result);
		
		/// <summary>Sends a synchronous request to get the state of the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="stateToGet">The state to be obtained from the subscription.</param>
		/// <param name="state">The subscription state being retrieved.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult GetSubscriptionState(long subscriptionId, ushort stateToGet, out Variant state);
		
		/// <summary>Sends an asynchronous request to get the state of the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="stateToGet">The state to be obtained from the subscription.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginGetSubscriptionState(long subscriptionId, ushort stateToGet, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to get the state of the identified subscription.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="state">The subscription state being retrieved.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndGetSubscriptionState(IAsyncResult result, out Variant state);
		
		/// <summary>Sends a synchronous request to delete the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult DeleteSubscription(long subscriptionId);
		
		/// <summary>Sends an asynchronous request to delete the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginDeleteSubscription(long subscriptionId, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to delete the identified subscription.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndDeleteSubscription(IAsyncResult result);
		
		/// <summary>Sends a synchronous request to add monitored items to the specified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="items">The items to be added to the subscription.</param>
		/// <param name="requireId">If true and the system is unable to return a server item id for an item, that item will not be added to the subscription.</param>
		/// <param name="status">An array of status items that provide the status for each monitored item 
		/// that is created in response to a request to add an item.</param>
		/// <param name="itemCapabilities">An array of item registrations that describe the capabilities of each item whose monitoring is being 
		/// requested, including the appropriate item id (if the client so requests).</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult AddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);
		
		/// <summary>Sends an asynchronous request to add monitored items to the specified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="items">The items to be added to the subscription.</param>
		/// <param name="requireId">If true and the system is unable to return a server item id for an item, that item will not be added to the subscription.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginAddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to add monitored items to the specified subscription.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each monitored item 
		/// that is created in response to a request to add an item.</param>
		/// <param name="itemCapabilities">An array of item registrations that describe the capabilities of each item whose monitoring is being 
		/// requested, including the appropriate item id (if the client so requests).</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndAddMonitoredItems(IAsyncResult result, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);
		
		/// <summary>Sends a synchronous request to delete monitored items from the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="items">The collection of monitored item instances to be deleted.</param>
		/// <param name="status">An array of status items that provide the status for each monitored item 
		/// that is deleted in response to a request to delete the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, out ItemStatusCollection status);
		
		/// <summary>Sends an asynchronous request to delete monitored items from the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="items">The collection of monitored item instances to be deleted.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginDeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to delete monitored items from the identified subscription.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each monitored item 
		/// that is deleted in response to a request to delete the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndDeleteMonitoredItems(IAsyncResult result, out ItemStatusCollection status);
		
		/// <summary>Sends a synchronous request to get the monitored items belonging to the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="items">An array of monitored item instances.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult GetMonitoredItems(long subscriptionId, out MonitoredItemCollection items);
		
		/// <summary>Sends an asynchronous request to get the monitored items belonging to the identified subscription.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginGetMonitoredItems(long subscriptionId, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to get the monitored items belonging to the identified subscription.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="items">An array of monitored item instances.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndGetMonitoredItems(IAsyncResult result, out MonitoredItemCollection items);
		
		/// <summary>Sends a synchronous request to publish all values for monitored items belonging to the subscription since the last publish request.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="status">An array of status items that provide the status for each 
		/// monitored item being published.</param>
		/// <param name="values">An array of monitored item values.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult Publish(long subscriptionId, out ItemStatusCollection status, out MonitoredItemValueCollection values);
		
		/// <summary>Sends an asynchronous request to publish all values for monitored items belonging to the subscription since the last publish request.</summary>
		/// <param name="subscriptionId">Represents the server-assigned id that is returned in response to a request to create a subscription.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginPublish(long subscriptionId, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to publish all values for monitored items belonging to the subscription since the last publish request.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each 
		/// monitored item being published.</param>
		/// <param name="values">An array of monitored item values.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndPublish(IAsyncResult result, out ItemStatusCollection status, out MonitoredItemValueCollection values);
		
		/// <summary>Sends a synchronous request for the archestra.server to establish connections with the 
		/// datasources that provide the specified items.</summary>
		/// <param name="items">The collection of item identities that requests that the archestra.server connect to their respective datasources.</param>
		/// <param name="requireId">When true, the archestra.server will fail the request to register 
		/// the identified item if an item id cannot be obtained for the item.</param>
		/// <param name="registerOnly">If true, registers the items without return values.</param>
		/// <param name="status">An array of status items that provide the status for each item 
		/// that is identified in the request to register the item.</param>
		/// <param name="itemCapabilities">When requested by the client in the call to register the items, a 
		/// collection of item registrations, one for each registered item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, bool registerOnly, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);
		
		/// <summary>Sends an asynchronous request for the archestra.server to establish connections with the 
		/// datasources that provide the specified items.</summary>
		/// <param name="items">The collection of item identities that requests that the archestra.server connect to their respective datasources.</param>
		/// <param name="requireId">When true, the archestra.server will fail the request to register 
		/// the identified item if an item id cannot be obtained for the item.</param>
		/// <param name="registerOnly">If true, registers the items without return values.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginRegisterItems(ItemIdentityCollection items, bool requireId, bool registerOnly, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request for the archestra.server to establish connections with the 
		/// datasources that provide the specified items.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each item 
		/// that is identified in the request to register the item.</param>
		/// <param name="itemCapabilities">When requested by the client in the call to register the items, a 
		/// collection of item registrations, one for each registered item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndRegisterItems(IAsyncResult result, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);
		
		/// <summary>Sends a synchronous request that the archestra.server delete the connection to a datasource
		/// that provides the specified item.</summary>
		/// <param name="items">The collection of item instances that identifies the instances that are
		/// to be unregistered.</param>
		/// <param name="status">An array of status items that provide the status for each item 
		/// that is identified in the request to unregister the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult UnregisterItems(ItemIdentityCollection items, out ItemStatusCollection status);
		
		/// <summary>Sends an asynchronous request that the archestra.server delete the connection to a datasource
		/// that provides the specified item.</summary>
		/// <param name="items">The collection of item instances that identifies the instances that are 
		/// to be unregistered.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the operation.</returns>
		IAsyncResult BeginUnregisterItems(ItemIdentityCollection items, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request that the archestra.server delete the connection to a datasource
		/// that provides the specified item.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each item 
		/// that is identified in the request to unregister the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndUnregisterItems(IAsyncResult result, out ItemStatusCollection status);
		
		/// <summary>Sends a synchronous request to write the specified data to the identified items.</summary>
		/// <param name="items">An array of item identities to which new values are to be written, one for each new item value.</param>
		/// <param name="values">An array of item values to be written to the specified items.</param>
		/// <param name="writeHandle">A Client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="status">An array of status items that provide the status for each item included in the 
		/// request to write the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult Write(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, out ItemStatusCollection status);
		
		/// <summary>Sends an asynchronous request to write the specified data to the identified items.</summary>
		/// <param name="items">An array of item identities to which new values are to be written, one for each new item value.</param>
		/// <param name="values">An array of item values to be written to the specified items.</param>
		/// <param name="writeHandle">A Client-defined handle that is returned in the resulting Written event 
		/// or DataChange event and identifies the write request.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginWrite(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to write the specified data to the identified items.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="status">An array of status items that provide the status for each item included in the 
		/// request to write the item.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndWrite(IAsyncResult result, out ItemStatusCollection status);
		
		/// <summary>Sends a synchronous request to activate the identified user for a session that employs 
		/// the WS-Secure method of security.</summary>
		/// <param name="userToken">The user token to be authenticated and activated.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult ActivateUser(UserToken userToken);
		
		/// <summary>Sends an asynchronous request to activate the identified user for a session that employs 
		/// the WS-Secure security method.</summary>
		/// <param name="userToken">The user token to be authenticated and activated.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginActivateUser(UserToken userToken, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous request to activate the identified user for a session that employs 
		/// the WS-Secure method of security.</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndActivateUser(IAsyncResult result);
		
		/// <summary>Sends a synchronous message exchange, whereby the client and server exchange capabilities 
		/// (in connecting to a module and in subscribing to the module items).</summary>
		/// <param name="clientCapabilities">Describes the client capabilities.</param>
		/// <param name="serviceCapabilities">Describes the service capabilities.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult ExchangeCapabilities(string clientCapabilities, out string serviceCapabilities);
		
		/// <summary>Sends an asynchronous message exchange, whereby the client and server exchange capabilities 
		/// (in connecting to a module and in subscribing to the module items).</summary>
		/// <param name="clientCapabilities">Describes the client capabilities.</param>
		/// <param name="callback">An AsyncCallback delegate that is invoked when the operation completes.</param>
		/// <param name="asyncState">User-supplied state data for this request.</param>
		/// <returns>An IAsyncResult object that identifies the pending request.</returns>
		IAsyncResult BeginExchangeCapabilities(string clientCapabilities, AsyncCallback callback, object asyncState);
		
		/// <summary>Completes an asynchronous message exchange, whereby the client and server exchange capabilities 
		/// (in connecting to a module and in subscribing to the module items).</summary>
		/// <param name="result">Identifies the original request being completed.</param>
		/// <param name="serviceCapabilities">Describes the service capabilities.</param>
		/// <returns>The return value is an ArchestrAResult item that identifies the overall result of the service call.</returns>
		ArchestrAResult EndExchangeCapabilities(IAsyncResult result, out string serviceCapabilities);
	}
}
