namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
	using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;
	using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties;

	[DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
	public class ManageEntityContentChannelProxy : ArchestrAServiceChannelProxyBase<IManageEntityContent>, IManageEntityContent, IManageEntityContentProxy
	{
		#region Constructors and Destructors

		public ManageEntityContentChannelProxy(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration)
			: base(solutionName, securityToken, cryptographicConfiguration)
        {
            // Do nothing
        }

		public ManageEntityContentChannelProxy(string solutionName, string securityToken, Binding binding, EndpointAddress remoteAddress, CryptographicConfiguration cryptographicConfiguration = null)
			: base(solutionName, securityToken, binding, remoteAddress, cryptographicConfiguration)
        {
            // Do nothing
        }

		#endregion Constructors and Destructors

 

		#region Public Methods ("un-mangled" methods which handle SOAP header creation during Web Service invocation)

		/// <summary>
		/// <para>
		/// (SetEntityData) Cancels an operation (SetEntityData or ValidateEntityData) that is currently in-progress or pending.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the CancelOperation operation.
		/// <seealso cref="CancelOperation(CancelOperationRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginCancelOperation(CancelOperationRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginCancelOperation(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Cancels an operation (SetEntityData or ValidateEntityData) that is currently in-progress or pending.
		/// </para>
		/// <para>
		/// <seealso cref="BeginCancelOperation(CancelOperationRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the CancelOperation operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginCancelOperation(
				string securityToken,
				Guid operationId,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			CancelOperationRequest request = new CancelOperationRequest(securityToken, operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginCancelOperation(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Cancels an operation (SetEntityData or ValidateEntityData) that is currently in-progress or pending.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the CancelOperation operation.
		/// <seealso cref="CancelOperation(CancelOperationRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        CancelOperationResponse IManageEntityContent.EndCancelOperation(IAsyncResult result)
        {
            return this.Channel.EndCancelOperation(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Cancels an operation (SetEntityData or ValidateEntityData) that is currently in-progress or pending.
		/// </para>
		/// <para>
		/// <seealso cref="EndCancelOperation(IAsyncResult)"/>
		/// This is the End* method corresponding to the CancelOperation operation.
		/// <seealso cref="BeginCancelOperation(string, Guid, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndCancelOperation(IAsyncResult result)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			CancelOperationResponse response = ((IManageEntityContent)this).EndCancelOperation(result);

			if (SystemAuthentication.IsValidResponse(response))
			{
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Cancels an operation (SetEntityData or ValidateEntityData) that is currently in-progress or pending.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the CancelOperation operation.
		/// <seealso cref="CancelOperation(CancelOperationRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult CancelOperation(
				string securityToken,
				Guid operationId,
				string locale)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			CancelOperationRequest request = new CancelOperationRequest(securityToken, operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			CancelOperationResponse response = ((IManageEntityContent)this).CancelOperation(request);

			if (SystemAuthentication.IsValidResponse(response))
			{
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Cancels an operation (SetEntityData or ValidateEntityData) that is currently in-progress or pending.
		/// </para>
		/// <para>
		/// <seealso cref="CancelOperation(string, Guid, string)"/>
		/// This is a flattened signature version of the CancelOperation operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        CancelOperationResponse IManageEntityContent.CancelOperation(CancelOperationRequest request)
        {
            return this.Channel.CancelOperation(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets a summary of an operation (SetEntityData or ValidateEntityData).
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetOperationSummary operation.
		/// <seealso cref="GetOperationSummary(GetOperationSummaryRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetOperationSummary(GetOperationSummaryRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetOperationSummary(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets a summary of an operation (SetEntityData or ValidateEntityData).
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetOperationSummary(GetOperationSummaryRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetOperationSummary operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetOperationSummary(
				Guid operationId,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetOperationSummaryRequest request = new GetOperationSummaryRequest(operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetOperationSummary(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets a summary of an operation (SetEntityData or ValidateEntityData).
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetOperationSummary operation.
		/// <seealso cref="GetOperationSummary(GetOperationSummaryRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetOperationSummaryResponse IManageEntityContent.EndGetOperationSummary(IAsyncResult result)
        {
            return this.Channel.EndGetOperationSummary(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets a summary of an operation (SetEntityData or ValidateEntityData).
		/// </para>
		/// <para>
		/// <seealso cref="EndGetOperationSummary(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetOperationSummary operation.
		/// <seealso cref="BeginGetOperationSummary(Guid, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetOperationSummaryResponse response = ((IManageEntityContent)this).EndGetOperationSummary(result);

			status = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				status = response.Status;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets a summary of an operation (SetEntityData or ValidateEntityData).
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetOperationSummary operation.
		/// <seealso cref="GetOperationSummary(GetOperationSummaryRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetOperationSummary(
				Guid operationId,
				string locale,
				out OperationSummary status)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetOperationSummaryRequest request = new GetOperationSummaryRequest(operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetOperationSummaryResponse response = ((IManageEntityContent)this).GetOperationSummary(request);

			status = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				status = response.Status;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets a summary of an operation (SetEntityData or ValidateEntityData).
		/// </para>
		/// <para>
		/// <seealso cref="GetOperationSummary(Guid, string, out OperationSummary)"/>
		/// This is a flattened signature version of the GetOperationSummary operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetOperationSummaryResponse IManageEntityContent.GetOperationSummary(GetOperationSummaryRequest request)
        {
            return this.Channel.GetOperationSummary(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity sources.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntitySources operation.
		/// <seealso cref="GetEntitySources(GetEntitySourcesRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetEntitySources(GetEntitySourcesRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetEntitySources(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity sources.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetEntitySources(GetEntitySourcesRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetEntitySources operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetEntitySources(
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetEntitySourcesRequest request = new GetEntitySourcesRequest(locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetEntitySources(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity sources.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntitySources operation.
		/// <seealso cref="GetEntitySources(GetEntitySourcesRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntitySourcesResponse IManageEntityContent.EndGetEntitySources(IAsyncResult result)
        {
            return this.Channel.EndGetEntitySources(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity sources.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetEntitySources(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetEntitySources operation.
		/// <seealso cref="BeginGetEntitySources(string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetEntitySources(IAsyncResult result, out EntitySourceDefinitionCollection sources)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntitySourcesResponse response = ((IManageEntityContent)this).EndGetEntitySources(result);

			sources = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				sources = response.Sources;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity sources.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntitySources operation.
		/// <seealso cref="GetEntitySources(GetEntitySourcesRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetEntitySources(
				string locale,
				out EntitySourceDefinitionCollection sources)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntitySourcesRequest request = new GetEntitySourcesRequest(locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetEntitySourcesResponse response = ((IManageEntityContent)this).GetEntitySources(request);

			sources = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				sources = response.Sources;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity sources.
		/// </para>
		/// <para>
		/// <seealso cref="GetEntitySources(string, out EntitySourceDefinitionCollection)"/>
		/// This is a flattened signature version of the GetEntitySources operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntitySourcesResponse IManageEntityContent.GetEntitySources(GetEntitySourcesRequest request)
        {
            return this.Channel.GetEntitySources(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available data types for a given entity source.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityDataTypes operation.
		/// <seealso cref="GetEntityDataTypes(GetEntityDataTypesRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetEntityDataTypes(GetEntityDataTypesRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetEntityDataTypes(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available data types for a given entity source.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetEntityDataTypes(GetEntityDataTypesRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetEntityDataTypes operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetEntityDataTypes(
				ushort sourceId,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetEntityDataTypesRequest request = new GetEntityDataTypesRequest(sourceId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetEntityDataTypes(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available data types for a given entity source.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityDataTypes operation.
		/// <seealso cref="GetEntityDataTypes(GetEntityDataTypesRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntityDataTypesResponse IManageEntityContent.EndGetEntityDataTypes(IAsyncResult result)
        {
            return this.Channel.EndGetEntityDataTypes(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available data types for a given entity source.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetEntityDataTypes(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetEntityDataTypes operation.
		/// <seealso cref="BeginGetEntityDataTypes(ushort, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetEntityDataTypes(IAsyncResult result, out DataTypeCollection dataTypes)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntityDataTypesResponse response = ((IManageEntityContent)this).EndGetEntityDataTypes(result);

			dataTypes = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				dataTypes = response.DataTypes;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available data types for a given entity source.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityDataTypes operation.
		/// <seealso cref="GetEntityDataTypes(GetEntityDataTypesRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetEntityDataTypes(
				ushort sourceId,
				string locale,
				out DataTypeCollection dataTypes)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntityDataTypesRequest request = new GetEntityDataTypesRequest(sourceId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetEntityDataTypesResponse response = ((IManageEntityContent)this).GetEntityDataTypes(request);

			dataTypes = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				dataTypes = response.DataTypes;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available data types for a given entity source.
		/// </para>
		/// <para>
		/// <seealso cref="GetEntityDataTypes(ushort, string, out DataTypeCollection)"/>
		/// This is a flattened signature version of the GetEntityDataTypes operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntityDataTypesResponse IManageEntityContent.GetEntityDataTypes(GetEntityDataTypesRequest request)
        {
            return this.Channel.GetEntityDataTypes(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity populations for a given entity source.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityContexts operation.
		/// <seealso cref="GetEntityContexts(GetEntityContextsRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetEntityContexts(GetEntityContextsRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetEntityContexts(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity populations for a given entity source.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetEntityContexts(GetEntityContextsRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetEntityContexts operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetEntityContexts(
				ushort sourceId,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetEntityContextsRequest request = new GetEntityContextsRequest(sourceId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetEntityContexts(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity populations for a given entity source.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityContexts operation.
		/// <seealso cref="GetEntityContexts(GetEntityContextsRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntityContextsResponse IManageEntityContent.EndGetEntityContexts(IAsyncResult result)
        {
            return this.Channel.EndGetEntityContexts(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity populations for a given entity source.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetEntityContexts(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetEntityContexts operation.
		/// <seealso cref="BeginGetEntityContexts(ushort, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetEntityContexts(IAsyncResult result, out EntityContextDefinitionCollection contexts)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntityContextsResponse response = ((IManageEntityContent)this).EndGetEntityContexts(result);

			contexts = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				contexts = response.Contexts;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity populations for a given entity source.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityContexts operation.
		/// <seealso cref="GetEntityContexts(GetEntityContextsRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetEntityContexts(
				ushort sourceId,
				string locale,
				out EntityContextDefinitionCollection contexts)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntityContextsRequest request = new GetEntityContextsRequest(sourceId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetEntityContextsResponse response = ((IManageEntityContent)this).GetEntityContexts(request);

			contexts = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				contexts = response.Contexts;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity populations for a given entity source.
		/// </para>
		/// <para>
		/// <seealso cref="GetEntityContexts(ushort, string, out EntityContextDefinitionCollection)"/>
		/// This is a flattened signature version of the GetEntityContexts operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntityContextsResponse IManageEntityContent.GetEntityContexts(GetEntityContextsRequest request)
        {
            return this.Channel.GetEntityContexts(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity search criteria used in entity queries within a context.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntitySearchCriteria operation.
		/// <seealso cref="GetEntitySearchCriteria(GetEntitySearchCriteriaRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetEntitySearchCriteria(GetEntitySearchCriteriaRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetEntitySearchCriteria(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity search criteria used in entity queries within a context.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetEntitySearchCriteria(GetEntitySearchCriteriaRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetEntitySearchCriteria operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetEntitySearchCriteria(
				string securityToken,
				Guid contextId,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetEntitySearchCriteriaRequest request = new GetEntitySearchCriteriaRequest(securityToken, contextId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetEntitySearchCriteria(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity search criteria used in entity queries within a context.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntitySearchCriteria operation.
		/// <seealso cref="GetEntitySearchCriteria(GetEntitySearchCriteriaRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntitySearchCriteriaResponse IManageEntityContent.EndGetEntitySearchCriteria(IAsyncResult result)
        {
            return this.Channel.EndGetEntitySearchCriteria(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity search criteria used in entity queries within a context.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetEntitySearchCriteria(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetEntitySearchCriteria operation.
		/// <seealso cref="BeginGetEntitySearchCriteria(string, Guid, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetEntitySearchCriteria(IAsyncResult result, out EntityFilterCollection prepackagedFilters, out EntityFilterValueCollection nameOperandPairs)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntitySearchCriteriaResponse response = ((IManageEntityContent)this).EndGetEntitySearchCriteria(result);

			prepackagedFilters = null;
			nameOperandPairs = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				prepackagedFilters = response.PrepackagedFilters;
				nameOperandPairs = response.NameOperandPairs;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity search criteria used in entity queries within a context.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntitySearchCriteria operation.
		/// <seealso cref="GetEntitySearchCriteria(GetEntitySearchCriteriaRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetEntitySearchCriteria(
				string securityToken,
				Guid contextId,
				string locale,
				out EntityFilterCollection prepackagedFilters,
				out EntityFilterValueCollection nameOperandPairs)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntitySearchCriteriaRequest request = new GetEntitySearchCriteriaRequest(securityToken, contextId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetEntitySearchCriteriaResponse response = ((IManageEntityContent)this).GetEntitySearchCriteria(request);

			prepackagedFilters = null;
			nameOperandPairs = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				prepackagedFilters = response.PrepackagedFilters;
				nameOperandPairs = response.NameOperandPairs;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity search criteria used in entity queries within a context.
		/// </para>
		/// <para>
		/// <seealso cref="GetEntitySearchCriteria(string, Guid, string, out EntityFilterCollection, out EntityFilterValueCollection)"/>
		/// This is a flattened signature version of the GetEntitySearchCriteria operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntitySearchCriteriaResponse IManageEntityContent.GetEntitySearchCriteria(GetEntitySearchCriteriaRequest request)
        {
            return this.Channel.GetEntitySearchCriteria(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity instance handles for a given context.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetFilteredEntityHandles operation.
		/// <seealso cref="GetFilteredEntityHandles(GetFilteredEntityHandlesRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetFilteredEntityHandles(GetFilteredEntityHandlesRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetFilteredEntityHandles(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity instance handles for a given context.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetFilteredEntityHandles(GetFilteredEntityHandlesRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetFilteredEntityHandles operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetFilteredEntityHandles(
				string securityToken,
				Guid contextId,
				EntityFilter filter,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetFilteredEntityHandlesRequest request = new GetFilteredEntityHandlesRequest(securityToken, contextId, filter, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetFilteredEntityHandles(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity instance handles for a given context.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetFilteredEntityHandles operation.
		/// <seealso cref="GetFilteredEntityHandles(GetFilteredEntityHandlesRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetFilteredEntityHandlesResponse IManageEntityContent.EndGetFilteredEntityHandles(IAsyncResult result)
        {
            return this.Channel.EndGetFilteredEntityHandles(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity instance handles for a given context.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetFilteredEntityHandles(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetFilteredEntityHandles operation.
		/// <seealso cref="BeginGetFilteredEntityHandles(string, Guid, EntityFilter, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetFilteredEntityHandles(IAsyncResult result, out Guid queryId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetFilteredEntityHandlesResponse response = ((IManageEntityContent)this).EndGetFilteredEntityHandles(result);

			queryId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				queryId = response.QueryId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity instance handles for a given context.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetFilteredEntityHandles operation.
		/// <seealso cref="GetFilteredEntityHandles(GetFilteredEntityHandlesRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetFilteredEntityHandles(
				string securityToken,
				Guid contextId,
				EntityFilter filter,
				string locale,
				out Guid queryId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetFilteredEntityHandlesRequest request = new GetFilteredEntityHandlesRequest(securityToken, contextId, filter, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetFilteredEntityHandlesResponse response = ((IManageEntityContent)this).GetFilteredEntityHandles(request);

			queryId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				queryId = response.QueryId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the collection of available entity instance handles for a given context.
		/// </para>
		/// <para>
		/// <seealso cref="GetFilteredEntityHandles(string, Guid, EntityFilter, string, out Guid)"/>
		/// This is a flattened signature version of the GetFilteredEntityHandles operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetFilteredEntityHandlesResponse IManageEntityContent.GetFilteredEntityHandles(GetFilteredEntityHandlesRequest request)
        {
            return this.Channel.GetFilteredEntityHandles(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of the entity instance handles in a filtered entity query handle.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the OpenQuery operation.
		/// <seealso cref="OpenQuery(OpenQueryRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginOpenQuery(OpenQueryRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginOpenQuery(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of the entity instance handles in a filtered entity query handle.
		/// </para>
		/// <para>
		/// <seealso cref="BeginOpenQuery(OpenQueryRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the OpenQuery operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginOpenQuery(
				string securityToken,
				Guid contextId,
				StringCollection desiredProperties,
				EntityFilter filter,
				EntityDataFormat desiredDataFormat,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			OpenQueryRequest request = new OpenQueryRequest(securityToken, contextId, filter, desiredProperties, desiredDataFormat, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginOpenQuery(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of the entity instance handles in a filtered entity query handle.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the OpenQuery operation.
		/// <seealso cref="OpenQuery(OpenQueryRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        OpenQueryResponse IManageEntityContent.EndOpenQuery(IAsyncResult result)
        {
            return this.Channel.EndOpenQuery(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of the entity instance handles in a filtered entity query handle.
		/// </para>
		/// <para>
		/// <seealso cref="EndOpenQuery(IAsyncResult)"/>
		/// This is the End* method corresponding to the OpenQuery operation.
		/// <seealso cref="BeginOpenQuery(string, Guid, StringCollection, EntityFilter, EntityDataFormat, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndOpenQuery(IAsyncResult result, out Guid queryId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			OpenQueryResponse response = ((IManageEntityContent)this).EndOpenQuery(result);

			queryId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				queryId = response.QueryId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of the entity instance handles in a filtered entity query handle.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the OpenQuery operation.
		/// <seealso cref="OpenQuery(OpenQueryRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult OpenQuery(
				string securityToken,
				Guid contextId,
				StringCollection desiredProperties,
				EntityFilter filter,
				EntityDataFormat desiredDataFormat,
				string locale,
				out Guid queryId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			OpenQueryRequest request = new OpenQueryRequest(securityToken, contextId, filter, desiredProperties, desiredDataFormat, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			OpenQueryResponse response = ((IManageEntityContent)this).OpenQuery(request);

			queryId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				queryId = response.QueryId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of the entity instance handles in a filtered entity query handle.
		/// </para>
		/// <para>
		/// <seealso cref="OpenQuery(string, Guid, StringCollection, EntityFilter, EntityDataFormat, string, out Guid)"/>
		/// This is a flattened signature version of the OpenQuery operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        OpenQueryResponse IManageEntityContent.OpenQuery(OpenQueryRequest request)
        {
            return this.Channel.OpenQuery(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of an explicit entity query handle.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the OpenEntityData operation.
		/// <seealso cref="OpenEntityData(OpenEntityDataRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginOpenEntityData(OpenEntityDataRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginOpenEntityData(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of an explicit entity query handle.
		/// </para>
		/// <para>
		/// <seealso cref="BeginOpenEntityData(OpenEntityDataRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the OpenEntityData operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginOpenEntityData(
				string securityToken,
				SourceHandleCollection handles,
				StringCollection desiredProperties,
				EntityDataFormat desiredDataFormat,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			OpenEntityDataRequest request = new OpenEntityDataRequest(securityToken, handles, desiredProperties, desiredDataFormat, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginOpenEntityData(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of an explicit entity query handle.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the OpenEntityData operation.
		/// <seealso cref="OpenEntityData(OpenEntityDataRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        OpenEntityDataResponse IManageEntityContent.EndOpenEntityData(IAsyncResult result)
        {
            return this.Channel.EndOpenEntityData(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of an explicit entity query handle.
		/// </para>
		/// <para>
		/// <seealso cref="EndOpenEntityData(IAsyncResult)"/>
		/// This is the End* method corresponding to the OpenEntityData operation.
		/// <seealso cref="BeginOpenEntityData(string, SourceHandleCollection, StringCollection, EntityDataFormat, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndOpenEntityData(IAsyncResult result, out Guid queryId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			OpenEntityDataResponse response = ((IManageEntityContent)this).EndOpenEntityData(result);

			queryId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				queryId = response.QueryId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of an explicit entity query handle.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the OpenEntityData operation.
		/// <seealso cref="OpenEntityData(OpenEntityDataRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult OpenEntityData(
				string securityToken,
				SourceHandleCollection handles,
				StringCollection desiredProperties,
				EntityDataFormat desiredDataFormat,
				string locale,
				out Guid queryId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			OpenEntityDataRequest request = new OpenEntityDataRequest(securityToken, handles, desiredProperties, desiredDataFormat, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			OpenEntityDataResponse response = ((IManageEntityContent)this).OpenEntityData(request);

			queryId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				queryId = response.QueryId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available properties of an explicit entity query handle.
		/// </para>
		/// <para>
		/// <seealso cref="OpenEntityData(string, SourceHandleCollection, StringCollection, EntityDataFormat, string, out Guid)"/>
		/// This is a flattened signature version of the OpenEntityData operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        OpenEntityDataResponse IManageEntityContent.OpenEntityData(OpenEntityDataRequest request)
        {
            return this.Channel.OpenEntityData(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available entities that match the requested skip/take range of a query.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityData operation.
		/// <seealso cref="GetEntityData(GetEntityDataRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetEntityData(GetEntityDataRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetEntityData(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available entities that match the requested skip/take range of a query.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetEntityData(GetEntityDataRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetEntityData operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetEntityData(
				string securityToken,
				Guid queryId,
				int skip,
				int take,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetEntityDataRequest request = new GetEntityDataRequest(securityToken, queryId, skip, take, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetEntityData(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available entities that match the requested skip/take range of a query.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityData operation.
		/// <seealso cref="GetEntityData(GetEntityDataRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntityDataResponse IManageEntityContent.EndGetEntityData(IAsyncResult result)
        {
            return this.Channel.EndGetEntityData(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available entities that match the requested skip/take range of a query.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetEntityData(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetEntityData operation.
		/// <seealso cref="BeginGetEntityData(string, Guid, int, int, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetEntityData(IAsyncResult result, out EntityData data)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntityDataResponse response = ((IManageEntityContent)this).EndGetEntityData(result);

			data = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				data = response.Data;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available entities that match the requested skip/take range of a query.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetEntityData operation.
		/// <seealso cref="GetEntityData(GetEntityDataRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetEntityData(
				string securityToken,
				Guid queryId,
				int skip,
				int take,
				string locale,
				out EntityData data)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetEntityDataRequest request = new GetEntityDataRequest(securityToken, queryId, skip, take, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetEntityDataResponse response = ((IManageEntityContent)this).GetEntityData(request);

			data = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				data = response.Data;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the entity data for the collection of available entities that match the requested skip/take range of a query.
		/// </para>
		/// <para>
		/// <seealso cref="GetEntityData(string, Guid, int, int, string, out EntityData)"/>
		/// This is a flattened signature version of the GetEntityData operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetEntityDataResponse IManageEntityContent.GetEntityData(GetEntityDataRequest request)
        {
            return this.Channel.GetEntityData(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Sets the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the SetEntityData operation.
		/// <seealso cref="SetEntityData(SetEntityDataRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginSetEntityData(SetEntityDataRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginSetEntityData(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Sets the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// <seealso cref="BeginSetEntityData(SetEntityDataRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the SetEntityData operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginSetEntityData(
				string securityToken,
				EntityDataCollection entityData,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			SetEntityDataRequest request = new SetEntityDataRequest(securityToken, entityData, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginSetEntityData(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Sets the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the SetEntityData operation.
		/// <seealso cref="SetEntityData(SetEntityDataRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        SetEntityDataResponse IManageEntityContent.EndSetEntityData(IAsyncResult result)
        {
            return this.Channel.EndSetEntityData(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Sets the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// <seealso cref="EndSetEntityData(IAsyncResult)"/>
		/// This is the End* method corresponding to the SetEntityData operation.
		/// <seealso cref="BeginSetEntityData(string, EntityDataCollection, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndSetEntityData(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			SetEntityDataResponse response = ((IManageEntityContent)this).EndSetEntityData(result);

			operationId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				operationId = response.OperationId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Sets the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the SetEntityData operation.
		/// <seealso cref="SetEntityData(SetEntityDataRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult SetEntityData(
				string securityToken,
				EntityDataCollection entityData,
				string locale,
				out Guid operationId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			SetEntityDataRequest request = new SetEntityDataRequest(securityToken, entityData, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			SetEntityDataResponse response = ((IManageEntityContent)this).SetEntityData(request);

			operationId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				operationId = response.OperationId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Sets the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// <seealso cref="SetEntityData(string, EntityDataCollection, string, out Guid)"/>
		/// This is a flattened signature version of the SetEntityData operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        SetEntityDataResponse IManageEntityContent.SetEntityData(SetEntityDataRequest request)
        {
            return this.Channel.SetEntityData(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Validates the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the ValidateEntityData operation.
		/// <seealso cref="ValidateEntityData(ValidateEntityDataRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginValidateEntityData(ValidateEntityDataRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginValidateEntityData(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Validates the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// <seealso cref="BeginValidateEntityData(ValidateEntityDataRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the ValidateEntityData operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginValidateEntityData(
				string securityToken,
				EntityDataCollection entityData,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			ValidateEntityDataRequest request = new ValidateEntityDataRequest(securityToken, entityData, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginValidateEntityData(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Validates the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the ValidateEntityData operation.
		/// <seealso cref="ValidateEntityData(ValidateEntityDataRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        ValidateEntityDataResponse IManageEntityContent.EndValidateEntityData(IAsyncResult result)
        {
            return this.Channel.EndValidateEntityData(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Validates the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// <seealso cref="EndValidateEntityData(IAsyncResult)"/>
		/// This is the End* method corresponding to the ValidateEntityData operation.
		/// <seealso cref="BeginValidateEntityData(string, EntityDataCollection, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndValidateEntityData(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			ValidateEntityDataResponse response = ((IManageEntityContent)this).EndValidateEntityData(result);

			operationId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				operationId = response.OperationId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Validates the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the ValidateEntityData operation.
		/// <seealso cref="ValidateEntityData(ValidateEntityDataRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult ValidateEntityData(
				string securityToken,
				EntityDataCollection entityData,
				string locale,
				out Guid operationId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			ValidateEntityDataRequest request = new ValidateEntityDataRequest(securityToken, entityData, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			ValidateEntityDataResponse response = ((IManageEntityContent)this).ValidateEntityData(request);

			operationId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				operationId = response.OperationId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Validates the entity data for the entity instance handles in the entity data collection which match the supplied entity instances' ID.
		/// </para>
		/// <para>
		/// <seealso cref="ValidateEntityData(string, EntityDataCollection, string, out Guid)"/>
		/// This is a flattened signature version of the ValidateEntityData operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        ValidateEntityDataResponse IManageEntityContent.ValidateEntityData(ValidateEntityDataRequest request)
        {
            return this.Channel.ValidateEntityData(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetSetEntityDataDetail operation.
		/// <seealso cref="GetSetEntityDataDetail(GetSetEntityDataDetailRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetSetEntityDataDetail(GetSetEntityDataDetailRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetSetEntityDataDetail(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetSetEntityDataDetail(GetSetEntityDataDetailRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetSetEntityDataDetail operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetSetEntityDataDetail(
				Guid operationId,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetSetEntityDataDetailRequest request = new GetSetEntityDataDetailRequest(operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetSetEntityDataDetail(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetSetEntityDataDetail operation.
		/// <seealso cref="GetSetEntityDataDetail(GetSetEntityDataDetailRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetSetEntityDataDetailResponse IManageEntityContent.EndGetSetEntityDataDetail(IAsyncResult result)
        {
            return this.Channel.EndGetSetEntityDataDetail(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetSetEntityDataDetail(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetSetEntityDataDetail operation.
		/// <seealso cref="BeginGetSetEntityDataDetail(Guid, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetSetEntityDataDetail(IAsyncResult result, out SetEntityDataStatus status)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetSetEntityDataDetailResponse response = ((IManageEntityContent)this).EndGetSetEntityDataDetail(result);

			status = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				status = response.Status;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetSetEntityDataDetail operation.
		/// <seealso cref="GetSetEntityDataDetail(GetSetEntityDataDetailRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetSetEntityDataDetail(
				Guid operationId,
				string locale,
				out SetEntityDataStatus status)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetSetEntityDataDetailRequest request = new GetSetEntityDataDetailRequest(operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetSetEntityDataDetailResponse response = ((IManageEntityContent)this).GetSetEntityDataDetail(request);

			status = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				status = response.Status;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// <seealso cref="GetSetEntityDataDetail(Guid, string, out SetEntityDataStatus)"/>
		/// This is a flattened signature version of the GetSetEntityDataDetail operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetSetEntityDataDetailResponse IManageEntityContent.GetSetEntityDataDetail(GetSetEntityDataDetailRequest request)
        {
            return this.Channel.GetSetEntityDataDetail(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetValidateEntityDataDetail operation.
		/// <seealso cref="GetValidateEntityDataDetail(GetValidateEntityDataDetailRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetValidateEntityDataDetail(GetValidateEntityDataDetailRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetValidateEntityDataDetail(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetValidateEntityDataDetail(GetValidateEntityDataDetailRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetValidateEntityDataDetail operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetValidateEntityDataDetail(
				Guid operationId,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetValidateEntityDataDetailRequest request = new GetValidateEntityDataDetailRequest(operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetValidateEntityDataDetail(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetValidateEntityDataDetail operation.
		/// <seealso cref="GetValidateEntityDataDetail(GetValidateEntityDataDetailRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetValidateEntityDataDetailResponse IManageEntityContent.EndGetValidateEntityDataDetail(IAsyncResult result)
        {
            return this.Channel.EndGetValidateEntityDataDetail(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetValidateEntityDataDetail(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetValidateEntityDataDetail operation.
		/// <seealso cref="BeginGetValidateEntityDataDetail(Guid, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetValidateEntityDataDetail(IAsyncResult result, out ValidateEntityDataStatus status)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetValidateEntityDataDetailResponse response = ((IManageEntityContent)this).EndGetValidateEntityDataDetail(result);

			status = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				status = response.Status;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetValidateEntityDataDetail operation.
		/// <seealso cref="GetValidateEntityDataDetail(GetValidateEntityDataDetailRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetValidateEntityDataDetail(
				Guid operationId,
				string locale,
				out ValidateEntityDataStatus status)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetValidateEntityDataDetailRequest request = new GetValidateEntityDataDetailRequest(operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetValidateEntityDataDetailResponse response = ((IManageEntityContent)this).GetValidateEntityDataDetail(request);

			status = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				status = response.Status;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified SetEntityData or ValidateEntityData operation.
		/// </para>
		/// <para>
		/// <seealso cref="GetValidateEntityDataDetail(Guid, string, out ValidateEntityDataStatus)"/>
		/// This is a flattened signature version of the GetValidateEntityDataDetail operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetValidateEntityDataDetailResponse IManageEntityContent.GetValidateEntityDataDetail(GetValidateEntityDataDetailRequest request)
        {
            return this.Channel.GetValidateEntityDataDetail(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Closes the entity data query referenced by the supplied query ID.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the CloseQuery operation.
		/// <seealso cref="CloseQuery(CloseQueryRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginCloseQuery(CloseQueryRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginCloseQuery(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Closes the entity data query referenced by the supplied query ID.
		/// </para>
		/// <para>
		/// <seealso cref="BeginCloseQuery(CloseQueryRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the CloseQuery operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginCloseQuery(
				string securityToken,
				Guid queryId,
				AsyncCallback callback,
				object asyncState)
		{
			CloseQueryRequest request = new CloseQueryRequest(securityToken, queryId);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginCloseQuery(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Closes the entity data query referenced by the supplied query ID.
		/// </para>
		/// <para>
		/// This is the End* method corresponding to the CloseQuery operation.
		/// <seealso cref="BeginCloseQuery(string, Guid, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
        public void EndCloseQuery(IAsyncResult result)
        {
            this.Channel.EndCloseQuery(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Closes the entity data query referenced by the supplied query ID.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the CloseQuery operation.
		/// <seealso cref="CloseQuery(CloseQueryRequest)"/>
		/// </para>
		/// </summary>
        public void CloseQuery(
				string securityToken,
				Guid queryId)
		{
			CloseQueryRequest request = new CloseQueryRequest(securityToken, queryId);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			((IManageEntityContent)this).CloseQuery(request);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Closes the entity data query referenced by the supplied query ID.
		/// </para>
		/// <para>
		/// <seealso cref="CloseQuery(string, Guid)"/>
		/// This is a flattened signature version of the CloseQuery operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        void IManageEntityContent.CloseQuery(CloseQueryRequest request)
        {
            this.Channel.CloseQuery(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the informational or instructional text descriptors associated with an instance.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetDescriptors operation.
		/// <seealso cref="GetDescriptors(GetDescriptorsRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetDescriptors(GetDescriptorsRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetDescriptors(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the informational or instructional text descriptors associated with an instance.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetDescriptors(GetDescriptorsRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetDescriptors operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetDescriptors(
				string securityToken,
				SourceHandleCollection handles,
				AsyncCallback callback,
				object asyncState)
		{
			GetDescriptorsRequest request = new GetDescriptorsRequest(securityToken, handles);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetDescriptors(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the informational or instructional text descriptors associated with an instance.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetDescriptors operation.
		/// <seealso cref="GetDescriptors(GetDescriptorsRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDescriptorsResponse IManageEntityContent.EndGetDescriptors(IAsyncResult result)
        {
            return this.Channel.EndGetDescriptors(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the informational or instructional text descriptors associated with an instance.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetDescriptors(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetDescriptors operation.
		/// <seealso cref="BeginGetDescriptors(string, SourceHandleCollection, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetDescriptors(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetDescriptorsResponse response = ((IManageEntityContent)this).EndGetDescriptors(result);

			operationId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				operationId = response.OperationId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the informational or instructional text descriptors associated with an instance.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetDescriptors operation.
		/// <seealso cref="GetDescriptors(GetDescriptorsRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetDescriptors(
				string securityToken,
				SourceHandleCollection handles,
				out Guid operationId)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetDescriptorsRequest request = new GetDescriptorsRequest(securityToken, handles);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetDescriptorsResponse response = ((IManageEntityContent)this).GetDescriptors(request);

			operationId = Guid.Empty;

			if (SystemAuthentication.IsValidResponse(response))
			{
				operationId = response.OperationId;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets the informational or instructional text descriptors associated with an instance.
		/// </para>
		/// <para>
		/// <seealso cref="GetDescriptors(string, SourceHandleCollection, out Guid)"/>
		/// This is a flattened signature version of the GetDescriptors operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDescriptorsResponse IManageEntityContent.GetDescriptors(GetDescriptorsRequest request)
        {
            return this.Channel.GetDescriptors(request);
        }

 

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified GetDescriptors operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetDescriptorsDetails operation.
		/// <seealso cref="GetDescriptorsDetails(GetDescriptorsDetailsRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageEntityContent.BeginGetDescriptorsDetails(GetDescriptorsDetailsRequest request, AsyncCallback callback, object asyncState)
        {
            return this.Channel.BeginGetDescriptorsDetails(request, callback, asyncState);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified GetDescriptors operation.
		/// </para>
		/// <para>
		/// <seealso cref="BeginGetDescriptorsDetails(GetDescriptorsDetailsRequest, AsyncCallback, object)"/>
		/// This is the Begin* method corresponding the GetDescriptorsDetails operation.
		/// </para>
		/// </summary>
		public IAsyncResult BeginGetDescriptorsDetails(
				Guid operationId,
				string locale,
				AsyncCallback callback,
				object asyncState)
		{
			GetDescriptorsDetailsRequest request = new GetDescriptorsDetailsRequest(operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			return ((IManageEntityContent)this).BeginGetDescriptorsDetails(request, callback, asyncState);
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified GetDescriptors operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetDescriptorsDetails operation.
		/// <seealso cref="GetDescriptorsDetails(GetDescriptorsDetailsRequest)"/>
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDescriptorsDetailsResponse IManageEntityContent.EndGetDescriptorsDetails(IAsyncResult result)
        {
            return this.Channel.EndGetDescriptorsDetails(result);
        }

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified GetDescriptors operation.
		/// </para>
		/// <para>
		/// <seealso cref="EndGetDescriptorsDetails(IAsyncResult)"/>
		/// This is the End* method corresponding to the GetDescriptorsDetails operation.
		/// <seealso cref="BeginGetDescriptorsDetails(Guid, string, AsyncCallback, object)"/>
		/// </para>
		/// </summary>
		public ArchestrAResult EndGetDescriptorsDetails(IAsyncResult result, out GetDescriptorsStatus status)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetDescriptorsDetailsResponse response = ((IManageEntityContent)this).EndGetDescriptorsDetails(result);

			status = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				status = response.Status;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified GetDescriptors operation.
		/// </para>
		/// <para>
		/// The body of the Web Service operation is implemented by the GetDescriptorsDetails operation.
		/// <seealso cref="GetDescriptorsDetails(GetDescriptorsDetailsRequest)"/>
		/// </para>
		/// </summary>
        public ArchestrAResult GetDescriptorsDetails(
				Guid operationId,
				string locale,
				out GetDescriptorsStatus status)
		{
			ArchestrAResult dataBusResult = ArchestrAResult.Create(null);

			GetDescriptorsDetailsRequest request = new GetDescriptorsDetailsRequest(operationId, locale);
			SystemAuthentication.Sign(request, this.ConnectionId);
		
			GetDescriptorsDetailsResponse response = ((IManageEntityContent)this).GetDescriptorsDetails(request);

			status = null;

			if (SystemAuthentication.IsValidResponse(response))
			{
				status = response.Status;
				dataBusResult.Concatenate(response.Result);
			}
			else
			{
				dataBusResult.AddErrorMessage(Resources.InvalidResponse);
				return dataBusResult;
			}

			return dataBusResult;
		}

		/// <summary>
		/// <para>
		/// (SetEntityData) Gets detailed status for the specified GetDescriptors operation.
		/// </para>
		/// <para>
		/// <seealso cref="GetDescriptorsDetails(Guid, string, out GetDescriptorsStatus)"/>
		/// This is a flattened signature version of the GetDescriptorsDetails operation.
		/// All optional operations are set to null values.
		/// </para>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        GetDescriptorsDetailsResponse IManageEntityContent.GetDescriptorsDetails(GetDescriptorsDetailsRequest request)
        {
            return this.Channel.GetDescriptorsDetails(request);
        }

		#endregion Public Methods ("un-mangled" methods which handle SOAP header creation during Web Service invocation)

	}
}
