/*
 * Declares the consumer-side proxy contract for a browse-hierarchies service, extending
 * IArchestrAServiceProxy. Every operation comes in three forms: a synchronous call, and a
 * Begin/End pair following the .NET asynchronous programming model. Each synchronous method and
 * each End method returns an ArchestrAResult status and delivers any data through out parameters.
 * Each Begin method takes the same inputs plus an AsyncCallback and a caller state object and
 * returns an IAsyncResult. That IAsyncResult must be handed to the matching End method to obtain
 * the status and outputs.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Common
{
	using Base.V3.Common;

	//! <summary>
	//!  Interface class generated from the source interface file IBrowseHierarchies.idl for use by Consumers.
	//!  This class does not provide implementation of the interface, only stabilization proxying
	//!  for broken interfaces instances.  This class should not be instantiated directly.
	//! </summary>

	public interface IBrowseHierarchiesProxy : IArchestrAServiceProxy
	{
        /// <summary>
        /// Takes no input and yields the relationship collection through its out parameter
        /// alongside the returned status.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult GetRelationships ( out Contracts.ArchestraRelationshipCollection relationships );
        /// <summary>
        /// Takes only the callback and state, because the operation has no inputs; the outputs come
        /// back through EndGetRelationships.
        /// </summary>
        System.IAsyncResult BeginGetRelationships ( System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndGetRelationships ( System.IAsyncResult result, out Contracts.ArchestraRelationshipCollection relationships );
        /// <summary>
        /// Although the parameter is named nodesToBrowse, it takes a single ArchestraBrowseNode,
        /// not a collection. maxResult is a ushort, so one call can request at most 65535 results.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult Browse ( Contracts.ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out Contracts.ArchestraBrowseResult browseResult );
        System.IAsyncResult BeginBrowse ( Contracts.ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndBrowse ( System.IAsyncResult result, out Contracts.ArchestraBrowseResult browseResult );
        /// <summary>
        /// Takes a 64-bit continuation value in place of a node, with the same ushort result cap as
        /// Browse, and returns the same ArchestraBrowseResult type.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult BrowseNext ( ulong continuationPoint, ushort maxResult, out Contracts.ArchestraBrowseResult browseResult );
        System.IAsyncResult BeginBrowseNext ( ulong continuationPoint, ushort maxResult, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndBrowseNext ( System.IAsyncResult result, out Contracts.ArchestraBrowseResult browseResult );
        /// <summary>
        /// Looks nodes up by a collection of 64-bit identifiers; GetNodeDetailEx below takes browse
        /// nodes instead, and both yield an ArchestrAEntityCollection.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult GetNodeDetail ( Consumers.Common.Collections.UInt64Collection nodeID, bool fillUserData, out Contracts.ArchestrAEntityCollection entity );
        System.IAsyncResult BeginGetNodeDetail ( Consumers.Common.Collections.UInt64Collection nodeID, bool fillUserData, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndGetNodeDetail ( System.IAsyncResult result, out Contracts.ArchestrAEntityCollection entity );
        /// <summary>
        /// Add and Delete take a whole BrowseFilterCollection, while SelectBrowseFilter takes a
        /// single BrowseFilter.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult AddBrowseFilter ( Contracts.BrowseFilterCollection filters );
        System.IAsyncResult BeginAddBrowseFilter ( Contracts.BrowseFilterCollection filters, System.AsyncCallback callback, object asyncState );
        /// <summary>
        /// Has no out parameter, so the returned ArchestrAResult is the only outcome of the
        /// asynchronous add.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult EndAddBrowseFilter ( System.IAsyncResult result );
        Base.V3.Contracts.ArchestrAResult DeleteBrowseFilter ( Contracts.BrowseFilterCollection filters );
        System.IAsyncResult BeginDeleteBrowseFilter ( Contracts.BrowseFilterCollection filters, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndDeleteBrowseFilter ( System.IAsyncResult result );
        Base.V3.Contracts.ArchestrAResult GetBrowseFilters ( out Contracts.BrowseFilterCollection filters );
        System.IAsyncResult BeginGetBrowseFilters ( System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndGetBrowseFilters ( System.IAsyncResult result, out Contracts.BrowseFilterCollection filters );
        Base.V3.Contracts.ArchestrAResult SelectBrowseFilter ( Contracts.BrowseFilter filter );
        System.IAsyncResult BeginSelectBrowseFilter ( Contracts.BrowseFilter filter, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndSelectBrowseFilter ( System.IAsyncResult result );
        /// <summary>
        /// Identifies the attribute by its full name as a string rather than by a numeric node
        /// identifier.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult GetAttributeDetail ( string attributeFullName, out Contracts.ArchestrAAttribute attribute );
        System.IAsyncResult BeginGetAttributeDetail ( string attributeFullName, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndGetAttributeDetail ( System.IAsyncResult result, out Contracts.ArchestrAAttribute attribute );
        /// <summary>
        /// Same shape as GetNodeDetail, but each node is given as an ArchestraBrowseNode in place
        /// of a UInt64.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult GetNodeDetailEx ( Contracts.ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out Contracts.ArchestrAEntityCollection entity );
        System.IAsyncResult BeginGetNodeDetailEx ( Contracts.ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndGetNodeDetailEx ( System.IAsyncResult result, out Contracts.ArchestrAEntityCollection entity );
        /// <summary>
        /// Takes a string security token and returns only a status.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult ActivateSession ( string securityToken );
        System.IAsyncResult BeginActivateSession ( string securityToken, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndActivateSession ( System.IAsyncResult result );
        /// <summary>
        /// Counts results for a filter identified by the Guid that RegisterFilter hands back.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult GetTotalCount ( System.Guid filterId, out uint totalCount );
        System.IAsyncResult BeginGetTotalCount ( System.Guid filterId, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndGetTotalCount ( System.IAsyncResult result, out uint totalCount );
        /// <summary>
        /// filterId is passed by ref here, so the synchronous form both sends an identifier and
        /// receives one. In the asynchronous form, BeginRegisterFilter takes it by value and
        /// EndRegisterFilter returns it as an out parameter.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult RegisterFilter ( ref System.Guid filterId, Contracts.SortPropertyCollection sortOrder, Consumers.Common.Collections.StringCollection propertiesToInclude, uint maxResults, System.TimeSpan suggestedPollInterval, Contracts.FilterExpression filterCriteria, Contracts.FilterExpression cursorCriteria, uint rowNumber );
        System.IAsyncResult BeginRegisterFilter ( System.Guid filterId, Contracts.SortPropertyCollection sortOrder, Consumers.Common.Collections.StringCollection propertiesToInclude, uint maxResults, System.TimeSpan suggestedPollInterval, Contracts.FilterExpression filterCriteria, Contracts.FilterExpression cursorCriteria, uint rowNumber, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndRegisterFilter ( System.IAsyncResult result, out System.Guid filterId );
        /// <summary>
        /// Takes the same Guid used by RegisterFilter, GetTotalCount and GetChangedNodes.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult UnregisterFilter ( System.Guid filterId );
        System.IAsyncResult BeginUnregisterFilter ( System.Guid filterId, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndUnregisterFilter ( System.IAsyncResult result );
        /// <summary>
        /// Reports changes for a registered filter through six out parameters. Added and updated
        /// entries arrive as EntityInfoCollection, while deleted entries arrive only as a
        /// StringCollection.
        /// </summary>
        Base.V3.Contracts.ArchestrAResult GetChangedNodes ( System.Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out Contracts.EntityInfoCollection added, out Contracts.EntityInfoCollection updated, out Consumers.Common.Collections.StringCollection deleted );
        /// <summary>
        /// Takes only the filter Guid; all six change outputs are returned by EndGetChangedNodes.
        /// </summary>
        System.IAsyncResult BeginGetChangedNodes ( System.Guid filterId, System.AsyncCallback callback, object asyncState );
        Base.V3.Contracts.ArchestrAResult EndGetChangedNodes ( System.IAsyncResult result, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out Contracts.EntityInfoCollection added, out Contracts.EntityInfoCollection updated, out Consumers.Common.Collections.StringCollection deleted );

	}

}
