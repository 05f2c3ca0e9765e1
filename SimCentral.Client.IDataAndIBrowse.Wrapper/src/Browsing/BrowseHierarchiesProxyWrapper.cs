/*
 * Wraps one browse channel proxy for a fixed endpoint URL and forwards each browse, filter and
 * session call to it, passing back the service's result code and out values unchanged. Every
 * forwarded call and Connect reads the proxy through the Proxy getter, which swaps a missing,
 * closed or faulted channel for a newly built one first. As a result, calls made after Disconnect,
 * DisconnectAndClearProxy or Dispose run on a fresh channel rather than failing. Close and the two
 * disconnect methods act on the field alone, so they never build a channel.
 */
namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using Ixvoto.Utilities.Bindings;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Common;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// The client's channel to the server's IBrowse service at an address (net.tcp, or net.pipe on
    /// Windows): the browse calls go to the channel proxy over the binding WcfBindings gives for
    /// the address; the channel is made again after it was closed or faulted.
    /// </summary>
    public class BrowseHierarchiesProxyWrapper : IBrowseHierarchiesProxyWrapper, IDisposable
    {
        /// <summary>
        /// Fixed at construction; its scheme chooses the binding each time CreateProxy rebuilds the
        /// channel.
        /// </summary>
        private readonly string endpointUrl;
        /// <summary>
        /// Null after DisconnectAndClearProxy or Dispose; otherwise the latest channel built,
        /// whatever its state.
        /// </summary>
        private BrowseHierarchiesChannelProxy proxy;

        public BrowseHierarchiesProxyWrapper(string endpointUrl)
        {
            this.endpointUrl = endpointUrl;
            // The channel is built here but not opened; Connect opens it.
            this.proxy = this.CreateProxy();
        }

        /// <summary>
        /// Reads the field rather than Proxy, so the check never replaces a channel. A channel
        /// still in the Created state counts as not connected.
        /// </summary>
        public bool IsConnected => this.proxy != null && this.proxy.State == CommunicationState.Opened;

        public BrowseHierarchiesChannelProxy V3InnerProxy => this.Proxy;

        private BrowseHierarchiesChannelProxy Proxy
        {
            get
            {
                // Created and Opened channels are kept; only a missing, closed or faulted one is
                // replaced.
                if (this.proxy == null || this.proxy.State == CommunicationState.Closed || this.proxy.State == CommunicationState.Faulted)
                {
                    // Abort tears down the old channel at once, without the graceful close a
                    // faulted channel cannot complete.
                    this.proxy?.Abort();
                    this.proxy = this.CreateProxy();
                }

                return this.proxy;
            }
        }

        public void Connect()
        {
            if (!this.IsConnected)
            {
                // If the channel had closed or faulted, Proxy builds a new one here, and this Open
                // acts on that replacement.
                this.Proxy.Open();
            }
        }

        public void Disconnect()
        {
            // The closed proxy stays in the field, so the next call through Proxy sees Closed and
            // builds a new channel.
            this.Close();
        }

        public void DisconnectAndClearProxy()
        {
            this.Close();
            // With the field null, a repeated Close returns at once and IsConnected is false; the
            // next call through Proxy creates a new channel.
            this.proxy = null;
        }

        public void Close()
        {
            if (this.proxy == null)
            {
                return;
            }

            try
            {
                // Close can throw on a faulted or slow channel. Both handled cases fall back to
                // Abort so the channel is torn down; any other exception propagates without an
                // abort.
                this.proxy.Close();
            }
            catch (CommunicationException exception)
            {
                LogUtilities.LogWarning(exception, "IBrowse channel close failed.");
                this.proxy.Abort();
            }
            catch (TimeoutException exception)
            {
                LogUtilities.LogWarning(exception, "IBrowse channel close timed out.");
                this.proxy.Abort();
            }
        }

        public void Dispose()
        {
            this.DisconnectAndClearProxy();
        }

        public ArchestraRelationshipCollection GetRelationships()
        {
            // Only the out collection is returned; no result code reaches the caller.
            this.Proxy.GetRelationships(out var relationships);
            return relationships;
        }

        /// <summary>
        /// Like every forwarder below, this goes through Proxy, so it may quietly replace a closed
        /// or faulted channel before calling.
        /// </summary>
        public ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out ArchestraBrowseResult browseResult)
            => this.Proxy.Browse(nodesToBrowse, maxResult, fillUserData, allDescendents, out browseResult);

        public ArchestrAResult BrowseNext(ulong continuationPoint, ushort maxResult, out ArchestraBrowseResult browseResult)
            => this.Proxy.BrowseNext(continuationPoint, maxResult, out browseResult);

        public ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity)
            => this.Proxy.GetNodeDetail(nodeID, fillUserData, out entity);

        public ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters) => this.Proxy.AddBrowseFilter(filters);

        public ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters) => this.Proxy.DeleteBrowseFilter(filters);

        public ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters) => this.Proxy.GetBrowseFilters(out filters);

        public ArchestrAResult SelectBrowseFilter(BrowseFilter filter) => this.Proxy.SelectBrowseFilter(filter);

        public ArchestrAResult GetAttributeDetail(string attributeFullName, out ArchestrAAttribute attribute)
            => this.Proxy.GetAttributeDetail(attributeFullName, out attribute);

        public ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out ArchestrAEntityCollection entity)
            => this.Proxy.GetNodeDetailEx(nodeUniqueID, fillUserData, out entity);

        public ArchestrAResult ActivateSession(string securityToken) => this.Proxy.ActivateSession(securityToken);

        public ArchestrAResult GetTotalCount(Guid filterId, out uint totalCount) => this.Proxy.GetTotalCount(filterId, out totalCount);

        /// <summary>
        /// filterId is passed by ref, so any id the proxy writes back reaches the caller. That Guid
        /// is the type GetTotalCount, GetChangedNodes and UnregisterFilter take.
        /// </summary>
        public ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber)
            => this.Proxy.RegisterFilter(ref filterId, sortOrder, propertiesToInclude, maxResults, suggestedPollInterval, filterCriteria, cursorCriteria, rowNumber);

        public ArchestrAResult UnregisterFilter(Guid filterId) => this.Proxy.UnregisterFilter(filterId);

        public ArchestrAResult GetChangedNodes(Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out EntityInfoCollection added, out EntityInfoCollection updated, out StringCollection deleted)
            => this.Proxy.GetChangedNodes(filterId, out isInitialResult, out indexOfFirstEntityWithinTotalResults, out totalEntityCount, out added, out updated, out deleted);

        private BrowseHierarchiesChannelProxy CreateProxy()
        {
            var binding = new WcfBindings(this.endpointUrl.StartsWith("net.pipe", StringComparison.OrdinalIgnoreCase)).GetBinding();
            return new OneCallAtATimeChannelProxy(binding, new EndpointAddress(this.endpointUrl));
        }

        /// <summary>
        /// The browse channel proxy whose calls go one at a time (OneCallAtATime): every monitor
        /// polls it from its own task.
        /// </summary>
        private sealed class OneCallAtATimeChannelProxy : BrowseHierarchiesChannelProxy
        {
            public OneCallAtATimeChannelProxy(Binding binding, EndpointAddress remoteAddress)
                : base(string.Empty, SharedKeySelectorType.SolutionName, binding, remoteAddress)
            {
            }

            /// <summary>
            /// Every channel the base creates is wrapped, including those built on each
            /// replacement, because CreateProxy always builds this subclass.
            /// </summary>
            protected override IBrowseHierarchies CreateChannel() => OneCallAtATime<IBrowseHierarchies>.Wrap(base.CreateChannel());
        }
    }
}
