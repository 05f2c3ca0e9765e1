using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties;



namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Common {
	
	
	/// <summary>
	/// This class is created to wrap the channel to the webservice instead of creating
	/// the channel directly with the ChannelFactory.CreateChannel() method. This is done
	/// to be able to add some necessary features like a connection Id that is required for
	/// all ArchestrA webservices. Another feature is to handle the exception automatically
	/// if a call to the service has failed.
	/// For a detail implementation, please refer to knowedge base topic: How to use ArchestrA
	/// web services in .NET framework with C#?
	/// </summary>
	[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	[DebuggerStepThrough]
	public class BrowseHierarchiesChannelProxy : ArchestrAServiceChannelProxyBase<IBrowseHierarchies>, IBrowseHierarchies, IArchestrAService {
		
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public BrowseHierarchiesChannelProxy() : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="binding">Binding that support the WCF service</param>
        /// <param name="remoteAddress">Service endpoint.</param>
        public BrowseHierarchiesChannelProxy(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }
        #endregion
		
        #region Method

        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.GetRelationships. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.GetRelationships() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetRelationshipsResponse IBrowseHierarchies.GetRelationships(GetRelationshipsRequest request) {
			return base.Channel.GetRelationships(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.GetRelationships synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult GetRelationships(out ArchestraRelationshipCollection relationships) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetRelationshipsRequest request = new GetRelationshipsRequest();
            Connection.Sign(request, this.ConnectionId);
			GetRelationshipsResponse response = ((IBrowseHierarchies)(this)).GetRelationships(request);
			
			// Initialize object.
			relationships = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                relationships = response.Relationships;
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginGetRelationships. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginGetRelationships() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginGetRelationships(GetRelationshipsRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetRelationships(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginGetRelationships asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginGetRelationships(AsyncCallback callback, Object asyncState) {
            GetRelationshipsRequest request = new GetRelationshipsRequest();
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginGetRelationships(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndGetRelationships. This is a utility method
        /// that call EndGetRelationships method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndGetRelationships() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetRelationshipsResponse IBrowseHierarchies.EndGetRelationships(IAsyncResult result) {
			return base.Channel.EndGetRelationships(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndGetRelationships after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndGetRelationships(IAsyncResult result, out ArchestraRelationshipCollection relationships) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetRelationshipsResponse response = ((IBrowseHierarchies)(this)).EndGetRelationships(result);
			
			// Initialize object.
			relationships = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                relationships = response.Relationships;
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.Browse. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.Browse() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		BrowseResponse IBrowseHierarchies.Browse(BrowseRequest request) {
			return base.Channel.Browse(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.Browse synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, UInt16 maxResult, Boolean fillUserData, Boolean allDescendents, out ArchestraBrowseResult browseResult) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			BrowseRequest request = new BrowseRequest(nodesToBrowse, maxResult, fillUserData, allDescendents);
            Connection.Sign(request, this.ConnectionId);
			BrowseResponse response = ((IBrowseHierarchies)(this)).Browse(request);
			
			// Initialize object.
			browseResult = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                browseResult = response.BrowseResult;
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginBrowse. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginBrowse() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginBrowse(BrowseRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginBrowse(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginBrowse asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginBrowse(ArchestraBrowseNode nodesToBrowse, UInt16 maxResult, Boolean fillUserData, Boolean allDescendents, AsyncCallback callback, Object asyncState) {
            BrowseRequest request = new BrowseRequest(nodesToBrowse, maxResult, fillUserData, allDescendents);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginBrowse(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndBrowse. This is a utility method
        /// that call EndBrowse method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndBrowse() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		BrowseResponse IBrowseHierarchies.EndBrowse(IAsyncResult result) {
			return base.Channel.EndBrowse(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndBrowse after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndBrowse(IAsyncResult result, out ArchestraBrowseResult browseResult) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			BrowseResponse response = ((IBrowseHierarchies)(this)).EndBrowse(result);
			
			// Initialize object.
			browseResult = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                browseResult = response.BrowseResult;
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BrowseNext. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BrowseNext() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		BrowseNextResponse IBrowseHierarchies.BrowseNext(BrowseNextRequest request) {
			return base.Channel.BrowseNext(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BrowseNext synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult BrowseNext(UInt64 continuationPoint, UInt16 maxResult, out ArchestraBrowseResult browseResult) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			BrowseNextRequest request = new BrowseNextRequest(continuationPoint, maxResult);
            Connection.Sign(request, this.ConnectionId);
			BrowseNextResponse response = ((IBrowseHierarchies)(this)).BrowseNext(request);
			
			// Initialize object.
			browseResult = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                browseResult = response.BrowseResult;
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginBrowseNext. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginBrowseNext() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginBrowseNext(BrowseNextRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginBrowseNext(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginBrowseNext asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginBrowseNext(UInt64 continuationPoint, UInt16 maxResult, AsyncCallback callback, Object asyncState) {
            BrowseNextRequest request = new BrowseNextRequest(continuationPoint, maxResult);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginBrowseNext(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndBrowseNext. This is a utility method
        /// that call EndBrowseNext method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndBrowseNext() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		BrowseNextResponse IBrowseHierarchies.EndBrowseNext(IAsyncResult result) {
			return base.Channel.EndBrowseNext(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndBrowseNext after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndBrowseNext(IAsyncResult result, out ArchestraBrowseResult browseResult) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			BrowseNextResponse response = ((IBrowseHierarchies)(this)).EndBrowseNext(result);
			
			// Initialize object.
			browseResult = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                browseResult = response.BrowseResult;
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.GetNodeDetail. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.GetNodeDetail() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetNodeDetailResponse IBrowseHierarchies.GetNodeDetail(GetNodeDetailRequest request) {
			return base.Channel.GetNodeDetail(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.GetNodeDetail synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult GetNodeDetail(UInt64Collection nodeID, Boolean fillUserData, out ArchestrAEntityCollection entity) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetNodeDetailRequest request = new GetNodeDetailRequest(nodeID, fillUserData);
            Connection.Sign(request, this.ConnectionId);
			GetNodeDetailResponse response = ((IBrowseHierarchies)(this)).GetNodeDetail(request);
			
			// Initialize object.
			entity = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                entity = response.Entity;
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginGetNodeDetail. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginGetNodeDetail() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginGetNodeDetail(GetNodeDetailRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetNodeDetail(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginGetNodeDetail asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginGetNodeDetail(UInt64Collection nodeID, Boolean fillUserData, AsyncCallback callback, Object asyncState) {
            GetNodeDetailRequest request = new GetNodeDetailRequest(nodeID, fillUserData);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginGetNodeDetail(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndGetNodeDetail. This is a utility method
        /// that call EndGetNodeDetail method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndGetNodeDetail() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetNodeDetailResponse IBrowseHierarchies.EndGetNodeDetail(IAsyncResult result) {
			return base.Channel.EndGetNodeDetail(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndGetNodeDetail after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndGetNodeDetail(IAsyncResult result, out ArchestrAEntityCollection entity) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetNodeDetailResponse response = ((IBrowseHierarchies)(this)).EndGetNodeDetail(result);
			
			// Initialize object.
			entity = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                entity = response.Entity;
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.AddBrowseFilter. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.AddBrowseFilter() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		AddBrowseFilterResponse IBrowseHierarchies.AddBrowseFilter(AddBrowseFilterRequest request) {
			return base.Channel.AddBrowseFilter(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.AddBrowseFilter synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			AddBrowseFilterRequest request = new AddBrowseFilterRequest(filters);
            Connection.Sign(request, this.ConnectionId);
			AddBrowseFilterResponse response = ((IBrowseHierarchies)(this)).AddBrowseFilter(request);
			
            // Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginAddBrowseFilter. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginAddBrowseFilter() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginAddBrowseFilter(AddBrowseFilterRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginAddBrowseFilter(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginAddBrowseFilter asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginAddBrowseFilter(BrowseFilterCollection filters, AsyncCallback callback, Object asyncState) {
            AddBrowseFilterRequest request = new AddBrowseFilterRequest(filters);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginAddBrowseFilter(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndAddBrowseFilter. This is a utility method
        /// that call EndAddBrowseFilter method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndAddBrowseFilter() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		AddBrowseFilterResponse IBrowseHierarchies.EndAddBrowseFilter(IAsyncResult result) {
			return base.Channel.EndAddBrowseFilter(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndAddBrowseFilter after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndAddBrowseFilter(IAsyncResult result) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			AddBrowseFilterResponse response = ((IBrowseHierarchies)(this)).EndAddBrowseFilter(result);
			
            // Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.DeleteBrowseFilter. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.DeleteBrowseFilter() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		DeleteBrowseFilterResponse IBrowseHierarchies.DeleteBrowseFilter(DeleteBrowseFilterRequest request) {
			return base.Channel.DeleteBrowseFilter(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.DeleteBrowseFilter synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			DeleteBrowseFilterRequest request = new DeleteBrowseFilterRequest(filters);
            Connection.Sign(request, this.ConnectionId);
			DeleteBrowseFilterResponse response = ((IBrowseHierarchies)(this)).DeleteBrowseFilter(request);
			
            // Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginDeleteBrowseFilter. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginDeleteBrowseFilter() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginDeleteBrowseFilter(DeleteBrowseFilterRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginDeleteBrowseFilter(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginDeleteBrowseFilter asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginDeleteBrowseFilter(BrowseFilterCollection filters, AsyncCallback callback, Object asyncState) {
            DeleteBrowseFilterRequest request = new DeleteBrowseFilterRequest(filters);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginDeleteBrowseFilter(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndDeleteBrowseFilter. This is a utility method
        /// that call EndDeleteBrowseFilter method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndDeleteBrowseFilter() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		DeleteBrowseFilterResponse IBrowseHierarchies.EndDeleteBrowseFilter(IAsyncResult result) {
			return base.Channel.EndDeleteBrowseFilter(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndDeleteBrowseFilter after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndDeleteBrowseFilter(IAsyncResult result) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			DeleteBrowseFilterResponse response = ((IBrowseHierarchies)(this)).EndDeleteBrowseFilter(result);
			
            // Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.GetBrowseFilters. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.GetBrowseFilters() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetBrowseFiltersResponse IBrowseHierarchies.GetBrowseFilters(GetBrowseFiltersRequest request) {
			return base.Channel.GetBrowseFilters(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.GetBrowseFilters synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult GetBrowseFilters(out BrowseFilterCollection filters) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetBrowseFiltersRequest request = new GetBrowseFiltersRequest();
            Connection.Sign(request, this.ConnectionId);
			GetBrowseFiltersResponse response = ((IBrowseHierarchies)(this)).GetBrowseFilters(request);
			
			// Initialize object.
			filters = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                filters = response.Filters;
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginGetBrowseFilters. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginGetBrowseFilters() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginGetBrowseFilters(GetBrowseFiltersRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetBrowseFilters(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginGetBrowseFilters asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginGetBrowseFilters(AsyncCallback callback, Object asyncState) {
            GetBrowseFiltersRequest request = new GetBrowseFiltersRequest();
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginGetBrowseFilters(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndGetBrowseFilters. This is a utility method
        /// that call EndGetBrowseFilters method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndGetBrowseFilters() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetBrowseFiltersResponse IBrowseHierarchies.EndGetBrowseFilters(IAsyncResult result) {
			return base.Channel.EndGetBrowseFilters(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndGetBrowseFilters after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndGetBrowseFilters(IAsyncResult result, out BrowseFilterCollection filters) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetBrowseFiltersResponse response = ((IBrowseHierarchies)(this)).EndGetBrowseFilters(result);
			
			// Initialize object.
			filters = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                filters = response.Filters;
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.SelectBrowseFilter. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.SelectBrowseFilter() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		SelectBrowseFilterResponse IBrowseHierarchies.SelectBrowseFilter(SelectBrowseFilterRequest request) {
			return base.Channel.SelectBrowseFilter(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.SelectBrowseFilter synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult SelectBrowseFilter(BrowseFilter filter) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			SelectBrowseFilterRequest request = new SelectBrowseFilterRequest(filter);
            Connection.Sign(request, this.ConnectionId);
			SelectBrowseFilterResponse response = ((IBrowseHierarchies)(this)).SelectBrowseFilter(request);
			
            // Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginSelectBrowseFilter. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginSelectBrowseFilter() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginSelectBrowseFilter(SelectBrowseFilterRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginSelectBrowseFilter(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginSelectBrowseFilter asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginSelectBrowseFilter(BrowseFilter filter, AsyncCallback callback, Object asyncState) {
            SelectBrowseFilterRequest request = new SelectBrowseFilterRequest(filter);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginSelectBrowseFilter(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndSelectBrowseFilter. This is a utility method
        /// that call EndSelectBrowseFilter method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndSelectBrowseFilter() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		SelectBrowseFilterResponse IBrowseHierarchies.EndSelectBrowseFilter(IAsyncResult result) {
			return base.Channel.EndSelectBrowseFilter(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndSelectBrowseFilter after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndSelectBrowseFilter(IAsyncResult result) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			SelectBrowseFilterResponse response = ((IBrowseHierarchies)(this)).EndSelectBrowseFilter(result);
			
            // Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.GetAttributeDetail. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.GetAttributeDetail() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetAttributeDetailResponse IBrowseHierarchies.GetAttributeDetail(GetAttributeDetailRequest request) {
			return base.Channel.GetAttributeDetail(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.GetAttributeDetail synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult GetAttributeDetail(String attributeFullName, out ArchestrAAttribute attribute) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetAttributeDetailRequest request = new GetAttributeDetailRequest(attributeFullName);
            Connection.Sign(request, this.ConnectionId);
			GetAttributeDetailResponse response = ((IBrowseHierarchies)(this)).GetAttributeDetail(request);
			
			// Initialize object.
			attribute = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                attribute = response.Attribute;
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginGetAttributeDetail. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginGetAttributeDetail() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginGetAttributeDetail(GetAttributeDetailRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetAttributeDetail(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginGetAttributeDetail asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginGetAttributeDetail(String attributeFullName, AsyncCallback callback, Object asyncState) {
            GetAttributeDetailRequest request = new GetAttributeDetailRequest(attributeFullName);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginGetAttributeDetail(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndGetAttributeDetail. This is a utility method
        /// that call EndGetAttributeDetail method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndGetAttributeDetail() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetAttributeDetailResponse IBrowseHierarchies.EndGetAttributeDetail(IAsyncResult result) {
			return base.Channel.EndGetAttributeDetail(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndGetAttributeDetail after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndGetAttributeDetail(IAsyncResult result, out ArchestrAAttribute attribute) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetAttributeDetailResponse response = ((IBrowseHierarchies)(this)).EndGetAttributeDetail(result);
			
			// Initialize object.
			attribute = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                attribute = response.Attribute;
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.GetNodeDetailEx. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.GetNodeDetailEx() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetNodeDetailExResponse IBrowseHierarchies.GetNodeDetailEx(GetNodeDetailExRequest request) {
			return base.Channel.GetNodeDetailEx(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.GetNodeDetailEx synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult GetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, Boolean fillUserData, out ArchestrAEntityCollection entity) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			GetNodeDetailExRequest request = new GetNodeDetailExRequest(nodeUniqueID, fillUserData);
            Connection.Sign(request, this.ConnectionId);
			GetNodeDetailExResponse response = ((IBrowseHierarchies)(this)).GetNodeDetailEx(request);
			
			// Initialize object.
			entity = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                entity = response.Entity;
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginGetNodeDetailEx. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginGetNodeDetailEx() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginGetNodeDetailEx(GetNodeDetailExRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetNodeDetailEx(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginGetNodeDetailEx asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginGetNodeDetailEx(ArchestraBrowseNodeCollection nodeUniqueID, Boolean fillUserData, AsyncCallback callback, Object asyncState) {
            GetNodeDetailExRequest request = new GetNodeDetailExRequest(nodeUniqueID, fillUserData);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginGetNodeDetailEx(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndGetNodeDetailEx. This is a utility method
        /// that call EndGetNodeDetailEx method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndGetNodeDetailEx() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetNodeDetailExResponse IBrowseHierarchies.EndGetNodeDetailEx(IAsyncResult result) {
			return base.Channel.EndGetNodeDetailEx(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndGetNodeDetailEx after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndGetNodeDetailEx(IAsyncResult result, out ArchestrAEntityCollection entity) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			GetNodeDetailExResponse response = ((IBrowseHierarchies)(this)).EndGetNodeDetailEx(result);
			
			// Initialize object.
			entity = null;
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                entity = response.Entity;
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.GetAutoCompleteList. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.GetAutoCompleteList() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetAutoCompleteListResponse IBrowseHierarchies.GetAutoCompleteList(GetAutoCompleteListRequest request) {
			return base.Channel.GetAutoCompleteList(request);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.GetAutoCompleteList synchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
		public ArchestrAResult GetAutoCompleteList(String filter, Int32 start, Int32 count, SortOrder sort, out AutoCompleteInfoCollection autoCompleteList, out Int32 totalCount) {
			ArchestrAResult result = ArchestrAResult.Create(null);
			
			// Initialize object.
			autoCompleteList = null;
			totalCount = 0;
			
			GetAutoCompleteListRequest request = new GetAutoCompleteListRequest(filter, start, count, sort);
            Connection.Sign(request, this.ConnectionId);
			GetAutoCompleteListResponse response = ((IBrowseHierarchies)(this)).GetAutoCompleteList(request);
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                autoCompleteList = response.AutoCompleteList;
                totalCount = response.TotalCount;
                // Concatinate the results and return.
                result.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            // Return object.
			return result;
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.BeginGetAutoCompleteList. The connectionID is
        /// automatically specified.
        /// This method call the proxy Channel.BeginGetAutoCompleteList() method.
        /// </summary>
        /// <param name="request">
        /// Request object that contains all input parameter that specified in proxy.
        /// Out and ref parameters are also treat as input parameter.</param>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IBrowseHierarchies.BeginGetAutoCompleteList(GetAutoCompleteListRequest request, AsyncCallback callback, Object asyncState) {
			return base.Channel.BeginGetAutoCompleteList(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method will call the IBrowseHierarchies.BeginGetAutoCompleteList asynchronously.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="asyncState">
        /// Instance of System.Object specify the user defined object to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <param name="callback">
        /// Instance of AsyncCallback that referenced to the user defined code to receive intermediate
        /// state of the call or result of the call when asyncronous call has completed.</param>
        /// <returns>
        /// Instance of System.IAsyncResult that can be used to query the status of the command.</returns>
		public IAsyncResult BeginGetAutoCompleteList(String filter, Int32 start, Int32 count, SortOrder sort, AsyncCallback callback, Object asyncState) {
            GetAutoCompleteListRequest request = new GetAutoCompleteListRequest(filter, start, count, sort);
            Connection.Sign(request, this.ConnectionId);
			return ((IBrowseHierarchies)(this)).BeginGetAutoCompleteList(request, callback, asyncState);
		}
		
        /// <summary>
        /// This method is just an utility method that call automatically the web service method
        /// for IBrowseHierarchies.EndGetAutoCompleteList. This is a utility method
        /// that call EndGetAutoCompleteList method directly on the hosted proxy and return
        /// the request immediately.
        /// This method call the proxy Channel.EndGetAutoCompleteList() method.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
        /// <returns>
        /// Complete response object that contains all output parameter that specified in proxy.
        /// Return value, out and ref parameters are all encaspulated as output parameter.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		GetAutoCompleteListResponse IBrowseHierarchies.EndGetAutoCompleteList(IAsyncResult result) {
			return base.Channel.EndGetAutoCompleteList(result);
		}

        /// <summary>
        /// This method will call the IBrowseHierarchies.EndGetAutoCompleteList after an asynchronous call.
        /// If the call is successful, the out parameters will contain the respective
        /// value from the response. The return value will contain the result of the call
        /// (i.e. succeeded/warning/error). Otherwise, the method exit and one error
        /// message will be added into the return object.
        /// Please refer to the help file of the WCF method for more detail information
        /// of the exact usage of the parameters.
        /// Before call into this method, please set the appropriate client credential
        /// into SFSecurityUtilities.Current().ClientCredential.UserName.UserName and
        /// SFSecurityUtilities.Current().ClientCredential.UserName.Password.
        /// This method will automatically create a request.
        /// </summary>
        /// <param name="result">
        /// Instance of System.IAsyncResult that represents the status of asynchronous call.
        /// It is typically created by using the BeginXXX methods.</param>
		public ArchestrAResult EndGetAutoCompleteList(IAsyncResult result, out AutoCompleteInfoCollection autoCompleteList, out Int32 totalCount) {
			ArchestrAResult returnObj = ArchestrAResult.Create(null);
			
			// Initialize object.
			autoCompleteList = null;
			totalCount = 0;
			
			GetAutoCompleteListResponse response = ((IBrowseHierarchies)(this)).EndGetAutoCompleteList(result);
			
			// Handle response/
            // The method will only be executed sucessfully and update the parameters
            // if the response is valid.
            if (Connection.IsValidResponse(response))
            {
                // Result the output paramters first.
                autoCompleteList = response.AutoCompleteList;
                totalCount = response.TotalCount;
                // Concatinate the results and return.
                returnObj.Concatenate(response.Result);
            }
            // Else add default error messages.
            else
            {
                returnObj.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

			// Return object.
            return returnObj;
		}
        #endregion
    }
}
