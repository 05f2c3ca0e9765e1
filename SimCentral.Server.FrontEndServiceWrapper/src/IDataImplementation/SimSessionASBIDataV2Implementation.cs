/*
 * Exposes the runtime data service (reads, the several write variants, subscriptions with
 * monitored items, item registration, user activation, capability exchange and keep-alive) by
 * overriding the base-class members and forwarding each call, arguments unchanged, to a single
 * ISimData object built in the constructor. The wrapper keeps no state besides that delegate. Any
 * order the calls must follow, such as creating a subscription before adding monitored items to
 * it, is enforced by the delegate, if at all. Results, out values and exceptions reach the caller
 * exactly as the delegate produces them.
 */
using System;
using System.Runtime.InteropServices;
using SimCentral.Server.FrontEnd.IDataImplementation;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace SimCentral.Server.FrontEndServiceWrapper.IDataImplementation
{
    /// <summary>
    /// The fixed Guid gives the class a stable COM identity across builds, so changing it changes
    /// how anything that looks the type up by Guid finds it.
    /// </summary>
    [Guid("B7C3BB6B-DDB6-4BC9-9244-CADF25C3C75F")]
    [CLSCompliant(false)]
    public class SimSessionASBIDataV2Implementation : ProvideRuntimeProcessDataImplementationBase<SimSessionASBIDataV2Implementation>
    {
        /// <summary>
        /// This is the only state. It is readonly and set once, so every call on one wrapper
        /// instance reaches the same delegate.
        /// </summary>
        private readonly ISimData simData;

	    public SimSessionASBIDataV2Implementation()
	    {
            // The name is fully qualified because a bare SimSessionASBIDataV2Implementation
            // resolves to this enclosing class, and the constructor would then create itself
            // recursively until the stack overflows.
            simData = new SimCentral.Server.FrontEnd.IDataImplementation.SimSessionASBIDataV2Implementation();
	    }

        /// <summary>
        /// Out parameters are passed straight through with out, so the delegate assigns them and
        /// this method needs no assignments of its own; the same holds for every method below.
        /// </summary>
        public override ArchestrAResult Read(ItemIdentityCollection items, out ItemStatusCollection status, out RuntimeValueCollection values)
	    {
	        return simData.Read(items, out status, out values);
	    }

	    public override ArchestrAResult WriteUser(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle,
	        out ItemStatusCollection status)
	    {
	        return simData.WriteUser(items, values, user, writeHandle, out status);
	    }

	    public override ArchestrAResult WriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle,
	        out ItemStatusCollection status)
	    {
	        return simData.WriteVerified(items, values, user, supervisor, writeHandle, out status);
	    }

	    public override ArchestrAResult WriteSecured(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle,
	        out ItemStatusCollection status)
	    {
	        return simData.WriteSecured(items, values, user, writeHandle, out status);
	    }

	    /// <summary>
	    /// By signature this is the first half of a two-step write: the out writeToken produced
	    /// here is the kind of value ConfirmWrite takes as its writeToken argument.
	    /// </summary>
	    public override ArchestrAResult WriteConfirmed(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor,
	        out WriteValue valueReceived, out long writeToken)
	    {
	        return simData.WriteConfirmed(item, value, user, supervisor, out valueReceived, out writeToken);
	    }

        public override ArchestrAResult ConfirmWrite(ItemIdentity item, long writeToken, WriteValue value, UserToken user, UserToken supervisor, uint writeHandle)
	    {
            return simData.ConfirmWrite(item, writeToken, value, user, supervisor, writeHandle);
	    }

	    public override ArchestrAResult PublishWriteComplete(out ItemWriteCompleteCollection completeWrites)
	    {
	        return simData.PublishWriteComplete(out completeWrites);
	    }

	    /// <summary>
	    /// The out subscriptionId is the key that the state, delete, monitored-item and Publish
	    /// methods below take. The wrapper records none of these ids.
	    /// </summary>
	    public override ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId)
	    {
	        return simData.CreateSubscription(maxQueueSize, sampleInterval, out subscriptionId);
	    }

	    public override ArchestrAResult SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange)
	    {
	        return simData.SetSubscriptionState(subscriptionId, newState, stateToChange);
	    }

	    public override ArchestrAResult GetSubscriptionState(long subscriptionId, ushort stateToGet, out Variant state)
	    {
	        return simData.GetSubscriptionState(subscriptionId, stateToGet, out state);
	    }

	    public override ArchestrAResult DeleteSubscription(long subscriptionId)
	    {
	        return simData.DeleteSubscription(subscriptionId);
	    }

	    public override ArchestrAResult AddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId,
	        out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities)
	    {
	        return simData.AddMonitoredItems(subscriptionId, items, requireId, out status, out itemCapabilities);
	    }

	    public override ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items,
	        out ItemStatusCollection status)
	    {
	        return simData.DeleteMonitoredItems(subscriptionId, items, out status);
	    }

	    public override ArchestrAResult GetMonitoredItems(long subscriptionId, out MonitoredItemCollection items)
	    {
	        return simData.GetMonitoredItems(subscriptionId, out items);
	    }

	    public override ArchestrAResult Publish(long subscriptionId, out ItemStatusCollection status,
	        out MonitoredItemValueCollection values)
	    {
	        return simData.Publish(subscriptionId, out status, out values);
	    }

	    public override ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, bool registerOnly,
	        out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities)
	    {
	        return simData.RegisterItems(items, requireId, registerOnly, out status, out itemCapabilities);
	    }

	    public override ArchestrAResult UnregisterItems(ItemIdentityCollection items, out ItemStatusCollection status)
	    {
	        return simData.UnregisterItems(items, out status);
	    }

	    public override ArchestrAResult Write(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle,
	        out ItemStatusCollection status)
	    {
	        return simData.Write(items, values, writeHandle, out status);
	    }

	    public override ArchestrAResult ActivateUser(UserToken userToken)
	    {
	        return simData.ActivateUser(userToken);
	    }

	    public override ArchestrAResult ExchangeCapabilities(string clientCapabilities, out string serviceCapabilities)
        {
            return simData.ExchangeCapabilities(clientCapabilities, out serviceCapabilities);
        }

	    /// <summary>
	    /// This is the only void member, so a failure in the delegate can reach the caller only as
	    /// an exception.
	    /// </summary>
	    public override void KeepAlive(KeepAliveRequest request)
	    {
	        simData.KeepAlive(request);
	    }
	}
}
