/*
 * Forwards relationship, filter, change-polling and browse calls to a wrapped
 * IBrowseHierarchiesProxyWrapper unchanged, and adds only the lifecycle of one keep-alive monitor.
 * Connect opens the proxy and then starts a monitor built from FilterHelper's browse filter with a
 * new Guid. StopSubscription and DisconnectAndClearProxy stop that monitor before acting on the
 * proxy, and Close disposes it and clears the field before closing the proxy. Apart from the
 * wrapped proxy, the monitor field is the only state, and each start replaces it.
 */
using System;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
using SimCentral.Client.IDataAndIBrowse.Wrapper.KeepAlive;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    public class IBrowseHierarchiesClient : IProxyWrapper
    {
        private readonly IBrowseHierarchiesProxyWrapper proxyWrapper;
        /// <summary>
        /// Null until the first StartMonitor and set back to null by Close; StopMonitor leaves the
        /// reference in place.
        /// </summary>
        private IInternalMonitor monitor;

        public IBrowseHierarchiesClient(IBrowseHierarchiesProxyWrapper proxyWrapper)
        {
            // Rejecting null here lets every member use proxyWrapper without its own null check.
            if (proxyWrapper == null)
            {
                throw new ArgumentNullException("proxyWrapper");
            }

            this.proxyWrapper = proxyWrapper;
        }

        public bool IsConnected
        {
            get
            {
                // Read from the proxy on every access; nothing is cached here.
                return proxyWrapper.IsConnected;
            }
        }

        public IBrowseHierarchiesProxyWrapper ProxyWrapper
        {
            get { return this.proxyWrapper; }
        }

        public virtual ArchestraRelationshipCollection GetRelationships()
        {
            return proxyWrapper.GetRelationships();
        }

        public virtual NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult RegisterFilter(
            RegisterFilterRequest filterRequest)
        {
            // FilterId is passed by ref, so any value the proxy writes goes straight into
            // filterRequest's FilterId field.
            return proxyWrapper.RegisterFilter(ref filterRequest.FilterId, filterRequest.SortOrder, 
                filterRequest.PropertiesToInclude, filterRequest.MaxResults,
                filterRequest.SuggestedPollIntervalTimeSpan, filterRequest.FilterCriteria, 
                filterRequest.CursorCriteria, filterRequest.RowNumber);
        }

        public virtual NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetChangedNodes(Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out EntityInfoCollection added,
            out EntityInfoCollection updated, out NuGet.ASB.Consumers.Common.Collections.StringCollection deleted)
        {
            // All out values come from the proxy as they are; this class adds no paging or change
            // tracking of its own.
            return proxyWrapper.GetChangedNodes(filterId, out isInitialResult, out indexOfFirstEntityWithinTotalResults, out totalEntityCount, out added, out updated, out deleted);
        }

        public virtual NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse,
            ushort max, bool fillUserData, bool alldescendants, out ArchestraBrowseResult result)
        {
            return proxyWrapper.Browse(nodesToBrowse, max, fillUserData, alldescendants, out result);
        }

        public NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult BrowseNext(ulong continuationPoint, ushort max,
            out ArchestraBrowseResult result)
        {
            // The continuation point and max pass through as given, since this class keeps no
            // browse state between calls.
            return proxyWrapper.BrowseNext(continuationPoint, max, out result);
        }

        public NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult AddBrowseFilter(BrowseFilterCollection browseFilters)
        {
            return proxyWrapper.AddBrowseFilter(browseFilters);
        }

        public NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetBrowseFilters(out BrowseFilterCollection browseFilters)
        {
            return proxyWrapper.GetBrowseFilters(out browseFilters);
        }

        public NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection browseFilters)
        {
            return proxyWrapper.DeleteBrowseFilter(browseFilters);
        }

        public NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult SelectBrowseFilter(BrowseFilter browseFilter)
        {
            return proxyWrapper.SelectBrowseFilter(browseFilter);
        }

        /// <summary>
        /// Stop the monitor and disconnect
        /// </summary>
        public void StopSubscription()
        {
            // The monitor is stopped first so it is not left running against a proxy that is being
            // disconnected.
            this.StopMonitor();
            proxyWrapper.Disconnect();
        }

        /// <summary>
        /// Stop monitor and disonnect and clear the Proxy
        /// </summary>
        public void DisconnectAndClearProxy()
        {
            this.StopMonitor();
            // The monitor is stopped in the same order as in StopSubscription; the stopped monitor
            // stays referenced even though the proxy is cleared.
            proxyWrapper.DisconnectAndClearProxy();
        }

        /// <summary>
        /// Connects to the IDataAndIBrowse Proxy and invokes the KeepAliveMonitor
        /// </summary>
        public virtual void Connect()
        {
            proxyWrapper.Connect();
            // Runs only after Connect returns, so the monitor starts on an opened proxy; each
            // Connect therefore replaces any existing monitor.
            KeepAlive();
        }

        public void KeepAlive()
        {
            StartMonitor();
        }

        /// <summary>
        /// Start the monitoring for new AsbObjects that are created in the Galaxy.
        /// </summary>
        public void StartMonitor()
        {
            // A new filter is built on every start, before the old monitor is disposed.
            Filter.Filter iBrowseFilter = FilterHelper.BuildIBrowseFilter();

            // Each call disposes any previous monitor and replaces the field with a new monitor
            // and a fresh Guid.
            if (this.monitor != null)
            {
                this.monitor.Dispose();
            }

            // The new Guid means no two monitors created here share an id.
            this.monitor = new Monitor(proxyWrapper, iBrowseFilter, Guid.NewGuid(), null);
            this.monitor.Start(null, null);
        }

        /// <summary>
        /// Stop monitoring for new AsbObjects that are created in the Galaxy
        /// </summary>
        public void StopMonitor()
        {
            // StopMonitor only stops the monitor and keeps the reference, so StartMonitor can
            // later replace it; StartMonitor disposes it when replacing it, and Close disposes it and
            // clears the field.
            if (this.monitor != null)
            {
                this.monitor.Stop();
            }
        }

        public void Close()
        {
            if (this.monitor != null)
            {
                // Nulling the field after Dispose means a later StopMonitor does nothing, and
                // StartMonitor creates a new monitor without disposing this one again.
                this.monitor.Dispose();
                this.monitor = null;
            }

            // The proxy is closed last, after the monitor that uses it is gone.
            this.proxyWrapper.Close();
        }
    }
}
