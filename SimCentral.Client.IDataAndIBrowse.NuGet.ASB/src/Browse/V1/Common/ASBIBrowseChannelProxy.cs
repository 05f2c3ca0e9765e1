using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common {
	/// <summary>
	/// The channel proxy of the V1 browse service (IASBIBrowse): each operation signs its request for
	/// the connection and checks the response, as the V2 channel proxy does for IBrowseHierarchies.
	/// </summary>

	[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	[DebuggerStepThrough]
	public class ASBIBrowseChannelProxy : ArchestrAServiceChannelProxyBase<IASBIBrowse>, IASBIBrowse, IArchestrAService {
        #region Constructor
        #endregion
		
        #region Method

        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetRelationshipsResponse IASBIBrowse.GetRelationships(GetRelationshipsRequest request) {
			return base.Channel.GetRelationships(request);
		}
		
		public ArchestrAResult GetRelationships(out ArchestraRelationshipCollection relationships) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetRelationshipsRequest request = new GetRelationshipsRequest();
            Connection.Sign(request, this.ConnectionId);
			GetRelationshipsResponse response = ((IASBIBrowse)(this)).GetRelationships(request);
			
			relationships = null;
			
            if (Connection.IsValidResponse(response))
            {
                relationships = response.Relationships;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginGetRelationships(GetRelationshipsRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetRelationships(request, callback, asyncState);
		}
		
		public IAsyncResult BeginGetRelationships(AsyncCallback callback, Object asyncState) {
            GetRelationshipsRequest request = new GetRelationshipsRequest();
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginGetRelationships(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetRelationshipsResponse IASBIBrowse.EndGetRelationships(IAsyncResult result) {
			return base.Channel.EndGetRelationships(result);
		}

		public ArchestrAResult EndGetRelationships(IAsyncResult result, out ArchestraRelationshipCollection relationships) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetRelationshipsResponse response = ((IASBIBrowse)(this)).EndGetRelationships(result);
			
			relationships = null;
			
            if (Connection.IsValidResponse(response))
            {
                relationships = response.Relationships;
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		BrowseResponse IASBIBrowse.Browse(BrowseRequest request) {
			return base.Channel.Browse(request);
		}
		
		public ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, UInt16 maxResult, Boolean fillUserData, Boolean allDescendents, out ArchestraBrowseResult browseResult) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			BrowseRequest request = new BrowseRequest(nodesToBrowse, maxResult, fillUserData, allDescendents);
            Connection.Sign(request, this.ConnectionId);
			BrowseResponse response = ((IASBIBrowse)(this)).Browse(request);
			
			browseResult = null;
			
            if (Connection.IsValidResponse(response))
            {
                browseResult = response.BrowseResult;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginBrowse(BrowseRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginBrowse(request, callback, asyncState);
		}
		
		public IAsyncResult BeginBrowse(ArchestraBrowseNode nodesToBrowse, UInt16 maxResult, Boolean fillUserData, Boolean allDescendents, AsyncCallback callback, Object asyncState) {
            BrowseRequest request = new BrowseRequest(nodesToBrowse, maxResult, fillUserData, allDescendents);
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginBrowse(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		BrowseResponse IASBIBrowse.EndBrowse(IAsyncResult result) {
			return base.Channel.EndBrowse(result);
		}

		public ArchestrAResult EndBrowse(IAsyncResult result, out ArchestraBrowseResult browseResult) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			BrowseResponse response = ((IASBIBrowse)(this)).EndBrowse(result);
			
			browseResult = null;
			
            if (Connection.IsValidResponse(response))
            {
                browseResult = response.BrowseResult;
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		BrowseNextResponse IASBIBrowse.BrowseNext(BrowseNextRequest request) {
			return base.Channel.BrowseNext(request);
		}
		
		public ArchestrAResult BrowseNext(UInt64 continuationPoint, UInt16 maxResult, out ArchestraBrowseResult browseResult) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			BrowseNextRequest request = new BrowseNextRequest(continuationPoint, maxResult);
            Connection.Sign(request, this.ConnectionId);
			BrowseNextResponse response = ((IASBIBrowse)(this)).BrowseNext(request);
			
			browseResult = null;
			
            if (Connection.IsValidResponse(response))
            {
                browseResult = response.BrowseResult;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginBrowseNext(BrowseNextRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginBrowseNext(request, callback, asyncState);
		}
		
		public IAsyncResult BeginBrowseNext(UInt64 continuationPoint, UInt16 maxResult, AsyncCallback callback, Object asyncState) {
            BrowseNextRequest request = new BrowseNextRequest(continuationPoint, maxResult);
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginBrowseNext(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		BrowseNextResponse IASBIBrowse.EndBrowseNext(IAsyncResult result) {
			return base.Channel.EndBrowseNext(result);
		}

		public ArchestrAResult EndBrowseNext(IAsyncResult result, out ArchestraBrowseResult browseResult) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			BrowseNextResponse response = ((IASBIBrowse)(this)).EndBrowseNext(result);
			
			browseResult = null;
			
            if (Connection.IsValidResponse(response))
            {
                browseResult = response.BrowseResult;
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetNodeDetailResponse IASBIBrowse.GetNodeDetail(GetNodeDetailRequest request) {
			return base.Channel.GetNodeDetail(request);
		}
		
		public ArchestrAResult GetNodeDetail(UInt64Collection nodeID, Boolean fillUserData, out ArchestrAEntityCollection entity) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetNodeDetailRequest request = new GetNodeDetailRequest(nodeID, fillUserData);
            Connection.Sign(request, this.ConnectionId);
			GetNodeDetailResponse response = ((IASBIBrowse)(this)).GetNodeDetail(request);
			
			entity = null;
			
            if (Connection.IsValidResponse(response))
            {
                entity = response.Entity;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginGetNodeDetail(GetNodeDetailRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetNodeDetail(request, callback, asyncState);
		}
		
		public IAsyncResult BeginGetNodeDetail(UInt64Collection nodeID, Boolean fillUserData, AsyncCallback callback, Object asyncState) {
            GetNodeDetailRequest request = new GetNodeDetailRequest(nodeID, fillUserData);
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginGetNodeDetail(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetNodeDetailResponse IASBIBrowse.EndGetNodeDetail(IAsyncResult result) {
			return base.Channel.EndGetNodeDetail(result);
		}

		public ArchestrAResult EndGetNodeDetail(IAsyncResult result, out ArchestrAEntityCollection entity) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetNodeDetailResponse response = ((IASBIBrowse)(this)).EndGetNodeDetail(result);
			
			entity = null;
			
            if (Connection.IsValidResponse(response))
            {
                entity = response.Entity;
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		AddBrowseFilterResponse IASBIBrowse.AddBrowseFilter(AddBrowseFilterRequest request) {
			return base.Channel.AddBrowseFilter(request);
		}
		
		public ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			AddBrowseFilterRequest request = new AddBrowseFilterRequest(filters);
            Connection.Sign(request, this.ConnectionId);
			AddBrowseFilterResponse response = ((IASBIBrowse)(this)).AddBrowseFilter(request);
			
            if (Connection.IsValidResponse(response))
            {
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginAddBrowseFilter(AddBrowseFilterRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginAddBrowseFilter(request, callback, asyncState);
		}
		
		public IAsyncResult BeginAddBrowseFilter(BrowseFilterCollection filters, AsyncCallback callback, Object asyncState) {
            AddBrowseFilterRequest request = new AddBrowseFilterRequest(filters);
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginAddBrowseFilter(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		AddBrowseFilterResponse IASBIBrowse.EndAddBrowseFilter(IAsyncResult result) {
			return base.Channel.EndAddBrowseFilter(result);
		}

		public ArchestrAResult EndAddBrowseFilter(IAsyncResult result) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			AddBrowseFilterResponse response = ((IASBIBrowse)(this)).EndAddBrowseFilter(result);
			
            if (Connection.IsValidResponse(response))
            {
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		DeleteBrowseFilterResponse IASBIBrowse.DeleteBrowseFilter(DeleteBrowseFilterRequest request) {
			return base.Channel.DeleteBrowseFilter(request);
		}
		
		public ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			DeleteBrowseFilterRequest request = new DeleteBrowseFilterRequest(filters);
            Connection.Sign(request, this.ConnectionId);
			DeleteBrowseFilterResponse response = ((IASBIBrowse)(this)).DeleteBrowseFilter(request);
			
            if (Connection.IsValidResponse(response))
            {
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginDeleteBrowseFilter(DeleteBrowseFilterRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginDeleteBrowseFilter(request, callback, asyncState);
		}
		
		public IAsyncResult BeginDeleteBrowseFilter(BrowseFilterCollection filters, AsyncCallback callback, Object asyncState) {
            DeleteBrowseFilterRequest request = new DeleteBrowseFilterRequest(filters);
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginDeleteBrowseFilter(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		DeleteBrowseFilterResponse IASBIBrowse.EndDeleteBrowseFilter(IAsyncResult result) {
			return base.Channel.EndDeleteBrowseFilter(result);
		}

		public ArchestrAResult EndDeleteBrowseFilter(IAsyncResult result) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			DeleteBrowseFilterResponse response = ((IASBIBrowse)(this)).EndDeleteBrowseFilter(result);
			
            if (Connection.IsValidResponse(response))
            {
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetBrowseFiltersResponse IASBIBrowse.GetBrowseFilters(GetBrowseFiltersRequest request) {
			return base.Channel.GetBrowseFilters(request);
		}
		
		public ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetBrowseFiltersRequest request = new GetBrowseFiltersRequest();
            Connection.Sign(request, this.ConnectionId);
			GetBrowseFiltersResponse response = ((IASBIBrowse)(this)).GetBrowseFilters(request);
			
			filters = null;
			
            if (Connection.IsValidResponse(response))
            {
                filters = response.Filters;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginGetBrowseFilters(GetBrowseFiltersRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetBrowseFilters(request, callback, asyncState);
		}
		
		public IAsyncResult BeginGetBrowseFilters(AsyncCallback callback, Object asyncState) {
            GetBrowseFiltersRequest request = new GetBrowseFiltersRequest();
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginGetBrowseFilters(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetBrowseFiltersResponse IASBIBrowse.EndGetBrowseFilters(IAsyncResult result) {
			return base.Channel.EndGetBrowseFilters(result);
		}

		public ArchestrAResult EndGetBrowseFilters(IAsyncResult result, out BrowseFilterCollection filters) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetBrowseFiltersResponse response = ((IASBIBrowse)(this)).EndGetBrowseFilters(result);
			
			filters = null;
			
            if (Connection.IsValidResponse(response))
            {
                filters = response.Filters;
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		SelectBrowseFilterResponse IASBIBrowse.SelectBrowseFilter(SelectBrowseFilterRequest request) {
			return base.Channel.SelectBrowseFilter(request);
		}
		
		public ArchestrAResult SelectBrowseFilter(BrowseFilter filter) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			SelectBrowseFilterRequest request = new SelectBrowseFilterRequest(filter);
            Connection.Sign(request, this.ConnectionId);
			SelectBrowseFilterResponse response = ((IASBIBrowse)(this)).SelectBrowseFilter(request);
			
            if (Connection.IsValidResponse(response))
            {
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginSelectBrowseFilter(SelectBrowseFilterRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginSelectBrowseFilter(request, callback, asyncState);
		}
		
		public IAsyncResult BeginSelectBrowseFilter(BrowseFilter filter, AsyncCallback callback, Object asyncState) {
            SelectBrowseFilterRequest request = new SelectBrowseFilterRequest(filter);
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginSelectBrowseFilter(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		SelectBrowseFilterResponse IASBIBrowse.EndSelectBrowseFilter(IAsyncResult result) {
			return base.Channel.EndSelectBrowseFilter(result);
		}

		public ArchestrAResult EndSelectBrowseFilter(IAsyncResult result) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			SelectBrowseFilterResponse response = ((IASBIBrowse)(this)).EndSelectBrowseFilter(result);
			
            if (Connection.IsValidResponse(response))
            {
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetAttributeDetailResponse IASBIBrowse.GetAttributeDetail(GetAttributeDetailRequest request) {
			return base.Channel.GetAttributeDetail(request);
		}
		
		public ArchestrAResult GetAttributeDetail(String attributeFullName, out ArchestrAAttribute attribute) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetAttributeDetailRequest request = new GetAttributeDetailRequest(attributeFullName);
            Connection.Sign(request, this.ConnectionId);
			GetAttributeDetailResponse response = ((IASBIBrowse)(this)).GetAttributeDetail(request);
			
			attribute = null;
			
            if (Connection.IsValidResponse(response))
            {
                attribute = response.Attribute;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginGetAttributeDetail(GetAttributeDetailRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetAttributeDetail(request, callback, asyncState);
		}
		
		public IAsyncResult BeginGetAttributeDetail(String attributeFullName, AsyncCallback callback, Object asyncState) {
            GetAttributeDetailRequest request = new GetAttributeDetailRequest(attributeFullName);
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginGetAttributeDetail(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetAttributeDetailResponse IASBIBrowse.EndGetAttributeDetail(IAsyncResult result) {
			return base.Channel.EndGetAttributeDetail(result);
		}

		public ArchestrAResult EndGetAttributeDetail(IAsyncResult result, out ArchestrAAttribute attribute) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetAttributeDetailResponse response = ((IASBIBrowse)(this)).EndGetAttributeDetail(result);
			
			attribute = null;
			
            if (Connection.IsValidResponse(response))
            {
                attribute = response.Attribute;
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetNodeDetailExResponse IASBIBrowse.GetNodeDetailEx(GetNodeDetailExRequest request) {
			return base.Channel.GetNodeDetailEx(request);
		}
		
		public ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, Boolean fillUserData, out ArchestrAEntityCollection entity) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetNodeDetailExRequest request = new GetNodeDetailExRequest(nodeUniqueID, fillUserData);
            Connection.Sign(request, this.ConnectionId);
			GetNodeDetailExResponse response = ((IASBIBrowse)(this)).GetNodeDetailEx(request);
			
			entity = null;
			
            if (Connection.IsValidResponse(response))
            {
                entity = response.Entity;
                result.Concatenate(response.Result);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			return result;
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IASBIBrowse.BeginGetNodeDetailEx(GetNodeDetailExRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetNodeDetailEx(request, callback, asyncState);
		}
		
		public IAsyncResult BeginGetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, Boolean fillUserData, AsyncCallback callback, Object asyncState) {
            GetNodeDetailExRequest request = new GetNodeDetailExRequest(nodeUniqueID, fillUserData);
            Connection.Sign(request, this.ConnectionId);
			return ((IASBIBrowse)(this)).BeginGetNodeDetailEx(request, callback, asyncState);
		}
		
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetNodeDetailExResponse IASBIBrowse.EndGetNodeDetailEx(IAsyncResult result) {
			return base.Channel.EndGetNodeDetailEx(result);
		}

		public ArchestrAResult EndGetNodeDetailEx(IAsyncResult result, out ArchestrAEntityCollection entity) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetNodeDetailExResponse response = ((IASBIBrowse)(this)).EndGetNodeDetailEx(result);
			
			entity = null;
			
            if (Connection.IsValidResponse(response))
            {
                entity = response.Entity;
                returnObj.Concatenate(response.Result);
            }
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return returnObj;
		}
		
        #endregion
    }
}
