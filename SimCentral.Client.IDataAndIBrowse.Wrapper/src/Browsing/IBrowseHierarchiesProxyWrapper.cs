/*
 * Declares the browse service operations a wrapper exposes, together with the wrapper's own
 * connection lifecycle and access to the underlying proxy; each operation is documented by the
 * matching method on BrowseHierarchiesChannelProxy. The operations cover node browsing (Browse,
 * then BrowseNext with a continuation point), node and attribute detail, browse filter management,
 * and registered filters. Registered filters share a Guid: RegisterFilter receives it by ref, and
 * GetTotalCount, GetChangedNodes and UnregisterFilter take it by value. Most operations return an
 * ArchestrAResult and hand their data back through out parameters.
 */
namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{

using System;
using System.ServiceModel;

using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;


///<summary>
///This interface defines the methods for the IBrowse service wrappers
///</summary>
public interface IBrowseHierarchiesProxyWrapper
{
    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.GetRelationships"/>
    ArchestraRelationshipCollection GetRelationships();

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.Browse"/>
    ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out ArchestraBrowseResult browseResult);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.BrowseNext"/>
    ArchestrAResult BrowseNext(ulong continuationPoint, ushort maxResult, out ArchestraBrowseResult browseResult);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.GetNodeDetail(UInt64Collection,bool,out ArchestrAEntityCollection)"/>
    ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.AddBrowseFilter"/>
    ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.DeleteBrowseFilter"/>
    ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.GetBrowseFilters"/>
    ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.SelectBrowseFilter"/>
    ArchestrAResult SelectBrowseFilter(BrowseFilter filter);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.GetAttributeDetail"/>
    ArchestrAResult GetAttributeDetail(string attributeFullName, out ArchestrAAttribute attribute);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.GetNodeDetailEx"/>
    ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out ArchestrAEntityCollection entity);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.ActivateSession"/>
    ArchestrAResult ActivateSession(string securityToken);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.GetTotalCount"/>
    ArchestrAResult GetTotalCount(Guid filterId, out uint totalCount);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.RegisterFilter"/>
    ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.UnregisterFilter"/>
    ArchestrAResult UnregisterFilter(Guid filterId);

    /// <inheritdoc cref="BrowseHierarchiesChannelProxy.GetChangedNodes"/>
    ArchestrAResult GetChangedNodes(Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out EntityInfoCollection added, out EntityInfoCollection updated, out StringCollection deleted);

    /// <summary>
    /// Connect and Disconnect belong to the wrapper rather than the proxy, so no proxy method
    /// documents them; their effect on the channel is set by each implementation.
    /// </summary>
    void Connect();
    void Disconnect();

    /// <summary>
    /// A separate member from Disconnect and Close; the interface itself does not define how the
    /// three differ.
    /// </summary>
    void DisconnectAndClearProxy();

    /// <summary>
    /// Get-only here, so callers can read the connection state, but only an implementation can
    /// change it.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Gets the underlying proxy
    /// </summary>
    BrowseHierarchiesChannelProxy V3InnerProxy { get; }

    /// <summary>
    /// The interface enforces no order among Connect, Disconnect and Close.
    /// </summary>
    void Close();
}
}
