using System.ServiceModel;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
  /// <summary>
  /// Provide Runtime Process Data Version 2. This service provides a basic interface to
  /// access process data previously stored in the relational database. This service
  /// is only available when the Industrial Solution Server is installed. 
  /// </summary>
  /// <typeparam name="TConcrete"></typeparam>
  public abstract class ProvideRuntimeProcessDataImplementationBase<TConcrete> :
      ArchestrAServiceImplementationBase<IASBIDataV2, TConcrete>,
      IASBIDataV2 where TConcrete : class , IASBIDataV2
  {
    #region ========================= PUBLIC OPERATIONS ==================================================================

    // Read data.

    /// <summary>
    /// Read item values from the data source specified by the object ids.
    /// and return the results in a collection containing both the object ids
    /// and associated values. The values may additionally include metadata. 
    /// The itemId can be the attribute tagname. 
    /// This is a potentially expensive operation,
    /// any rate of reads against a data source should be controlled.
    /// </summary>
    /// <param name="items">Collection of items (object ids and attributes) to read.</param> 
    /// <param name="status">Collection of status that corresponds to the input collection.
    /// The Status index and item index correspond 1 to 1 unless overridden by the Status
    /// bit in the Item.</param> 
    /// <param name="values">Collection containing both item ids, values and metadata.</param> 
    /// <returns>Archestra Result. 
    /// There will be an error pushed into the ArchestrAResult for 
    /// any failures to look up object ids or attributes in the ConfigurationAccessComponent.
    /// Invalid Credentials or insufficient permissions will also cause the call to fail.</returns>
    public abstract ArchestrAResult Read(ItemIdentityCollection items, out ItemStatusCollection status, out RuntimeValueCollection values);
    /// <summary>
    /// Read item values from the data source specified by the object ids.
    /// and return the results in a collection containing both the object ids
    /// and associated values. The values may additionally include metadata. 
    /// The itemId can be the attribute tagname. 
    /// This is a potentially expensive operation,
    /// any rate of reads against a data source should be controlled.
    /// </summary>
    /// <param name="request">See IASBRead for more details.</param>
    /// <returns>See IASBRead for more details.</returns>
    /// 
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public ReadResponse Read(ReadRequest request)
    {
      // The result is created before the response and handed to its constructor. Every later error
      // or concatenated result goes into this same object, so this method has exactly one result
      // to return whichever branch runs.
      var result = ArchestrAResult.Create();
      // When the request fails validation, the reply keeps these nulls. Status and Values are
      // filled only on the valid branch, so callers must not read them unless the result succeeds.
      var response = new ReadResponse(result, null, null);

      // The request is validated before any of its fields are read. The abstract Read runs only on
      // this branch, so an invalid request never reaches the data source.
      if (Connection.IsValidRequest(request))
      {
        // ConnectionId is stored before the abstract call, so the derived implementation sees the
        // caller's connection. Sign uses the same value afterwards. On an invalid request it is
        // left as it was.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status and value variables are referenced and used in the 
        // response object after the Read method returns. Do not remove this.
        ItemStatusCollection status;
        RuntimeValueCollection values;
        // Per the contract, status and values run one to one with request.Items. The language
        // requires the derived Read to assign both out parameters before it returns, even when it
        // fails.
        result.Concatenate(this.Read(request.Items, out status, out values));
        response.Status = status;
        response.Values = values;
        // Signing comes after Status and Values are set, so the signature is made over the
        // filled-in reply. Moving it above the assignments would sign a reply whose contents then
        // change.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // An invalid request gets an unsigned reply carrying only this error. The message text
        // comes from the resource table under the "InvalidRequest" key.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Write Object Attribute values. Request is queued for future processing.
    /// If Object ID and or Attributes are not validated in the Galaxy configuration DB, 
    /// write request fails. The query clients can then inspect the Status tag to see 
    /// what failed the syntax validation. After processing the write, a notification of 
    /// failure/success is returned to the consumer asynchronously via a callback.
    /// </summary>
    /// <param name="items">Collection of items to write, includes object ID and Attribute.</param>
    /// <param name="values">Collection of Attribute values to write.</param>
    /// <param name="user">User logon and password for authentication to the ArchestrA 
    /// Security Access Manager.</param>
    /// <param name="writeHandle">Client transaction ID.</param>
    /// <param name="status">Return collection of status for each item.</param> 
    /// <returns>Archestra Result.</returns>
    public abstract ArchestrAResult WriteUser(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, out ItemStatusCollection status);

    // Writes data.

    /// <summary>
    /// Write Object Attribute values. Request is queued for future processing.
    /// If Object ID and or Attributes are not validated in the Galaxy configuration DB, 
    /// write request fails. The query clients can then inspect the Status tag to see 
    /// what failed the syntax validation. After processing the write, a notification of 
    /// failure/success is returned to the consumer asynchronously via a callback.
    /// </summary>
    /// <param name="request">See IASBWrite for more details.</param>
    /// <returns>See IASBWrite for more details.</returns>
    /// 
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public WriteUserResponse WriteUser(WriteUserRequest request)
    {
      // As in Read, this one result object gathers the outcome of both branches.
      var result = ArchestrAResult.Create();
      // Status stays null when validation fails.
      var response = new WriteUserResponse(result, null);

      // The user credentials in the request reach the abstract WriteUser only after the connection
      // check passes.
      if (Connection.IsValidRequest(request))
      {
        // This must be set before the call and before signing. Both the implementation and Sign
        // depend on it.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status variable are referenced and used in the 
        // response object after the WriteUser method returns. Do not remove this.
        ItemStatusCollection status;
        // This returns once the write is queued. The final outcome comes later through
        // PublishWriteComplete, so status reflects only the per-item checks.
        result.Concatenate(this.WriteUser(request.Items, request.Values, request.User, request.WriteHandle, out status));
        response.Status = status;
        // The reply is signed after Status is assigned, so the signature covers it.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // Invalid requests are never signed and never call the write.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Write values to attributes along with verification from a authenticated supervisor.
    /// The supervisor credentials must have permission to write to the attributes.
    /// If Object ID and or Attributes are not validated in the Galaxy configuration DB, 
    /// write request fails. The query clients can then inspect the Status tag to see 
    /// what failed the syntax validation. After processing the write, a notification of 
    /// failure/success is returned to the consumer asynchronously via a callback.
    /// </summary>
    /// <param name="items">Collection of items to write, includes object ID and Attribute.</param>
    /// <param name="values">Collection of Attribute values to write.</param>
    /// <param name="user">User logon and password for authentication to the ArchestrA 
    /// Security Access Manager. Must have permission to write but supervisor does not.</param>
    /// <param name="supervisor">User logon and password for authentication to the ArchestrA 
    /// Security Access Manager. Does not have permission to write but can verify a valid user.</param>
    /// <param name="writeHandle">Client transaction ID.</param>
    /// <param name="status">Return collection of status for each item.</param>
    /// <returns>Archestra Result.</returns>
    public abstract ArchestrAResult WriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle, out ItemStatusCollection status);

    /// <summary>
    /// Write values to attributes along with verification from a authenticated supervisor.
    /// The supervisor credentials must have permission to write to the attributes.
    /// If Object ID and or Attributes are not validated in the Galaxy configuration DB, 
    /// write request fails. The query clients can then inspect the Status tag to see 
    /// what failed the syntax validation. After processing the write, a notification of 
    /// failure/success is returned to the consumer asynchronously via a callback.
    /// </summary>
    /// <param name="request">See IASBWrite for more details.</param>
    /// <returns>See IASBWrite for more details.</returns>
    /// 
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public WriteVerifiedResponse WriteVerified(WriteVerifiedRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // Status stays null on an invalid request.
      var response = new WriteVerifiedResponse(result, null);

      // Neither the user nor the supervisor token is examined unless the connection check passes
      // first.
      if (Connection.IsValidRequest(request))
      {
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status variable are referenced and used in the 
        // response object after the WriteVerified method returns. Do not remove this.
        ItemStatusCollection status;
        // Two separate tokens are forwarded. Which of the two needs write permission is decided
        // inside the derived implementation.
        result.Concatenate(this.WriteVerified(request.Items, request.Values, request.User, request.Supervisor, request.WriteHandle, out status));
        response.Status = status;
        // Signing must follow the Status assignment.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The reply is unsigned and no write is attempted.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Write values to attributes using secured method. The query client must invoke the
    /// Activate User operation to obtain a secured user token for one or more attributes.
    /// The object ids, attributes and associated values are concatenated together with
    /// the associated user token and checksumed using CRC32. The query client will then
    /// call the secured write with the resulting data payload and checksum data. The plant
    /// scan runtime will then verify the user tokens and checksums before proceeding with 
    /// writing the values to the attributes in the contained security context.
    /// </summary>
    /// <param name="items">Collection of items to write, includes object ID and Attribute.</param>
    /// <param name="values">Collection of Attribute values to write.</param>
    /// <param name="user">User logon and password for authentication to the ArchestrA 
    /// Security Access Manager. Must have permission to write but supervisor does not.</param>
    /// <param name="writeHandle">Client transaction ID.</param>
    /// <param name="status">Return collection of status for each item.</param>
    /// <returns>Archestra Result.</returns>
    public abstract ArchestrAResult WriteSecured(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, out ItemStatusCollection status);

    /// <summary>
    /// Write values to attributes using secured method. The query client must invoke the
    /// Activate User operation to obtain a secured user token for one or more attributes.
    /// The object ids, attributes and associated values are concatenated together with
    /// the associated user token and checksumed using CRC32. The query client will then
    /// call the secured write with the resulting data payload and checksum data. The plant
    /// scan runtime will then verify the user tokens and checksums before proceeding with 
    /// writing the values to the attributes in the contained security context.
    /// </summary>
    /// <param name="request">See IASBWrite for more details.</param>
    /// <returns>See IASBWrite for more details.</returns>
    /// 
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public WriteSecuredResponse WriteSecured(WriteSecuredRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // Status stays null when validation fails.
      var response = new WriteSecuredResponse(result, null);

      // The token and checksum checks described for secured writes belong to the derived method,
      // and they run only after this connection check.
      if (Connection.IsValidRequest(request))
      {
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status variable are referenced and used in the 
        // response object after the WriteSecured method returns. Do not remove this.
        ItemStatusCollection status;
        // The token passed here is expected to come from an earlier ActivateUser call on the
        // service.
        result.Concatenate(this.WriteSecured(request.Items, request.Values, request.User, request.WriteHandle, out status));
        response.Status = status;
        // The reply is signed after Status is set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // An invalid request is rejected before any token verification.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Writes a value for an item with the WriteConfirmation idscreteProperty set.
    /// The user is validated and the write is processed. The value is first stored 
    /// in a gateway then confirmed by the external device. Both the value and a write 
    /// token is returned to the user. The user can use the write token and repeatedly
    /// call ConfirmWrite until a result that the confirmation is complete and the value
    /// was either confirmed or denied.
    /// </summary>
    /// <param name="item">Item id and attribute to write to. </param>
    /// <param name="value">Value to write.</param>
    /// <param name="user">User logon and password for authentication to the ArchestrA 
    /// Security Access Manager.</param>
    /// <param name="supervisor">Supervisor logon and password for authentication to the ArchestrA 
    /// Security Access Manager.</param>
    /// <param name="valueReceived">Value stored and received.</param>
    /// <param name="writeToken">Token provided by the client to confirm a write be received.</param>
    /// <returns>Archestra Result.</returns>
    public abstract ArchestrAResult WriteConfirmed(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor, 
      out WriteValue valueReceived, out long writeToken);

    /// <summary>
    /// Writes a value for an item with the WriteConfirmation idscreteProperty set.
    /// The user is validated and the write is processed. The value is first stored 
    /// in a gateway then confirmed by the external device. Both the value and a write 
    /// token is returned to the user. The user can use the write token and repeatedly
    /// call ConfirmWrite until a result that the confirmation is complete and the value
    /// was either confirmed or denied.
    /// </summary>
    /// <param name="request">See IASBWriteConfirmed for more details.</param>
    /// <returns>See IASBWriteConfirmed for more details.</returns>
    /// 
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public WriteConfirmedResponse WriteConfirmed(WriteConfirmedRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // The token defaults to 0L and the received value to null. A failed validation returns these
      // values, so a token of zero is never one that the implementation issued on this path.
      var response = new WriteConfirmedResponse(result, null, 0L);

      // The derived WriteConfirmed runs only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call so the implementation and Sign both see the same connection.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // valueReceived and writeToken variables are referenced and used in the 
        // response object after the WriteConfirmed method returns. Do not remove this.
        WriteValue valueReceived;
        long writeToken;
        // writeToken is the handle the client later passes to ConfirmWrite. The language requires
        // both out values to be assigned even on failure.
        result.Concatenate(this.WriteConfirmed(request.Item, request.Value, request.User, request.Supervisor, out valueReceived, out writeToken));
        response.ValueReceived = valueReceived;
        response.WriteToken = writeToken;
        // Both ValueReceived and WriteToken must be assigned before signing so the signature
        // includes them.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The reply is unsigned and keeps the default token and value.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Queries the plant scan runtime for information about the confirmation process for an item.
    /// While the query is in process, WriteConfirmed will be returned. If the query is timed out
    /// then ConfirmTimeout is returned. The caller can retest using the same write token until the 
    /// result is either Confirmed or Denied. These results are final and can not be requested for
    /// the write token.
    /// </summary>
    /// <param name="item">Item id and attribute to get confirmation information.</param>
    /// <param name="writeToken">Token provided by the client to confirm a write be received.</param>
    /// <param name="value">Last value requested for write.</param>
    /// <param name="user">User logon and password for authentication to the ArchestrA 
    /// Security Access Manager.</param>
    /// <param name="supervisor">Supervisor logon and password for authentication to the ArchestrA 
    /// Security Access Manager.</param>
    /// <param name="writeHandle">Current client transaction id.</param>
    /// <returns>Archestra Result.</returns>
    /// 
    public abstract ArchestrAResult ConfirmWrite(ItemIdentity item, long writeToken, WriteValue value, 
        UserToken user, UserToken supervisor, uint writeHandle);

    /// <summary>
    /// Queries the plant scan runtime for information about the confirmation process for an item.
    /// While the query is in process, WriteConfirmed will be returned. If the query is timed out
    /// then ConfirmTimeout is returned. The caller can retest using the same write token until the 
    /// result is either Confirmed or Denied. These results are final and can not be requested for
    /// the write token.
    /// </summary>
    /// <param name="request">See IASBConfirmWrite for more details.</param>
    /// <returns>See IASBConfirmWrite for more details.</returns>
    /// 
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public ConfirmWriteResponse ConfirmWrite(ConfirmWriteRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // This reply carries only the result. The confirmation state is reported entirely through
      // result, so callers must inspect it to tell confirmed, denied or timed out.
      var response = new ConfirmWriteResponse(result);

      // ConfirmWrite can be polled repeatedly. Every poll is validated on its own.
      if (Connection.IsValidRequest(request))
      {
        // The connection is refreshed on every poll.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // The same write token is resent on each poll. Once the result reports Confirmed or
        // Denied, the token should not be queried again.
        result.Concatenate(this.ConfirmWrite(request.Item, request.WriteToken, request.Value, request.User, 
          request.Supervisor, request.WriteHandle));
        // There are no out values to wait for, so signing follows the call directly.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // An invalid poll does not reach the runtime.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Publishes the result of any completed write according to an output collection. 
    /// The published list contains the write token, the item receiving the write, and 
    /// the status of the write. The method can be called repeatedly as the output queue 
    /// will be emptied on the first call.
    /// </summary>
    /// <param name="completeWrites">Collection of write item, write token and result.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult PublishWriteComplete(out ItemWriteCompleteCollection completeWrites);

    /// <summary>
    /// Publishes the result of any completed write according to an output collection. 
    /// The published list contains the write token, the item receiving the write, and 
    /// the status of the write. The method can be called repeatedly as the output queue 
    /// will be emptied on the first call.
    /// </summary>
    /// <param name="request">See IASBPublishWriteComplete for more details.</param>
    /// <returns>See IASBPublishWriteComplete for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public PublishWriteCompleteResponse PublishWriteComplete(PublishWriteCompleteRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // CompleteWrites stays null when validation fails.
      var response = new PublishWriteCompleteResponse(result, null);

      // Validation happens before the derived method drains anything.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // completeWrites variable is referenced and used in the 
        // response object after the PublishWriteComplete method returns. Do not remove this.
        ItemWriteCompleteCollection completeWrites;
        // Per the contract, this call empties the output queue. Completions returned here are not
        // returned again, so a caller that drops this reply loses them.
        result.Concatenate(this.PublishWriteComplete(out completeWrites));
        response.CompleteWrites = completeWrites;
        // The reply is signed after CompleteWrites is assigned.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // An invalid request leaves the queue untouched.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    // Subscription

    /// <summary>
    /// Create a subscription for the client calling the method.
    /// </summary>
    /// <param name="maxQueueSize">Maximum size of the queue for the subscription.
    /// If the client exceeds this number it will have an overflow flag set in
    /// the published value. Min allowable is 2, max allowable is 1024.</param>
    /// <param name="sampleInterval">Sample Interval is a MS multiplier of the 
    /// resolution of the runtime engine. Therefore, it is possible to oversample
    /// if the runtime clock operates on a faster resolution than the client resolution.</param>
    /// <param name="subscriptionId">Subscription Id returned by reference from plant scan runtime.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId);

    /// <summary>
    /// Create a subscription for the client calling the method.
    /// </summary>
    /// <param name="request">See IASBCreateSubscription for more details.</param>
    /// <returns>See IASBCreateSubscription for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public CreateSubscriptionResponse CreateSubscription(CreateSubscriptionRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // The id defaults to 0L, and that is what a rejected request returns.
      var response = new CreateSubscriptionResponse(result, 0L);

      // A subscription is created only for a validated connection.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call so the new subscription is made with this connection
        // current.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // subscriptionId variable is referenced and used in the 
        // response object after the CreateSubscription method returns. Do not remove this.
        long subscriptionId;
        // Per the contract, the queue size must be between 2 and 1024. The sample interval is a
        // multiplier of the runtime resolution, not an absolute time. Range checks are left to the
        // derived method.
        result.Concatenate(this.CreateSubscription(request.MaxQueueSize, request.SampleInterval, out subscriptionId));
        response.SubscriptionId = subscriptionId;
        // The reply is signed after SubscriptionId is set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // No subscription is created.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Set subscription state for a given subscription. The subscription id
    /// must be provided by a previously successful call to CreateSubscription.
    /// </summary>
    /// <param name="subscriptionId">Subscription Id returned by reference from plant scan runtime.</param>
    /// <param name="newState">State constant value. See IASBState.</param>
    /// <param name="stateToChange">The state to change.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange);

    /// <summary>
    /// Set subscription state for a given subscription. The subscription id
    /// must be provided by a previously successful call to CreateSubscription.
    /// </summary>
    /// <param name="request">See IASBSetSubscriptionState for more details.</param>
    /// <returns>See IASBSetSubscriptionState for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public SetSubscriptionStateResponse SetSubscriptionState(SetSubscriptionStateRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // This reply carries only the result.
      var response = new SetSubscriptionStateResponse(result);

      // The state change runs only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;

        // The subscription id must come from an earlier successful CreateSubscription.
        // stateToChange selects which state newState applies to.
        result.Concatenate(this.SetSubscriptionState(request.SubscriptionId, request.NewState, request.StateToChange));

        // Nothing is added to the response, so it can be signed straight away.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The subscription state is not changed.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Get the state of the subscription for the given subscription id. The id
    /// must be provided by a call to CreateSubscription.
    /// </summary>
    /// <param name="subscriptionId">Subscription Id returned by reference from plant scan runtime.</param>
    /// <param name="stateToGet">State identifier. See IASBState for possible values.</param>
    /// <param name="state">State returned by reference.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult GetSubscriptionState(long subscriptionId, ushort stateToGet, out Variant state);

    /// <summary>
    /// Get the state of the subscription for the given subscription id. The id
    /// must be provided by a call to CreateSubscription.
    /// </summary>
    /// <param name="request">See IASBGetSubscriptionState for more details.</param>
    /// <returns>See IASBGetSubscriptionState for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public GetSubscriptionStateResponse GetSubscriptionState(GetSubscriptionStateRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // State stays null when validation fails.
      var response = new GetSubscriptionStateResponse(result, null);

      // The state is read only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // state variable is referenced and used in the 
        // response object after the GetSubscriptionState method returns. Do not remove this.
        Variant state;
        // stateToGet selects which state is returned in state.
        result.Concatenate(this.GetSubscriptionState(request.SubscriptionId, request.StateToGet, out state));
        response.State = state;
        // The reply is signed after State is set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The reply is unsigned and State stays null.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Delete a given subscription for a client. The subscription id
    /// must be provided by a previously successful call to CreateSubscription.
    /// </summary>
    /// <param name="subscriptionId">Subscription Id returned by reference from plant scan runtime.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult DeleteSubscription(long subscriptionId);

    /// <summary>
    /// Delete a given subscription for a client. The subscription id
    /// must be provided by a previously successful call to CreateSubscription.
    /// </summary>
    /// <param name="request">See IASBDeleteSubscription for more details.</param>
    /// <returns>See IASBDeleteSubscription for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public DeleteSubscriptionResponse DeleteSubscription(DeleteSubscriptionRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // This reply carries only the result.
      var response = new DeleteSubscriptionResponse(result);

      // Nothing is deleted for a request that fails validation.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;

        // The id must come from CreateSubscription. After a successful delete, calls that take
        // this id are not expected to succeed.
        result.Concatenate(this.DeleteSubscription(request.SubscriptionId));

        // The response carries only the result and is signed here.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The subscription stays in place.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Add monitored items to the subscription for a client. The subscription id
    /// must be provided by a previously successful call to CreateSubscription.
    /// Once an item is added to a subscription, it can be published.
    /// </summary>
    /// <param name="subscriptionId">Subscription Id returned by reference from plant scan runtime.</param>
    /// <param name="items">Collection of items to add to the subscription.</param>
    /// <param name="requireId">Require Id allows the client to override the
    /// id sent in the items collection. If require Id is true then this method will
    /// also create unique Ids for the items to be used instead of the client Ids.</param>
    /// <param name="status">The status returned for each item in the items collection.</param>
    /// <param name="itemCapabilities">Item Capabilites returned for each item in the 
    /// items collection.</param>
    /// <returns>Archestra Result.</returns>
    public abstract ArchestrAResult AddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, 
      out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

    /// <summary>
    /// Add monitored items to the subscription for a client. The subscription id
    /// must be provided by a previously successful call to CreateSubscription.
    /// Once an item is added to a subscription, it can be published.
    /// </summary>
    /// <param name="request">See IASBAddMonitoredItems for more details.</param>
    /// <returns>See IASBAddMonitoredItems for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public AddMonitoredItemsResponse AddMonitoredItems(AddMonitoredItemsRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // ItemCapabilities and Status stay null when validation fails.
      var response = new AddMonitoredItemsResponse(result, null, null);
      // Items are added only to a subscription reached through a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status and itemCapabilities variables are referenced and used in the 
        // response object after the AddMonitoredItems method returns. Do not remove this.
        ItemStatusCollection status;
        ItemRegistrationCollection itemCapabilities;
        // When requireId is true, the implementation may replace the client ids with ones it
        // creates. Clients should key later calls on the ids returned in itemCapabilities.
        result.Concatenate(this.AddMonitoredItems(request.SubscriptionId, request.Items, request.RequireId, out status, out itemCapabilities));
        // Both collections are assigned before signing. Their order relative to each other does
        // not matter.
        response.ItemCapabilities = itemCapabilities;
        response.Status = status;
        // The reply is signed after both out values are in place.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // No items are added.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Delete monitored items from the subscription for a client. The subscription id
    /// must be provided by a previously successful call to CreateSubscription. This 
    /// method will fail if called for an item that is not a member of the subscription
    /// identified by the subscription ID.
    /// </summary>
    /// <param name="subscriptionId">Subscription Id returned by reference from plant scan runtime.</param>
    /// <param name="items">Collection containing a list of item Ids to delete from the published list.</param>
    /// <param name="status">The status returned for each item in the items collection.</param>
    /// <returns>Archestra Result.</returns>
    public abstract ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, out ItemStatusCollection status);

    /// <summary>
    /// Delete monitored items from the subscription for a client. The subscription id
    /// must be provided by a previously successful call to CreateSubscription. This 
    /// method will fail if called for an item that is not a member of the subscription
    /// identified by the subscription ID.
    /// </summary>
    /// <param name="request">See IASBDeleteMonitoredItems for more details.</param>
    /// <returns>See IASBDeleteMonitoredItems for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public DeleteMonitoredItemsResponse DeleteMonitoredItems(DeleteMonitoredItemsRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // Status stays null when validation fails.
      var response = new DeleteMonitoredItemsResponse(result, null);

      // Nothing is removed unless the request is valid.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status variable is referenced and used in the 
        // response object after the DeleteMonitoredItems method returns. Do not remove this.
        ItemStatusCollection status;
        // Per the contract, an item that is not in this subscription makes the call fail. Status
        // reports the outcome per item.
        result.Concatenate(this.DeleteMonitoredItems(request.SubscriptionId, request.Items, out status));
        response.Status = status;
        // The reply is signed after Status is set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // No items are removed.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Get the monitored items from the subscription for a client. The subscription id
    /// must be provided by a previously successful call to CreateSubscription. 
    /// </summary>
    /// <param name="subscriptionId">Subscription Id returned by reference from plant scan runtime.</param>
    /// <param name="items">Collection containing a list of monitored items for the subscription ID.</param>
    /// <returns>Archestra Result.</returns>
    public abstract ArchestrAResult GetMonitoredItems(long subscriptionId, out MonitoredItemCollection items);

    /// <summary>
    /// Get the monitored items from the subscription for a client. The subscription id
    /// must be provided by a previously successful call to CreateSubscription. 
    /// </summary>
    /// <param name="request">See IASBGetMonitoredItems for more details.</param>
    /// <returns>See IASBGetMonitoredItems for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public GetMonitoredItemsResponse GetMonitoredItems(GetMonitoredItemsRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // Items stays null when validation fails.
      var response = new GetMonitoredItemsResponse(result, null);

      // The items are listed only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // items variable is referenced and used in the 
        // response object after the GetMonitoredItems method returns. Do not remove this.
        MonitoredItemCollection items;
        // The id must come from an earlier CreateSubscription.
        result.Concatenate(this.GetMonitoredItems(request.SubscriptionId, out items));
        response.Items = items;
        // The reply is signed after Items is set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The reply is unsigned and Items stays null.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Publish a collection of item values for a given subscription id. 
    /// The subscription id must be provided by a previously successful 
    /// call to CreateSubscription.
    /// </summary>
    /// <param name="subscriptionId">Subscription Id returned by reference from plant scan runtime.</param>
    /// <param name="status">Item status regarding the publish attempt.</param>
    /// <param name="values">The collection of values for the subscription id. The client
    /// caller provides an empty collection which will be filled with values stored in the
    /// subscription.
    /// </param>
    /// <returns>Archestra Result.</returns>
    public abstract ArchestrAResult Publish(long subscriptionId, 
      out ItemStatusCollection status, out MonitoredItemValueCollection values);

    /// <summary>
    /// Publish a collection of item values for a given subscription id. 
    /// The subscription id must be provided by a previously successful 
    /// call to CreateSubscription.
    /// </summary>
    /// <param name="request">See IASBPublish for more details.</param>
    /// <returns>See IASBPublish for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public PublishResponse Publish(PublishRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // Status and Values stay null when validation fails.
      var response = new PublishResponse(result, null, null);

      // Queued values are handed out only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status and values variables are referenced and used in the 
        // response object after the Publish method returns. Do not remove this.
        ItemStatusCollection status;
        MonitoredItemValueCollection values;
        // Values come from the subscription's queue. When the client lets that queue exceed
        // maxQueueSize, the published value carries an overflow flag.
        result.Concatenate(this.Publish(request.SubscriptionId, out status, out values));
        response.Status = status;
        response.Values = values;
        // The reply is signed after both collections are assigned.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The queue is not read.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }


    // Registrations

    /// <summary>
    /// Register each item in the collection to allow faster writing and reading
    /// and return a corresponding status and item registration. Requires will return 
    /// argument which can override client provided ids to provide a unique id for the 
    /// service processes.
    /// </summary>
    /// <param name="items">The item collection.</param>
    /// <param name="requireId">Setting requireId forces the unique creation of ids
    /// regardless of the id provided by the client.</param>
    /// <param name="registerOnly">Setting registerOnly allows the client to use the 
    /// object only for registration without storing the registered values or making
    /// new values available for publication. This is useful for cache load operations
    /// with thousands of items; it will provide faster load time with minimal runtime 
    /// impact.</param>
    /// <param name="status">Outgoing item status.</param>
    /// <param name="itemCapabilities">Outgoing item capabilities.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, 
      bool registerOnly, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

    /// <summary>
    /// Register each item in the collection to allow faster writing and reading
    /// and return a corresponding status and item registration. Requires will return 
    /// argument which can override client provided ids to provide a unique id for the 
    /// service processes.
    /// </summary>
    /// <param name="request">See IASBRegisterItems for more details.</param>
    /// <returns>See IASBRegisterItems for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public RegisterItemsResponse RegisterItems(RegisterItemsRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // Status and ItemCapabilities stay null when validation fails.
      var response = new RegisterItemsResponse(result, null, null);

      // Items are registered only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status and itemCapabilities variables are referenced and used in the 
        // response object after the RegisterItems method returns. Do not remove this.
        ItemStatusCollection status;
        ItemRegistrationCollection itemCapabilities;
        // When requireId is true, the ids created by the implementation replace the client's. When
        // registerOnly is true, values are not stored or published. That mode suits loading many
        // items.
        result.Concatenate(this.RegisterItems(request.Items, request.RequireId, request.RegisterOnly, out status, out itemCapabilities));
        response.Status = status;
        response.ItemCapabilities = itemCapabilities;
        // The reply is signed after both out values are set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // Nothing is registered.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// For each item id in the request, free the handle so a new handle will be
    /// created if the item is registered again.
    /// </summary>
    /// <param name="items">Collection of item to unregister.</param>
    /// <param name="status">Collection of status for each item id.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult UnregisterItems(ItemIdentityCollection items, out ItemStatusCollection status);

    /// <summary>
    /// For each item id in the request, free the handle so a new handle will be
    /// created if the item is registered again.
    /// </summary>
    /// <param name="request">See IASBUnregisterItems for more details.</param>
    /// <returns>See IASBUnregisterItems for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public UnregisterItemsResponse UnregisterItems(UnregisterItemsRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // Status stays null when validation fails.
      var response = new UnregisterItemsResponse(result, null);
      // Handles are freed only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status variable is referenced and used in the 
        // response object after the UnregisterItems method returns. Do not remove this.
        ItemStatusCollection status;
        // Per the contract, once an item is unregistered, registering it again yields a new
        // handle. Old handles should not be reused.
        result.Concatenate(this.UnregisterItems(request.Items, out status));
        response.Status = status;
        // The reply is signed after Status is set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // All handles stay allocated.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// For each item id in the request, a new value in the value collection is written.
    /// </summary>
    /// <param name="items">Collection of item ids.</param>
    /// <param name="values">Collection of values.</param>
    /// <param name="writeHandle">Write handle.</param>
    /// <param name="status">Status collection output.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult Write(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, out ItemStatusCollection status);

    /// <summary>
    /// For each item id in the request, a new value in the value collection is written.
    /// </summary>
    /// <param name="request">See IASBWrite for more details.</param>
    /// <returns>See IASBWrite for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public WriteResponse Write(WriteRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // Status stays null when validation fails.
      var response = new WriteResponse(result, null);

      // The write is forwarded only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;
        // status variable is referenced and used in the 
        // response object after the Write method returns. Do not remove this.
        ItemStatusCollection status;
        // Unlike WriteUser, no user token is forwarded here. items and values are paired by
        // position.
        result.Concatenate(this.Write(request.Items, request.Values, request.WriteHandle, out status));
        response.Status = status;
        // The reply is signed after Status is set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // No value is written.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    // Security

    /// <summary>
    /// Activate a user for a secured write. This operation tests the user token against the
    /// ASB security Runtime then applies an ASB token that the user must keep for the purpose
    /// of a secured write.
    /// </summary>
    /// <param name="userToken">User token to validate.</param>
    /// <returns>Archestra Result.</returns>
    ///
    public abstract ArchestrAResult ActivateUser(UserToken userToken);


    /// <summary>
    /// Activate a user for a secured write. This operation tests the user token against the
    /// ASB security Runtime then applies an ASB token that the user must keep for the purpose
    /// of a secured write.
    /// </summary>
    /// <param name="request">See IASBActivateUser for more details.</param>
    /// <returns>See IASBActivateUser for more details.</returns>
    ///
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public ActivateUserResponse ActivateUser(ActivateUserRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // This reply carries only the result. Success or failure of the activation is reported there
      // alone.
      var response = new ActivateUserResponse(result);

      // The token is checked only for a validated connection.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call so the activation applies to the caller's connection.
        ConnectionId = request.ConnectionValidator.ConnectionId;

        // A successful activation is the prerequisite for WriteSecured with the same token.
        result.Concatenate(this.ActivateUser(request.UserToken));

        // Nothing is added to the response, so it can be signed straight away.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The user is not activated.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    /// <summary>
    /// Exchange capabilities for the ASB Runtime. The service will return the Capabilties of the client
    /// and vice versa. The resultant string must be parsed according to ASB Version at the time of publication.
    /// </summary>
    /// <param name="clientCapabilities">Current client capabilities.</param>
    /// <param name="serviceCapabilities">Outgoing service capabilities.</param>
    /// <returns>Archestra Result.</returns>    /// 
    public abstract ArchestrAResult ExchangeCapabilities(string clientCapabilities, out string serviceCapabilities);

    /// <summary>
    /// Exchange capabilities for the ASB Runtime. The service will return the Capabilties of the client
    /// and vice versa. The resultant string must be parsed according to ASB Version at the time of publication.
    /// </summary>
    /// <param name="request">See IASBExchangeCapabilities for more details.</param>
    /// <returns>See IASBExchangeCapabilities for more details.</returns>    /// 
    [OperationBehavior(TransactionScopeRequired = true, TransactionAutoComplete = true)]
    public ExchangeCapabilitiesResponse ExchangeCapabilities(ExchangeCapabilitiesRequest request)
    {
      // This single result collects the outcome for both branches.
      var result = ArchestrAResult.Create();
      // The default is an empty string rather than null, so a rejected request still returns a
      // string. Parsers should treat an empty string as "no capabilities".
      var response = new ExchangeCapabilitiesResponse(result, System.String.Empty);

      // Capabilities are exchanged only for a validated request.
      if (Connection.IsValidRequest(request))
      {
        // This is set before the call and the signing.
        ConnectionId = request.ConnectionValidator.ConnectionId;

        // serviceCapabilities variable is referenced and used in the 
        // response object after the ExchangeCapabilities method returns. Do not remove this.
        string serviceCapabilities;
        // Both strings are passed through unchanged. Their format is left to the implementation
        // and the client.
        result.Concatenate(this.ExchangeCapabilities(request.ClientCapabilities, out serviceCapabilities));
        response.ServiceCapabilities = serviceCapabilities;

        // The reply is signed after ServiceCapabilities is set.
        Connection.Sign(response, ConnectionId);
      }
      else
      {
        // The reply is unsigned and keeps the empty capabilities string.
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
      }

      return response;
    }

    #endregion ========================= PUBLIC OPERATIONS ==================================================================

  }
}
