/*
 * Exposes the front end's browse as a per-session WCF service. WCF creates one instance per client
 * session through the parameterless constructor, which builds a fresh front-end browse that the
 * instance owns and disposes. Most operations forward their arguments and out values unchanged,
 * and RegisterFilter also passes the session's ConnectionId. Browse also waits for a simulation
 * that is still loading. The five operations with no front-end counterpart return an error result
 * from NotSupported.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Ixvoto.Utilities.Tasks;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.FrontEndServiceWrapper.IBrowseImplementation
{
    /// <summary>
    /// The browse service (IBrowseHierarchies, V3 messages) over the front end's browse: each
    /// session gets its own front-end browse; the base checks each request's connection, hands its
    /// fields here and signs the response. The operations the front end has no counterpart for
    /// report so.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IgnoreExtensionDataObject = true)]
    public class BrowseHierarchiesImplementation : BrowseHierarchiesImplementationBase<BrowseHierarchiesImplementation>, IDisposable
    {
        /// <summary>
        /// Owned by this instance: Dispose disposes it, so an injected browse must not be shared
        /// with another session.
        /// </summary>
        private readonly ISimBrowse browse;

        /// <summary>
        /// WCF's default instance creation needs this parameterless constructor; the fully
        /// qualified name picks the front end's class, which has the same name as this one.
        /// </summary>
        public BrowseHierarchiesImplementation()
            : this(new FrontEnd.IBrowseImplementation.BrowseHierarchiesImplementation())
        {
        }

        /// <summary>
        /// Accepts any ISimBrowse, so a different browse can be supplied in place of the front
        /// end's; the argument is not checked for null.
        /// </summary>
        public BrowseHierarchiesImplementation(ISimBrowse browse)
        {
            this.browse = browse;
        }

        public override ArchestrAResult GetRelationships(out ArchestraRelationshipCollection relationships) => this.browse.GetRelationships(out relationships);

        /// <summary>
        /// A simulation browsed before it is open comes back empty with its pending load (LiaTaskPromise): once the load
        /// has completed it is browsed again, and the reply goes out once the simulation is ready (SimulationReady), each
        /// wait within the server's solve time limit.
        /// </summary>
        public override ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out ArchestraBrowseResult browseResult)
        {
            // For a simulation that is not yet open, this first pass returns empty nodes that
            // carry the pending load.
            ArchestrAResult result = this.browse.Browse(nodesToBrowse, maxResult, fillUserData, allDescendents, out browseResult);
            ArchestraNodeCollection nodes = browseResult.TargetNodes;
            // The browse is repeated only when the load finishes within the timeout and no
            // readiness task came back; if the wait times out, the first, empty result is returned
            // as it is.
            if (nodes?.LiaTaskPromise != null && nodes.LiaTaskPromise.Unwrap().Wait(TaskHelper.DefaultChunkTimeoutMs) && nodes.SimulationReady == null)
            {
                // Overwrites both result and browseResult, so the reply describes the loaded
                // simulation rather than the empty first pass.
                result = this.browse.Browse(nodesToBrowse, maxResult, fillUserData, allDescendents, out browseResult);
            }

            // TargetNodes is read again because browseResult may now come from the second call;
            // the wait's outcome is ignored, so after a timeout the reply still goes out.
            browseResult.TargetNodes?.SimulationReady?.Wait(TaskHelper.DefaultChunkTimeoutMs);
            return result;
        }

        public override ArchestrAResult BrowseNext(ulong continuationPoint, ushort maxResult, out ArchestraBrowseResult browseResult)
            => this.browse.BrowseNext(continuationPoint, maxResult, out browseResult);

        public override ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity)
            => this.browse.GetNodeDetail(nodeID, fillUserData, out entity);

        public override ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters) => this.browse.AddBrowseFilter(filters);

        public override ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters) => this.browse.DeleteBrowseFilter(filters);

        public override ArchestrAResult SelectBrowseFilter(BrowseFilter filter) => this.browse.SelectBrowseFilter(filter);

        public override ArchestrAResult ActivateSession(string securityToken) => this.browse.ActivateSession(securityToken);

        /// <summary>
        /// This is the only forwarded call that also passes the session's ConnectionId, which comes
        /// from the base class.
        /// </summary>
        public override ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber)
            => this.browse.RegisterFilter(ref filterId, sortOrder, propertiesToInclude, maxResults, suggestedPollInterval, filterCriteria, cursorCriteria, rowNumber, this.ConnectionId);

        public override ArchestrAResult UnregisterFilter(Guid filterId) => this.browse.UnregisterFilter(filterId);

        public override ArchestrAResult GetChangedNodes(Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out EntityInfoCollection added, out EntityInfoCollection updated, out StringCollection deleted)
            => this.browse.GetChangedNodes(filterId, out isInitialResult, out indexOfFirstEntityWithinTotalResults, out totalEntityCount, out added, out updated, out deleted);

        public override ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters)
        {
            // Out parameters must be assigned before returning, so each unsupported operation sets
            // them to null or zero.
            filters = null;
            return NotSupported(nameof(GetBrowseFilters));
        }

        public override ArchestrAResult GetAttributeDetail(string attributeFullName, out ArchestrAAttribute attribute)
        {
            attribute = null;
            return NotSupported(nameof(GetAttributeDetail));
        }

        public override ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out ArchestrAEntityCollection entity)
        {
            entity = null;
            return NotSupported(nameof(GetNodeDetailEx));
        }

        public override ArchestrAResult GetAutoCompleteList(string filter, int start, int count, SortOrder sort, out AutoCompleteInfoCollection autoCompleteList, out int totalCount)
        {
            autoCompleteList = null;
            totalCount = 0;
            return NotSupported(nameof(GetAutoCompleteList));
        }

        public override ArchestrAResult GetTotalCount(Guid filterId, out uint totalCount)
        {
            totalCount = 0;
            return NotSupported(nameof(GetTotalCount));
        }

        /// <summary>
        /// WCF disposes a per-session instance that implements IDisposable when its session ends,
        /// which releases the front-end browse this instance owns.
        /// </summary>
        public void Dispose()
        {
            this.browse.Dispose();
        }

        /// <summary>
        /// Reports the failure as an error result rather than an exception, so the client reads it
        /// in the normal response; the callers use nameof, which keeps the operation name right
        /// after a rename.
        /// </summary>
        private static ArchestrAResult NotSupported(string operation)
        {
            var result = ArchestrAResult.Create();
            result.AddErrorMessage("{0} is not supported by the SimCentral browse service", operation);
            return result;
        }
    }
}
