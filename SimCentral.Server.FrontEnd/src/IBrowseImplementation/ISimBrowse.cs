/*
 * WCF service contract for browsing simulation data. Clients register filters with a suggested
 * poll interval and fetch their changes, walk a node hierarchy with paged browse calls, manage
 * browse filters and read node details. Each call returns an ArchestrAResult and hands data back
 * through out parameters. ActivateSession has no OperationContract, so it is not exposed as a
 * service operation.
 */
using System;
using System.ServiceModel;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    [ServiceContract]
    public interface ISimBrowse : IDisposable
    {
        /// <summary>
        /// Changes arrive as added, updated and deleted sets, with the start index within the total
        /// results and the total count for paging.
        /// </summary>
        [OperationContract]
        ArchestrAResult GetChangedNodes(Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out EntityInfoCollection added, out EntityInfoCollection updated, out StringCollection deleted);
        /// <summary>
        /// filterId is passed by ref, so the service can write back an id.
        /// </summary>
        [OperationContract]
        ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber, Guid clientConnectionId);
        [OperationContract]
        ArchestrAResult UnregisterFilter(Guid filterId);

        [OperationContract]
        ArchestrAResult GetRelationships(out ArchestraRelationshipCollection relationships);

        [OperationContract]
        ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out ArchestraBrowseResult browseResult);
        /// <summary>
        /// Continues a Browse from its continuation point, returning at most maxResult nodes.
        /// </summary>
        [OperationContract]
        ArchestrAResult BrowseNext(UInt64 continuationPoint, ushort maxResult, out ArchestraBrowseResult browseResult);

        [OperationContract]
        ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters);
        [OperationContract]
        ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters);
        [OperationContract]
        ArchestrAResult SelectBrowseFilter(BrowseFilter filter);
        [OperationContract]
        ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity);

        ArchestrAResult ActivateSession(string securityToken);
    }
}
