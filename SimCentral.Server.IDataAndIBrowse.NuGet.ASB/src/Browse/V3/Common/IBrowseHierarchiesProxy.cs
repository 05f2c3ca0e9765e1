using System;
using System.ServiceModel;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Common
{
    /// <summary>
    /// Encapsulates a remote session against the ASBBrowseHierarchies Service.
    /// </summary>
    public interface IBrowseHierarchiesProxy : IArchestrAServiceProxy
    {
        /// <summary>
        /// GetRelationships Method - retrieves a list of the supported Relationships 
        /// </summary>
        /// <param name="relationships">includes names and description of the Results</param>
        /// <returns></returns>
        ArchestrAResult GetRelationships(out ArchestraRelationshipCollection relationships);

        /// <summary>
        /// Browse Method - This method allow a client to Browse through the available information.
        /// </summary>
        /// <param name="nodesToBrowse">ArchestraBrowseNodeCollection type which defines the nodes to browse </param>
        /// <param name="maxResult">max number of Results to be returned</param>
        /// <param name="fillUserData">true if want return use data also for nodes browsed</param>
        /// <param name="allDescendents">true to get all the descendants</param>
        /// <param name="browseResult">includes names and description of the Results</param>
        /// <returns>ArchestrAResult (ArchestrAResult Type)</returns>
        ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out ArchestraBrowseResult browseResult);

        /// <summary>
        /// BrowseNext Method - This method allow a client to Browse through the available information. This method should be called after Browse has already called
        /// for a continued results
        /// </summary>
        /// <param name="maxResult">max number of Results to be returned</param>
        /// <param name="continuationPoint">continuation point from Browse method call</param>
        /// <param name="browseResult">ArchestraBrowseResult</param>
        /// <returns>ArchestrAResult (ArchestrAResult Type)</returns>
        ArchestrAResult BrowseNext(ulong continuationPoint, ushort maxResult, out ArchestraBrowseResult browseResult);

        /// <summary>
        /// GetNodeDetail Method - Get all property and field of specified nodes
        /// </summary>
        /// <param name="nodeID">UInt64Collection type - nodeId's of the objects</param>
        /// <param name="fillUserData">boolean type - true if want to retrieve UserData also for the node</param>
        /// <param name="entity">ArchestrAEntityCollection - Collection of all properties and fields</param>
        /// <returns></returns>
        ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity);

        /// <summary>
        /// AddBrowseFilter Method - This method will add a browse filter for future retrieval
        /// </summary>
        /// <param name="filters">BrowseFilters</param>
        /// <returns>ArchestrAResult</returns>
        ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters);

        /// <summary>
        /// DeleteBrowseFilter Method - This method will delete the browse filter
        /// </summary>
        /// <param name="filters">BrowseFilters</param>
        /// <returns>ArchestrAResult</returns>
        ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters);

        /// <summary>
        /// GetBrowseFilters Method - This method will retrieve all the browse filter
        /// </summary>
        /// <param name="filters">BrowseFilters</param>
        /// <returns>ArchestrAResult</returns>
        ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters);

        /// <summary>
        /// SelectBrowseFilter Method - This method will allow the user to select the browse filter to use
        /// </summary>
        /// <param name="filter">BrowseFilter</param>
        /// <returns>ArchestrAResult</returns>
        ArchestrAResult SelectBrowseFilter(BrowseFilter filter);

        /// <summary>
        /// GetAttributeDetail Method - This method will return a structed format for a method's parameters
        /// </summary>
        /// <param name="attributeFullName">Method Attribute Full Name </param>
        /// <param name="attribute">ArchestrAAttribute</param>
        /// <returns></returns>
        ArchestrAResult GetAttributeDetail(string attributeFullName, out ArchestrAAttribute attribute);

        /// <summary>
        /// GetNodeDetailEx Method - Get all property and field of specified nodes used by browse results.  This version will use both node ID 
        /// and additional name information.
        /// </summary>
        /// <param name="nodeUniqueID"> Unique Node ID information for all nodes that are to be retrieved.  </param>
        /// <param name="fillUserData">boolean type - true if want to retrieve UserData also for the node</param>
        /// <param name="entity">Returns the requested information for the list of nodes requested</param>
        /// <returns>ArchestrAResult</returns>
        ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out ArchestrAEntityCollection entity);

        /// <summary>
        /// GetAutoCompleteList
        /// This method will return a list of string that match the requested filter.  The filter may contain partial name followed by 
        /// the * symbol.  e.g.  Obj* will provide all names that begin with 'Obj'.
        /// </summary>
        /// <param name="filter">
        /// Partial object name followed by * symbol.  Ob* will be used to provide all objects that begin with 'Ob'.  The object portion
        /// should be at least one character followed by an *.
        /// </param>
        /// <param name="autoCompleteList">A list of results that match the filter</param>
        /// <returns>ArchestraResult</returns>
        ArchestrAResult GetAutoCompleteList(string filter, int start, int count, SortOrder sort, out AutoCompleteInfoCollection autoCompleteList, out int totalCount);

        /// <summary>
        /// ActivateSession Method - This method is used to retrieve what rights this user will have 
        /// </summary>
        /// <param name="securityToken">Securityt token of the Current User</param>
        /// <returns></returns>
        ArchestrAResult ActivateSession(string securityToken);

        // Deferred data object report & filter access methods

        ArchestrAResult GetTotalCount(Guid filterId, out uint totalCount);
        /// <summary>
        /// Registers a deferred filter whose results are read later by GetTotalCount and
        /// GetChangedNodes under the same filterId. The id is passed by ref, so the value after the
        /// call is the one to keep and pass to the other filter methods. sortOrder and
        /// propertiesToInclude shape each returned entity, maxResults bounds the result window, and
        /// suggestedPollInterval hints how often GetChangedNodes is expected to be called.
        /// filterCriteria selects the entities, while cursorCriteria together with rowNumber place
        /// the window within the full result set.
        /// </summary>
        ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber);
        /// <summary>
        /// Ends the deferred filter for this id. Any later GetTotalCount or GetChangedNodes call
        /// with the same id refers to a filter that no longer exists, so a new RegisterFilter is
        /// needed before polling again.
        /// </summary>
        ArchestrAResult UnregisterFilter(Guid filterId);

        /// <summary>
        /// Returns what changed for a registered filter since the previous poll. isInitialResult
        /// marks the first reply, which is the starting set rather than a difference.
        /// indexOfFirstEntityWithinTotalResults and totalEntityCount place the returned window
        /// within the full result, so with an index of 40 and a count of 500, the added entities
        /// begin at row 40 of 500. Entities come back as added or updated, while deleted entries
        /// are reported only as strings. A client that keeps a local copy should apply all three
        /// collections from every reply in order, or its copy will drift from the server.
        /// </summary>
        ArchestrAResult GetChangedNodes(Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out EntityInfoCollection added, out EntityInfoCollection updated, out StringCollection deleted);
    }
}
