/*
 * Turns message-style browse service calls into calls on abstract parameter-style methods that a
 * concrete service supplies. Each request overload creates a fresh result and wraps it in a new
 * response before doing any work. It then checks the request and copies the request's connection
 * id into the inherited ConnectionId member. Next it calls the matching abstract overload, adds
 * that call's result into the response's result, copies the out values onto the response and signs
 * the response. An invalid request skips the abstract call and gets only an error message, and its
 * response is never signed.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Common
{
    /// <summary>
    /// The request overloads carry all the plumbing, so a TConcrete subclass only fills in the
    /// abstract parameter-style members below. TConcrete must be a reference type that itself
    /// implements IBrowseHierarchies, the same contract passed to the base class.
    /// </summary>
    public abstract class BrowseHierarchiesImplementationBase<TConcrete> : ArchestrAServiceImplementationBase<IBrowseHierarchies, TConcrete>, IBrowseHierarchies
        where TConcrete : class, IBrowseHierarchies
    {
        #region IBrowseHierarchies Members
        /// <summary>
        /// Whatever the override assigns to relationships is placed on the response, even when the
        /// returned result reports errors. C# requires every out parameter to be assigned before a
        /// normal return.
        /// </summary>
        public abstract ArchestrAResult GetRelationships(out ArchestraRelationshipCollection relationships);
        public abstract ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents, out ArchestraBrowseResult browseResult);
        /// <summary>
        /// The continuation point and page size come straight from BrowseNextRequest without any
        /// checks here, so any range or validity checks belong to the override.
        /// </summary>
        public abstract ArchestrAResult BrowseNext(ulong continuationPoint, ushort maxResult, out ArchestraBrowseResult browseResult);
        /// <summary>
        /// Nodes are addressed by 64-bit ids here, while GetNodeDetailEx receives browse node
        /// objects.
        /// </summary>
        public abstract ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity);
        public abstract ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters);
        public abstract ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters);
        public abstract ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters);
        public abstract ArchestrAResult SelectBrowseFilter(BrowseFilter filter);
        public abstract ArchestrAResult GetAttributeDetail(String attributeFullName, out ArchestrAAttribute attribute);
        public abstract ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData, out ArchestrAEntityCollection entity);
        /// <summary>
        /// start and count come from the request unchanged, and totalCount is returned alongside
        /// the list so a caller can tell how many entries exist beyond the returned slice.
        /// </summary>
        public abstract ArchestrAResult GetAutoCompleteList(String filter, int start, int count, SortOrder sort, out AutoCompleteInfoCollection autoCompleteList, out int totalCount);
        public abstract ArchestrAResult ActivateSession(String securityToken);
        public abstract ArchestrAResult GetTotalCount(Guid filterId, out UInt32 totalCount);
        /// <summary>
        /// filterId is passed by ref, so a value the override writes back replaces the request's id
        /// on the response.
        /// </summary>
        public abstract ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, UInt32 maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, UInt32 rowNumber);
        public abstract ArchestrAResult UnregisterFilter(Guid filterId);
        /// <summary>
        /// All six out values are copied one by one onto GetChangedNodesResponse, so an override
        /// must assign each of them.
        /// </summary>
        public abstract ArchestrAResult GetChangedNodes(Guid filterId, out Boolean isInitialResult, out UInt32 indexOfFirstEntityWithinTotalResults, out UInt32 totalEntityCount, out EntityInfoCollection added, out EntityInfoCollection updated, out StringCollection deleted);
        #endregion

        public GetRelationshipsResponse GetRelationships(GetRelationshipsRequest request)
        {
            // A new result per call keeps messages from one request out of the next. It is handed
            // to the response before any work runs, and later steps add to that same object.
            ArchestrAResult result = ArchestrAResult.Create();
            GetRelationshipsResponse response = new GetRelationshipsResponse(result);
            // When validation fails, the abstract overload is never called and the response keeps
            // its constructor defaults.
            if (request.IsValidRequest())
            {
                // ConnectionId is set before the abstract call, so the override sees the current
                // request's connection. The same value then signs the response.
                ConnectionId = request.MessageInformation.ConnectionId;
                ArchestraRelationshipCollection relationships;
                // Concatenate merges the override's messages into the response's result instead of
                // replacing the result object.
                result.Concatenate(GetRelationships(out relationships));
                response.Relationships = relationships;

                // Signing happens only on the valid path and after every response field is filled,
                // so nothing is added to the response after it is signed.
                response.Sign(ConnectionId);
            }
            else
            {
                // The error goes into the result already attached to the response. Relationships
                // stays unset on this path.
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public BrowseResponse Browse(BrowseRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            BrowseResponse response = new BrowseResponse(result);

            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                ArchestraBrowseResult browseResult;
                // The four browse settings are forwarded field by field from the request. The
                // single browse result is then placed on the response whatever the returned result
                // says.
                result.Concatenate(Browse(request.NodesToBrowse, request.MaxResult, request.FillUserData, request.AllDescendents, out browseResult));
                response.BrowseResult = browseResult;

                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public BrowseNextResponse BrowseNext(BrowseNextRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            BrowseNextResponse response = new BrowseNextResponse(result);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                ArchestraBrowseResult browseResult;
                // Page size and continuation point are passed as received. Paging state, if any,
                // lives entirely in the override.
                result.Concatenate(BrowseNext(request.ContinuationPoint, request.MaxResult, out browseResult));
                response.BrowseResult = browseResult;

                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public GetNodeDetailResponse GetNodeDetail(GetNodeDetailRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            GetNodeDetailResponse response = new GetNodeDetailResponse(result);

            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                ArchestrAEntityCollection entity;
                // NodeID is a collection, so one request can ask for detail on several nodes. The
                // override fills one entity collection for all of them.
                result.Concatenate(GetNodeDetail(request.NodeID, request.FillUserData, out entity));
                response.Entity = entity;

                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public AddBrowseFilterResponse AddBrowseFilter(AddBrowseFilterRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            AddBrowseFilterResponse response = new AddBrowseFilterResponse(result);

            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                // Add, delete and select return no data of their own, so only the merged result
                // and the signature change the response.
                result.Concatenate(AddBrowseFilter(request.Filters));
                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public DeleteBrowseFilterResponse DeleteBrowseFilter(DeleteBrowseFilterRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            DeleteBrowseFilterResponse response = new DeleteBrowseFilterResponse(result);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                result.Concatenate(DeleteBrowseFilter(request.Filters));
                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public GetBrowseFiltersResponse GetBrowseFilters(GetBrowseFiltersRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            GetBrowseFiltersResponse response = new GetBrowseFiltersResponse(result);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                BrowseFilterCollection filters;
                // The filters list returned by the override is exposed on the response as is.
                result.Concatenate(GetBrowseFilters(out filters));
                response.Filters = filters;
                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public SelectBrowseFilterResponse SelectBrowseFilter(SelectBrowseFilterRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SelectBrowseFilterResponse response = new SelectBrowseFilterResponse(result);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                // Only one filter is passed here, whereas add and delete take a collection.
                result.Concatenate(SelectBrowseFilter(request.Filter));
                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public GetAttributeDetailResponse GetAttributeDetail(GetAttributeDetailRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            GetAttributeDetailResponse response = new GetAttributeDetailResponse(result);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                ArchestrAAttribute attribute;
                // The attribute is looked up by its full name string exactly as the request holds
                // it.
                result.Concatenate(GetAttributeDetail(request.AttributeFullName, out attribute));
                response.Attribute = attribute;
                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public GetNodeDetailExResponse GetNodeDetailEx(GetNodeDetailExRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            GetNodeDetailExResponse response = new GetNodeDetailExResponse(result);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                ArchestrAEntityCollection entity;
                // This is the same flow as GetNodeDetail, but the nodes come from NodeUniqueID, a
                // collection of browse nodes rather than numeric ids.
                result.Concatenate(GetNodeDetailEx(request.NodeUniqueID, request.FillUserData, out entity));
                response.Entity = entity;

                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public GetAutoCompleteListResponse GetAutoCompleteList(GetAutoCompleteListRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            GetAutoCompleteListResponse response = new GetAutoCompleteListResponse(result);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                AutoCompleteInfoCollection autoCompleteList;
                int totalCount;
                // Five request fields go in, and two out values come back onto the response: the
                // list and its total count.
                result.Concatenate(GetAutoCompleteList(request.Filter, request.Start, request.Count, request.Sort, out autoCompleteList, out totalCount));
                response.AutoCompleteList = autoCompleteList;
                response.TotalCount = totalCount;

                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public ActivateSessionResponse ActivateSession(ActivateSessionRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            ActivateSessionResponse response = new ActivateSessionResponse(result);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                // The security token is forwarded only after IsValidRequest passes. An invalid
                // request therefore never reaches session activation.
                result.Concatenate(ActivateSession(request.SecurityToken));
                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public GetTotalCountResponse GetTotalCount(GetTotalCountRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            // Guid.Empty and a count of 0 are the values an invalid request gets back, since the
            // valid path is the only one that overwrites them.
            GetTotalCountResponse response = new GetTotalCountResponse(result, Guid.Empty, 0);
            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                UInt32 totalCount;
                result.Concatenate(GetTotalCount(request.FilterId, out totalCount));
                // The filter id on the response is echoed from the request, not produced by the
                // override.
                response.FilterId = request.FilterId;
                response.TotalCount = totalCount;
                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public RegisterFilterResponse RegisterFilter(RegisterFilterRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            // On an invalid request the caller receives Guid.Empty as the filter id.
            RegisterFilterResponse response = new RegisterFilterResponse(result, Guid.Empty);

            if (request.IsValidRequest())
            {
                // The id is copied into a local because a property cannot be passed by ref.
                // Whatever RegisterFilter leaves in filterId is what the caller sees.
                Guid filterId = request.FilterId;
                
                ConnectionId = request.MessageInformation.ConnectionId;
                result.Concatenate(RegisterFilter(ref filterId, request.SortOrder, request.PropertiesToInclude, request.MaxResults, request.SuggestedPollIntervalTimeSpan, request.FilterCriteria, request.CursorCriteria, request.RowNumber));
                response.FilterId = filterId;

                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public UnregisterFilterResponse UnregisterFilter(UnregisterFilterRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            // As in GetTotalCount, Guid.Empty is the default, and the valid path overwrites it
            // only after the abstract call has run.
            UnregisterFilterResponse response = new UnregisterFilterResponse(result, Guid.Empty);

            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                result.Concatenate(UnregisterFilter(request.FilterId));
                // The request's id is echoed whether or not the unregister succeeded, so a caller
                // must check the result to learn the outcome.
                response.FilterId = request.FilterId;

                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
        public GetChangedNodesResponse GetChangedNodes(GetChangedNodesRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            // The three change collections start as null, so a caller handling an invalid-request
            // response must expect null for Added, Updated and Deleted.
            GetChangedNodesResponse response = new GetChangedNodesResponse(result, false, 0, 0, null, null, null);

            if (request.IsValidRequest())
            {
                ConnectionId = request.MessageInformation.ConnectionId;
                // These locals exist only to receive the six out values, because out arguments
                // cannot target response properties directly.
                Boolean isInitialResult; UInt32 indexOfFirstEntityWithinTotalResults; UInt32 totalEntityCount; EntityInfoCollection added; EntityInfoCollection updated; StringCollection deleted;
                result.Concatenate(GetChangedNodes(request.FilterId, out isInitialResult, out indexOfFirstEntityWithinTotalResults, out totalEntityCount, out added, out updated, out deleted));
                response.IsInitialResult = isInitialResult;
                response.IndexOfFirstEntityWithinTotalResults = indexOfFirstEntityWithinTotalResults;
                response.TotalEntityCount = totalEntityCount;
                response.Added = added;
                response.Updated = updated;
                response.Deleted = deleted;
                // The response is signed after all six fields are set. Changing any field after
                // this line would happen after the response was signed.
                response.Sign(ConnectionId);
            }
            else
            {
                result.AddErrorMessage(Resources.InvalidRequest);
            }
            return response;
        }
    }
}
