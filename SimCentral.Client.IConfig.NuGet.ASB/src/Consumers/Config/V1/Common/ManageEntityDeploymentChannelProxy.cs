using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
	[GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
	public class ManageEntityDeploymentChannelProxy : ArchestrAServiceChannelProxyBase<IManageEntityDeployment>, IManageEntityDeployment, IManageEntityDeploymentProxy
	{
		public ManageEntityDeploymentChannelProxy(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration)
			: base(solutionName, securityToken, cryptographicConfiguration)
		{
		}

		public ManageEntityDeploymentChannelProxy(string solutionName, string securityToken, Binding binding, EndpointAddress remoteAddress, CryptographicConfiguration cryptographicConfiguration = null)
			: base(solutionName, securityToken, binding, remoteAddress, cryptographicConfiguration)
		{
		}

		#region IManageEntityDeployment Members

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		CancelOperationResponse IManageEntityDeployment.CancelOperation(CancelOperationRequest request)
		{
			return this.Channel.CancelOperation(request);
		}

		public ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale)
		{
			ArchestrAResult result = ArchestrAResult.Create();
			CancelOperationRequest request = new CancelOperationRequest(securityToken, operationId, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			CancelOperationResponse response = ((IManageEntityDeployment)(this)).CancelOperation(request);

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process the responses errors and warnings
				result.Concatenate(response.Result);
			}
			else
			{
				result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntityDeployment.BeginCancelOperation(CancelOperationRequest request, AsyncCallback callback, object asyncState)
		{
			return Channel.BeginCancelOperation(request, callback, asyncState);
		}

		public IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			CancelOperationRequest request = new CancelOperationRequest(securityToken, operationId, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			return ((IManageEntityDeployment)(this)).BeginCancelOperation(request, callback, asyncState);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		CancelOperationResponse IManageEntityDeployment.EndCancelOperation(IAsyncResult result)
		{
			return Channel.EndCancelOperation(result);
		}

		public ArchestrAResult EndCancelOperation(IAsyncResult result)
		{
			ArchestrAResult returnResult = ArchestrAResult.Create();

			// invoke method
			CancelOperationResponse response = ((IManageEntityDeployment)(this)).EndCancelOperation(result);

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process the responses errors and warnings
				returnResult.Concatenate(response.Result);
			}
			else
			{
				returnResult.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return returnResult;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		GetOperationSummaryResponse IManageEntityDeployment.GetOperationSummary(GetOperationSummaryRequest request)
		{
			return Channel.GetOperationSummary(request);
		}

		public ArchestrAResult GetOperationSummary(string securityToken, Guid operationId, string locale, out OperationSummary status)
		{
			ArchestrAResult result = ArchestrAResult.Create();
			GetOperationSummaryRequest request = new GetOperationSummaryRequest(operationId, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			GetOperationSummaryResponse response = ((IManageEntityDeployment)(this)).GetOperationSummary(request);
			status = null;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process return value
				status = response.Status;

				// process the responses errors and warnings
				result.Concatenate(response.Result);
			}
			else
			{
				result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntityDeployment.BeginGetOperationSummary(GetOperationSummaryRequest request, AsyncCallback callback, object asyncState)
		{
			return Channel.BeginGetOperationSummary(request, callback, asyncState);
		}

		public IAsyncResult BeginGetOperationSummary(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			GetOperationSummaryRequest request = new GetOperationSummaryRequest(operationId, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			return ((IManageEntityDeployment)(this)).BeginGetOperationSummary(request, callback, asyncState);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		GetOperationSummaryResponse IManageEntityDeployment.EndGetOperationSummary(IAsyncResult result)
		{
			return Channel.EndGetOperationSummary(result);
		}

		public ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status)
		{
			ArchestrAResult returnResult = ArchestrAResult.Create();

			// invoke method
			GetOperationSummaryResponse response = ((IManageEntityDeployment)(this)).EndGetOperationSummary(result);
			status = null;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process return value
				status = response.Status;

				// process the responses errors and warnings
				returnResult.Concatenate(response.Result);
			}
			else
			{
				returnResult.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return returnResult;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		DeployResponse IManageEntityDeployment.Deploy(DeployRequest request)
		{
			return Channel.Deploy(request);
		}

		public ArchestrAResult Deploy(string securityToken, SourceHandleCollection handles, DeployOptions options, string locale, out Guid operationId)
		{
			ArchestrAResult result = ArchestrAResult.Create();
			DeployRequest request = new DeployRequest(securityToken, handles, options, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			DeployResponse response = ((IManageEntityDeployment)(this)).Deploy(request);
			operationId = Guid.Empty;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process return value
				result.Concatenate(response.Result);
				operationId = response.OperationId;
			}
			else
			{
				result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntityDeployment.BeginDeploy(DeployRequest request, AsyncCallback callback, object asyncState)
		{
			return Channel.BeginDeploy(request, callback, asyncState);
		}

		public IAsyncResult BeginDeploy(string securityToken, SourceHandleCollection handles, DeployOptions options, string locale, AsyncCallback callback, object asyncState)
		{
			DeployRequest request = new DeployRequest(securityToken, handles, options, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			return ((IManageEntityDeployment)(this)).BeginDeploy(request, callback, asyncState);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		DeployResponse IManageEntityDeployment.EndDeploy(IAsyncResult result)
		{
			return Channel.EndDeploy(result);
		}

		public ArchestrAResult EndDeploy(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult returnResult = ArchestrAResult.Create();

			// invoke method
			DeployResponse response = ((IManageEntityDeployment)(this)).EndDeploy(result);
			operationId = Guid.Empty;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process return value
				returnResult.Concatenate(response.Result);
				operationId = response.OperationId;
			}
			else
			{
				returnResult.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return returnResult;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		GetDeployDetailStatusResponse IManageEntityDeployment.GetDeployDetailStatus(GetDeployDetailStatusRequest request)
		{
			return Channel.GetDeployDetailStatus(request);
		}

		public ArchestrAResult GetDeployDetailStatus(string securityToken, Guid operationId, string locale, out DeployStatus status)
		{
			ArchestrAResult result = ArchestrAResult.Create();
			GetDeployDetailStatusRequest request = new GetDeployDetailStatusRequest(securityToken, operationId, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			GetDeployDetailStatusResponse response = ((IManageEntityDeployment)(this)).GetDeployDetailStatus(request);
			status = null;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process the responses errors and warnings
				result.Concatenate(response.Result);

				// process return value
				status = response.Status;
			}
			else
			{
				result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntityDeployment.BeginGetDeployDetailStatus(GetDeployDetailStatusRequest request, AsyncCallback callback, object asyncState)
		{
			return Channel.BeginGetDeployDetailStatus(request, callback, asyncState);
		}

		public IAsyncResult BeginGetDeployDetailStatus(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			GetDeployDetailStatusRequest request = new GetDeployDetailStatusRequest(securityToken, operationId, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			return ((IManageEntityDeployment)(this)).BeginGetDeployDetailStatus(request, callback, asyncState);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		GetDeployDetailStatusResponse IManageEntityDeployment.EndGetDeployDetailStatus(IAsyncResult result)
		{
			return Channel.EndGetDeployDetailStatus(result);
		}

		public ArchestrAResult EndGetDeployDetailStatus(IAsyncResult result, out DeployStatus status)
		{
			ArchestrAResult returnResult = ArchestrAResult.Create();

			// invoke method
			GetDeployDetailStatusResponse response = ((IManageEntityDeployment)(this)).EndGetDeployDetailStatus(result);
			status = null;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process the responses errors and warnings
				returnResult.Concatenate(response.Result);

				// process return value
				status = response.Status;
			}
			else
			{
				returnResult.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return returnResult;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		UndeployResponse IManageEntityDeployment.Undeploy(UndeployRequest request)
		{
			return Channel.Undeploy(request);
		}

		public ArchestrAResult Undeploy(string securityToken, SourceHandleCollection handles, UndeployOptions options, string locale, out Guid operationId)
		{
			ArchestrAResult result = ArchestrAResult.Create();
			UndeployRequest request = new UndeployRequest(securityToken, handles, options, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			UndeployResponse response = ((IManageEntityDeployment)(this)).Undeploy(request);
			operationId = Guid.Empty;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process the responses errors and warnings
				result.Concatenate(response.Result);

				// process return value
				operationId = response.OperationId;
			}
			else
			{
				result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntityDeployment.BeginUndeploy(UndeployRequest request, AsyncCallback callback, object asyncState)
		{
			return Channel.BeginUndeploy(request, callback, asyncState);
		}

		public IAsyncResult BeginUndeploy(string securityToken, SourceHandleCollection handles, UndeployOptions options, string locale, AsyncCallback callback, object asyncState)
		{
			UndeployRequest request = new UndeployRequest(securityToken, handles, options, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			return ((IManageEntityDeployment)(this)).BeginUndeploy(request, callback, asyncState);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		UndeployResponse IManageEntityDeployment.EndUndeploy(IAsyncResult result)
		{
			return Channel.EndUndeploy(result);
		}

		public ArchestrAResult EndUndeploy(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult returnResult = ArchestrAResult.Create();

			// invoke method
			UndeployResponse response = ((IManageEntityDeployment)(this)).EndUndeploy(result);
			operationId = Guid.Empty;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process the responses errors and warnings
				returnResult.Concatenate(response.Result);

				// process return value
				operationId = response.OperationId;
			}
			else
			{
				returnResult.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return returnResult;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		GetUndeployDetailStatusResponse IManageEntityDeployment.GetUndeployDetailStatus(GetUndeployDetailStatusRequest request)
		{
			return Channel.GetUndeployDetailStatus(request);
		}

		public ArchestrAResult GetUndeployDetailStatus(string securityToken, Guid operationId, string locale, out UndeployStatus status)
		{
			ArchestrAResult result = ArchestrAResult.Create();
			GetUndeployDetailStatusRequest request = new GetUndeployDetailStatusRequest(securityToken, operationId, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			GetUndeployDetailStatusResponse response = ((IManageEntityDeployment)(this)).GetUndeployDetailStatus(request);
			status = null;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process the responses errors and warnings
				result.Concatenate(response.Result);

				// process return value
				status = response.Status;
			}
			else
			{
				result.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntityDeployment.BeginGetUndeployDetailStatus(GetUndeployDetailStatusRequest request, AsyncCallback callback, object asyncState)
		{
			return Channel.BeginGetUndeployDetailStatus(request, callback, asyncState);
		}

		public IAsyncResult BeginGetUndeployDetailStatus(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			GetUndeployDetailStatusRequest request = new GetUndeployDetailStatusRequest(securityToken, operationId, locale);

			// add signature
			SystemAuthentication.Sign(request, this.ConnectionId);

			// invoke method
			return ((IManageEntityDeployment)(this)).BeginGetUndeployDetailStatus(request, callback, asyncState);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		GetUndeployDetailStatusResponse IManageEntityDeployment.EndGetUndeployDetailStatus(IAsyncResult result)
		{
			return Channel.EndGetUndeployDetailStatus(result);
		}

		public ArchestrAResult EndGetUndeployDetailStatus(IAsyncResult result, out UndeployStatus status)
		{
			ArchestrAResult returnResult = ArchestrAResult.Create();

			// invoke method
			GetUndeployDetailStatusResponse response = ((IManageEntityDeployment)(this)).EndGetUndeployDetailStatus(result);
			status = null;

			// check signature
			if (SystemAuthentication.IsValidResponse(response))
			{
				// process the responses errors and warnings
				returnResult.Concatenate(response.Result);

				// process return value
				status = response.Status;
			}
			else
			{
				returnResult.AddErrorMessage(SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidResponse"));
			}

			return returnResult;
		}
		#endregion
	}
}
