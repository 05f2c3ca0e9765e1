using System;
using System.ServiceModel;
using System.Xml;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;

namespace SimCentral.Server.FrontEndServiceWrapper.IBrowseImplementation
{
    /// <summary>
    /// The browse service (IBrowseHierarchies, V3 messages) over the front end's browse: each
    /// session gets its own front-end browse, and each request's fields go to it and its results
    /// back into the response. The operations the front end has no counterpart for report so.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IgnoreExtensionDataObject = true)]
    public class BrowseHierarchiesImplementation : ArchestrAServiceImplementationBase<IBrowseHierarchies, BrowseHierarchiesImplementation>, IBrowseHierarchies, IDisposable
    {
        private readonly ISimBrowse browse;

        public BrowseHierarchiesImplementation()
            : this(new FrontEnd.IBrowseImplementation.BrowseHierarchiesImplementation())
        {
        }

        public BrowseHierarchiesImplementation(ISimBrowse browse)
        {
            this.browse = browse;
        }

        public GetRelationshipsResponse GetRelationships(GetRelationshipsRequest request)
        {
            var result = this.browse.GetRelationships(out var relationships);
            return new GetRelationshipsResponse { Result = result, Relationships = relationships };
        }

        public BrowseResponse Browse(BrowseRequest request)
        {
            var result = this.browse.Browse(request.NodesToBrowse, request.MaxResult, request.FillUserData, request.AllDescendents, out var browseResult);
            return new BrowseResponse(result, browseResult);
        }

        public BrowseNextResponse BrowseNext(BrowseNextRequest request)
        {
            var result = this.browse.BrowseNext(request.ContinuationPoint, request.MaxResult, out var browseResult);
            return new BrowseNextResponse(result, browseResult);
        }

        public GetNodeDetailResponse GetNodeDetail(GetNodeDetailRequest request)
        {
            var result = this.browse.GetNodeDetail(request.NodeID, request.FillUserData, out var entity);
            return new GetNodeDetailResponse { Result = result, Entity = entity };
        }

        public AddBrowseFilterResponse AddBrowseFilter(AddBrowseFilterRequest request) =>
            new AddBrowseFilterResponse { Result = this.browse.AddBrowseFilter(request.Filters) };

        public DeleteBrowseFilterResponse DeleteBrowseFilter(DeleteBrowseFilterRequest request) =>
            new DeleteBrowseFilterResponse { Result = this.browse.DeleteBrowseFilter(request.Filters) };

        public SelectBrowseFilterResponse SelectBrowseFilter(SelectBrowseFilterRequest request) =>
            new SelectBrowseFilterResponse { Result = this.browse.SelectBrowseFilter(request.Filter) };

        public ActivateSessionResponse ActivateSession(ActivateSessionRequest request) =>
            new ActivateSessionResponse { Result = this.browse.ActivateSession(request.SecurityToken) };

        public RegisterFilterResponse RegisterFilter(RegisterFilterRequest request)
        {
            var filterId = request.FilterId;
            var pollInterval = string.IsNullOrEmpty(request.SuggestedPollInterval) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(request.SuggestedPollInterval);
            var result = this.browse.RegisterFilter(ref filterId, request.SortOrder, request.PropertiesToInclude, request.MaxResults, pollInterval,
                request.FilterCriteria, request.CursorCriteria, request.RowNumber, request.MessageInformation?.ConnectionId ?? Guid.Empty);
            return new RegisterFilterResponse { Result = result, FilterId = filterId };
        }

        public UnregisterFilterResponse UnregisterFilter(UnregisterFilterRequest request) =>
            new UnregisterFilterResponse { Result = this.browse.UnregisterFilter(request.FilterId), FilterId = request.FilterId };

        public GetChangedNodesResponse GetChangedNodes(GetChangedNodesRequest request)
        {
            var result = this.browse.GetChangedNodes(request.FilterId, out var isInitialResult, out var indexOfFirst, out var totalCount, out var added, out var updated, out var deleted);
            return new GetChangedNodesResponse
            {
                Result = result,
                IsInitialResult = isInitialResult,
                IndexOfFirstEntityWithinTotalResults = indexOfFirst,
                TotalEntityCount = totalCount,
                Added = added,
                Updated = updated,
                Deleted = deleted,
            };
        }

        public GetBrowseFiltersResponse GetBrowseFilters(GetBrowseFiltersRequest request) =>
            new GetBrowseFiltersResponse { Result = NotSupported(nameof(GetBrowseFilters)) };

        public GetAttributeDetailResponse GetAttributeDetail(GetAttributeDetailRequest request) =>
            new GetAttributeDetailResponse { Result = NotSupported(nameof(GetAttributeDetail)) };

        public GetNodeDetailExResponse GetNodeDetailEx(GetNodeDetailExRequest request) =>
            new GetNodeDetailExResponse { Result = NotSupported(nameof(GetNodeDetailEx)) };

        public GetAutoCompleteListResponse GetAutoCompleteList(GetAutoCompleteListRequest request) =>
            new GetAutoCompleteListResponse { Result = NotSupported(nameof(GetAutoCompleteList)) };

        public GetTotalCountResponse GetTotalCount(GetTotalCountRequest request) =>
            new GetTotalCountResponse { Result = NotSupported(nameof(GetTotalCount)), FilterId = request.FilterId };

        public void Dispose()
        {
            this.browse.Dispose();
        }

        private static ArchestrAResult NotSupported(string operation)
        {
            var result = ArchestrAResult.Create();
            result.AddErrorMessage("{0} is not supported by the SimCentral browse service", operation);
            return result;
        }
    }
}
