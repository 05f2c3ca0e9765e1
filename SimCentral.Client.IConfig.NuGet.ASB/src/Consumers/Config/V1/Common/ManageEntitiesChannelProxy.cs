namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
  using System;
  using System.ComponentModel;
  using System.Data;
  using System.Diagnostics;
  using System.ServiceModel;
  using System.ServiceModel.Channels;
  using System.CodeDom.Compiler;
  using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
  using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
  using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
  using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
  using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
  using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;
  using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties;

  [DebuggerStepThrough()]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  public class ManageEntitiesChannelProxy : ArchestrAServiceChannelProxyBase<IManageEntities>, IManageEntities, IArchestrAService, IManageEntitiesProxy, IArchestrAServiceProxy
  {
    public ManageEntitiesChannelProxy(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration)
      : base(solutionName, securityToken, cryptographicConfiguration)
    {
    }

    public ManageEntitiesChannelProxy(string solutionName, string securityToken, Binding binding, EndpointAddress remoteAddress, CryptographicConfiguration cryptographicConfiguration = null)
      : base(solutionName, securityToken, binding, remoteAddress, cryptographicConfiguration)
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    CancelOperationResponse IManageEntities.CancelOperation(CancelOperationRequest request)
    {
      return Channel.CancelOperation(request);
    }

    public ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new CancelOperationRequest(securityToken, operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      CancelOperationResponse response = ((IManageEntities)this).CancelOperation(request);
      if (SystemAuthentication.IsValidResponse(response))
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
    IAsyncResult IManageEntities.BeginCancelOperation(CancelOperationRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginCancelOperation(request, callback, asyncState);
    }

    public IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState)
    {
      var request = new CancelOperationRequest(securityToken, operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginCancelOperation(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    CancelOperationResponse IManageEntities.EndCancelOperation(IAsyncResult result)
    {
      return Channel.EndCancelOperation(result);
    }

    public ArchestrAResult EndCancelOperation(IAsyncResult result)
    {
      ArchestrAResult asbResult = ArchestrAResult.Create();

      CancelOperationResponse response = ((IManageEntities)this).EndCancelOperation(result);
      if (SystemAuthentication.IsValidResponse(response))
      {
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetOperationSummaryResponse IManageEntities.GetOperationSummary(GetOperationSummaryRequest request)
    {
      return Channel.GetOperationSummary(request);
    }

    public ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetOperationSummaryRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetOperationSummaryResponse response = ((IManageEntities)this).GetOperationSummary(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetOperationSummary(GetOperationSummaryRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetOperationSummary(request, callback, asyncState);
    }

		public IAsyncResult BeginGetOperationSummary(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetOperationSummaryRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetOperationSummary(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetOperationSummaryResponse IManageEntities.EndGetOperationSummary(IAsyncResult result)
    {
      return Channel.EndGetOperationSummary(result);
    }

		public ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetOperationSummaryResponse response = ((IManageEntities)this).EndGetOperationSummary(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    CreateEntitiesResponse IManageEntities.CreateEntities(CreateEntitiesRequest request)
    {
      return Channel.CreateEntities(request);
    }

    public ArchestrAResult CreateEntities(string securityToken, CreateEntityDataCollection entityData, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new CreateEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      CreateEntitiesResponse response = ((IManageEntities)this).CreateEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginCreateEntities(CreateEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginCreateEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginCreateEntities(string securityToken, CreateEntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new CreateEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginCreateEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    CreateEntitiesResponse IManageEntities.EndCreateEntities(IAsyncResult result)
    {
      return Channel.EndCreateEntities(result);
    }

		public ArchestrAResult EndCreateEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      CreateEntitiesResponse response = ((IManageEntities)this).EndCreateEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    DuplicateEntitiesResponse IManageEntities.DuplicateEntities(DuplicateEntitiesRequest request)
    {
      return Channel.DuplicateEntities(request);
    }

    public ArchestrAResult DuplicateEntities(string securityToken, DuplicateEntityDataCollection entityData, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new DuplicateEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      DuplicateEntitiesResponse response = ((IManageEntities)this).DuplicateEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginDuplicateEntities(DuplicateEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginDuplicateEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginDuplicateEntities(string securityToken, DuplicateEntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new DuplicateEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginDuplicateEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    DuplicateEntitiesResponse IManageEntities.EndDuplicateEntities(IAsyncResult result)
    {
      return Channel.EndDuplicateEntities(result);
    }

		public ArchestrAResult EndDuplicateEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      DuplicateEntitiesResponse response = ((IManageEntities)this).EndDuplicateEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    RenameEntitiesResponse IManageEntities.RenameEntities(RenameEntitiesRequest request)
    {
      return Channel.RenameEntities(request);
    }

    public ArchestrAResult RenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new RenameEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      RenameEntitiesResponse response = ((IManageEntities)this).RenameEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginRenameEntities(RenameEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginRenameEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginRenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new RenameEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginRenameEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    RenameEntitiesResponse IManageEntities.EndRenameEntities(IAsyncResult result)
    {
      return Channel.EndRenameEntities(result);
    }

		public ArchestrAResult EndRenameEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      RenameEntitiesResponse response = ((IManageEntities)this).EndRenameEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    CheckOutEntitiesResponse IManageEntities.CheckOutEntities(CheckOutEntitiesRequest request)
    {
      return Channel.CheckOutEntities(request);
    }

    public ArchestrAResult CheckOutEntities(string securityToken, CheckOutEntityDataCollection entityData, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new CheckOutEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      CheckOutEntitiesResponse response = ((IManageEntities)this).CheckOutEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginCheckOutEntities(CheckOutEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginCheckOutEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginCheckOutEntities(string securityToken, CheckOutEntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new CheckOutEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginCheckOutEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    CheckOutEntitiesResponse IManageEntities.EndCheckOutEntities(IAsyncResult result)
    {
      return Channel.EndCheckOutEntities(result);
    }

		public ArchestrAResult EndCheckOutEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      CheckOutEntitiesResponse response = ((IManageEntities)this).EndCheckOutEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    UndoCheckOutEntitiesResponse IManageEntities.UndoCheckOutEntities(UndoCheckOutEntitiesRequest request)
    {
      return Channel.UndoCheckOutEntities(request);
    }

    public ArchestrAResult UndoCheckOutEntities(string securityToken, UndoCheckOutEntityDataCollection entityData, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new UndoCheckOutEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      UndoCheckOutEntitiesResponse response = ((IManageEntities)this).UndoCheckOutEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginUndoCheckOutEntities(UndoCheckOutEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginUndoCheckOutEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginUndoCheckOutEntities(string securityToken, UndoCheckOutEntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new UndoCheckOutEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginUndoCheckOutEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    UndoCheckOutEntitiesResponse IManageEntities.EndUndoCheckOutEntities(IAsyncResult result)
    {
      return Channel.EndUndoCheckOutEntities(result);
    }

		public ArchestrAResult EndUndoCheckOutEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      UndoCheckOutEntitiesResponse response = ((IManageEntities)this).EndUndoCheckOutEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    CheckInEntitiesResponse IManageEntities.CheckInEntities(CheckInEntitiesRequest request)
    {
      return Channel.CheckInEntities(request);
    }

    public ArchestrAResult CheckInEntities(string securityToken, CheckInEntityDataCollection entityData, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new CheckInEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      CheckInEntitiesResponse response = ((IManageEntities)this).CheckInEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginCheckInEntities(CheckInEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginCheckInEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginCheckInEntities(string securityToken, CheckInEntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new CheckInEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginCheckInEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    CheckInEntitiesResponse IManageEntities.EndCheckInEntities(IAsyncResult result)
    {
      return Channel.EndCheckInEntities(result);
    }

		public ArchestrAResult EndCheckInEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      CheckInEntitiesResponse response = ((IManageEntities)this).EndCheckInEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    DeleteEntitiesResponse IManageEntities.DeleteEntities(DeleteEntitiesRequest request)
    {
      return Channel.DeleteEntities(request);
    }

    public ArchestrAResult DeleteEntities(string securityToken, DeleteEntityDataCollection entityData, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new DeleteEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      DeleteEntitiesResponse response = ((IManageEntities)this).DeleteEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginDeleteEntities(DeleteEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginDeleteEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginDeleteEntities(string securityToken, DeleteEntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new DeleteEntitiesRequest(securityToken, entityData, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginDeleteEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    DeleteEntitiesResponse IManageEntities.EndDeleteEntities(IAsyncResult result)
    {
      return Channel.EndDeleteEntities(result);
    }

		public ArchestrAResult EndDeleteEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      DeleteEntitiesResponse response = ((IManageEntities)this).EndDeleteEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    ImportEntitiesResponse IManageEntities.ImportEntities(ImportEntitiesRequest request)
    {
      return Channel.ImportEntities(request);
    }

    public ArchestrAResult ImportEntities(string securityToken, StringCollection importFilePaths, NamedValueCollection options, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new ImportEntitiesRequest(securityToken, importFilePaths, options, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      ImportEntitiesResponse response = ((IManageEntities)this).ImportEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginImportEntities(ImportEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginImportEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginImportEntities(string securityToken, StringCollection importFilePaths, NamedValueCollection options, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new ImportEntitiesRequest(securityToken, importFilePaths, options, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginImportEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    ImportEntitiesResponse IManageEntities.EndImportEntities(IAsyncResult result)
    {
      return Channel.EndImportEntities(result);
    }

		public ArchestrAResult EndImportEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      ImportEntitiesResponse response = ((IManageEntities)this).EndImportEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    ExportEntitiesResponse IManageEntities.ExportEntities(ExportEntitiesRequest request)
    {
      return Channel.ExportEntities(request);
    }

    public ArchestrAResult ExportEntities(string securityToken, ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale, out Guid operationId)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new ExportEntitiesRequest(securityToken, exportData, exportFilePath, options, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      ExportEntitiesResponse response = ((IManageEntities)this).ExportEntities(request);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginExportEntities(ExportEntitiesRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginExportEntities(request, callback, asyncState);
    }

		public IAsyncResult BeginExportEntities(string securityToken, ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new ExportEntitiesRequest(securityToken, exportData, exportFilePath, options, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginExportEntities(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    ExportEntitiesResponse IManageEntities.EndExportEntities(IAsyncResult result)
    {
      return Channel.EndExportEntities(result);
    }

		public ArchestrAResult EndExportEntities(IAsyncResult result, out Guid operationId)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      ExportEntitiesResponse response = ((IManageEntities)this).EndExportEntities(result);
      operationId = Guid.Empty;
      if (SystemAuthentication.IsValidResponse(response))
      {
        operationId = response.OperationId;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetCreateEntitiesDetailResponse IManageEntities.GetCreateEntitiesDetail(GetCreateEntitiesDetailRequest request)
    {
      return Channel.GetCreateEntitiesDetail(request);
    }

    public ArchestrAResult GetCreateEntitiesDetail(Guid operationId, string locale, out CreateEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetCreateEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetCreateEntitiesDetailResponse response = ((IManageEntities)this).GetCreateEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetCreateEntitiesDetail(GetCreateEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetCreateEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetCreateEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetCreateEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetCreateEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetCreateEntitiesDetailResponse IManageEntities.EndGetCreateEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetCreateEntitiesDetail(result);
    }

		public ArchestrAResult EndGetCreateEntitiesDetail(IAsyncResult result, out CreateEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetCreateEntitiesDetailResponse response = ((IManageEntities)this).EndGetCreateEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetRenameEntitiesDetailResponse IManageEntities.GetRenameEntitiesDetail(GetRenameEntitiesDetailRequest request)
    {
      return Channel.GetRenameEntitiesDetail(request);
    }

    public ArchestrAResult GetRenameEntitiesDetail(Guid operationId, string locale, out RenameEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetRenameEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetRenameEntitiesDetailResponse response = ((IManageEntities)this).GetRenameEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetRenameEntitiesDetail(GetRenameEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetRenameEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetRenameEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetRenameEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetRenameEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetRenameEntitiesDetailResponse IManageEntities.EndGetRenameEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetRenameEntitiesDetail(result);
    }

		public ArchestrAResult EndGetRenameEntitiesDetail(IAsyncResult result, out RenameEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetRenameEntitiesDetailResponse response = ((IManageEntities)this).EndGetRenameEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetCheckOutEntitiesDetailResponse IManageEntities.GetCheckOutEntitiesDetail(GetCheckOutEntitiesDetailRequest request)
    {
      return Channel.GetCheckOutEntitiesDetail(request);
    }

    public ArchestrAResult GetCheckOutEntitiesDetail(Guid operationId, string locale, out CheckOutEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetCheckOutEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetCheckOutEntitiesDetailResponse response = ((IManageEntities)this).GetCheckOutEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetCheckOutEntitiesDetail(GetCheckOutEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetCheckOutEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetCheckOutEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetCheckOutEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetCheckOutEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetCheckOutEntitiesDetailResponse IManageEntities.EndGetCheckOutEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetCheckOutEntitiesDetail(result);
    }

		public ArchestrAResult EndGetCheckOutEntitiesDetail(IAsyncResult result, out CheckOutEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetCheckOutEntitiesDetailResponse response = ((IManageEntities)this).EndGetCheckOutEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetUndoCheckOutEntitiesDetailResponse IManageEntities.GetUndoCheckOutEntitiesDetail(GetUndoCheckOutEntitiesDetailRequest request)
    {
      return Channel.GetUndoCheckOutEntitiesDetail(request);
    }

    public ArchestrAResult GetUndoCheckOutEntitiesDetail(Guid operationId, string locale, out UndoCheckOutEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetUndoCheckOutEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetUndoCheckOutEntitiesDetailResponse response = ((IManageEntities)this).GetUndoCheckOutEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetUndoCheckOutEntitiesDetail(GetUndoCheckOutEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetUndoCheckOutEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetUndoCheckOutEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetUndoCheckOutEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetUndoCheckOutEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetUndoCheckOutEntitiesDetailResponse IManageEntities.EndGetUndoCheckOutEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetUndoCheckOutEntitiesDetail(result);
    }

		public ArchestrAResult EndGetUndoCheckOutEntitiesDetail(IAsyncResult result, out UndoCheckOutEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetUndoCheckOutEntitiesDetailResponse response = ((IManageEntities)this).EndGetUndoCheckOutEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetCheckInEntitiesDetailResponse IManageEntities.GetCheckInEntitiesDetail(GetCheckInEntitiesDetailRequest request)
    {
      return Channel.GetCheckInEntitiesDetail(request);
    }

    public ArchestrAResult GetCheckInEntitiesDetail(Guid operationId, string locale, out CheckInEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetCheckInEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetCheckInEntitiesDetailResponse response = ((IManageEntities)this).GetCheckInEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetCheckInEntitiesDetail(GetCheckInEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetCheckInEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetCheckInEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetCheckInEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetCheckInEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetCheckInEntitiesDetailResponse IManageEntities.EndGetCheckInEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetCheckInEntitiesDetail(result);
    }

		public ArchestrAResult EndGetCheckInEntitiesDetail(IAsyncResult result, out CheckInEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetCheckInEntitiesDetailResponse response = ((IManageEntities)this).EndGetCheckInEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetDeleteEntitiesDetailResponse IManageEntities.GetDeleteEntitiesDetail(GetDeleteEntitiesDetailRequest request)
    {
      return Channel.GetDeleteEntitiesDetail(request);
    }

    public ArchestrAResult GetDeleteEntitiesDetail(Guid operationId, string locale, out DeleteEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetDeleteEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetDeleteEntitiesDetailResponse response = ((IManageEntities)this).GetDeleteEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetDeleteEntitiesDetail(GetDeleteEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetDeleteEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetDeleteEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetDeleteEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetDeleteEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetDeleteEntitiesDetailResponse IManageEntities.EndGetDeleteEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetDeleteEntitiesDetail(result);
    }

		public ArchestrAResult EndGetDeleteEntitiesDetail(IAsyncResult result, out DeleteEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetDeleteEntitiesDetailResponse response = ((IManageEntities)this).EndGetDeleteEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetImportEntitiesDetailResponse IManageEntities.GetImportEntitiesDetail(GetImportEntitiesDetailRequest request)
    {
      return Channel.GetImportEntitiesDetail(request);
    }

    public ArchestrAResult GetImportEntitiesDetail(Guid operationId, string locale, out ImportEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetImportEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetImportEntitiesDetailResponse response = ((IManageEntities)this).GetImportEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetImportEntitiesDetail(GetImportEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetImportEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetImportEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetImportEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetImportEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetImportEntitiesDetailResponse IManageEntities.EndGetImportEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetImportEntitiesDetail(result);
    }

		public ArchestrAResult EndGetImportEntitiesDetail(IAsyncResult result, out ImportEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetImportEntitiesDetailResponse response = ((IManageEntities)this).EndGetImportEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetExportEntitiesDetailResponse IManageEntities.GetExportEntitiesDetail(GetExportEntitiesDetailRequest request)
    {
      return Channel.GetExportEntitiesDetail(request);
    }

    public ArchestrAResult GetExportEntitiesDetail(Guid operationId, string locale, out ExportEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetExportEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetExportEntitiesDetailResponse response = ((IManageEntities)this).GetExportEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetExportEntitiesDetail(GetExportEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetExportEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetExportEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetExportEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetExportEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetExportEntitiesDetailResponse IManageEntities.EndGetExportEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetExportEntitiesDetail(result);
    }

		public ArchestrAResult EndGetExportEntitiesDetail(IAsyncResult result, out ExportEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetExportEntitiesDetailResponse response = ((IManageEntities)this).EndGetExportEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetDuplicateEntitiesDetailResponse IManageEntities.GetDuplicateEntitiesDetail(GetDuplicateEntitiesDetailRequest request)
    {
      return Channel.GetDuplicateEntitiesDetail(request);
    }

    public ArchestrAResult GetDuplicateEntitiesDetail(Guid operationId, string locale, out DuplicateEntityStatus status)
    {
      ArchestrAResult result = ArchestrAResult.Create();

      var request = new GetDuplicateEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      GetDuplicateEntitiesDetailResponse response = ((IManageEntities)this).GetDuplicateEntitiesDetail(request);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        result.Concatenate(response.Result);
      }
      else
      {
        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return result;
    }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IAsyncResult IManageEntities.BeginGetDuplicateEntitiesDetail(GetDuplicateEntitiesDetailRequest request, AsyncCallback callback, object asyncState)
    {
      return Channel.BeginGetDuplicateEntitiesDetail(request, callback, asyncState);
    }

		public IAsyncResult BeginGetDuplicateEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState)
		{
			var request = new GetDuplicateEntitiesDetailRequest(operationId, locale);
      SystemAuthentication.Sign(request, this.ConnectionId);
      return ((IManageEntities)this).BeginGetDuplicateEntitiesDetail(request, callback, asyncState);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    GetDuplicateEntitiesDetailResponse IManageEntities.EndGetDuplicateEntitiesDetail(IAsyncResult result)
    {
      return Channel.EndGetDuplicateEntitiesDetail(result);
    }

		public ArchestrAResult EndGetDuplicateEntitiesDetail(IAsyncResult result, out DuplicateEntityStatus status)
		{
			ArchestrAResult asbResult = ArchestrAResult.Create();

      GetDuplicateEntitiesDetailResponse response = ((IManageEntities)this).EndGetDuplicateEntitiesDetail(result);
      status = null;
      if (SystemAuthentication.IsValidResponse(response))
      {
        status = response.Status;
        asbResult.Concatenate(response.Result);
      }
      else
      {
        asbResult.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
      }

      return asbResult;
    }
  }
}
