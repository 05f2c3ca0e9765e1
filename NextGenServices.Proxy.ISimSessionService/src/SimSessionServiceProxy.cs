using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace NextGenServices.Proxy.ISimSessionService.SimSessionService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SimSessionClient : System.ServiceModel.ClientBase<ISimSession>, ISimSession {
        public SimSessionClient() {
        }
        
        public SimSessionClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public UnitOfWorkMsg CheckCallbackMsg() {
            return base.Channel.CheckCallbackMsg();
        }
        
        public int CloseSim(SimulationMsg simulation) {
            return base.Channel.CloseSim(simulation);
        }
        
        public int ExportSim(string simName, string exportFormat) {
            return base.Channel.ExportSim(simName, exportFormat);
        }
        
        public int FetchUnitOfWorkName(string key) {
            return base.Channel.FetchUnitOfWorkName(key);
        }
        
        public int FetchUnitOfWorkHandle(string space, long topObjectId, long objectId) {
            return base.Channel.FetchUnitOfWorkHandle(space, topObjectId, objectId);
        }
        
        public int[] FetchUnitOfWorks(FetchUnitOfWorkRequest request) {
            return base.Channel.FetchUnitOfWorks(request);
        }
        
        public ImportSimulationMsg GetImportSimulationMsg(int cmdHandle) {
            return base.Channel.GetImportSimulationMsg(cmdHandle);
        }
        
        public ImportLibraryMsg GetImportLibraryMsg(int cmdHandle) {
            return base.Channel.GetImportLibraryMsg(cmdHandle);
        }
        
        public ExportLibraryMsg GetExportLibraryMsg(int cmdHandle) {
            return base.Channel.GetExportLibraryMsg(cmdHandle);
        }
        
        public int ImportSim(string importSimName, string creator, System.IO.MemoryStream simDataStream) {
            return base.Channel.ImportSim(importSimName, creator, simDataStream);
        }
        
        public StatusMsg GetCmdStatus(int cmdHandle) {
            return base.Channel.GetCmdStatus(cmdHandle);
        }
        
        public CopySimulationMsg GetCopySimulationMsg(int cmdHandle) {
            return base.Channel.GetCopySimulationMsg(cmdHandle);
        }
        
        public ExportSimulationMsg GetExportSimulationMsg(int cmdHandle) {
            return base.Channel.GetExportSimulationMsg(cmdHandle);
        }
        
        public MoveSimulationMsg GetMoveSimulationMsg(int cmdHandle) {
            return base.Channel.GetMoveSimulationMsg(cmdHandle);
        }
        
        public ServerInfoMsg GetServerInfo() {
            return base.Channel.GetServerInfo();
        }
        
        public ThermoInfoMsg GetThermoServerVersion() {
            return base.Channel.GetThermoServerVersion();
        }
        
        public string GetLicenseExpiryData() {
            return base.Channel.GetLicenseExpiryData();
        }
        
        public string GetVariablesForSpecSet(string simName, int specSet) {
            return base.Channel.GetVariablesForSpecSet(simName, specSet);
        }
        
        public SimulationMsg GetSim(string name) {
            return base.Channel.GetSim(name);
        }
        
        public SimulationMsg GetSimHandle(int cmdHandle) {
            return base.Channel.GetSimHandle(cmdHandle);
        }
        
        public System.Collections.Generic.Dictionary<int, UnitOfWorkWithStatusMessage> GetUnitOfWorkMsg(int[] unitOfWorkHandles) {
            return base.Channel.GetUnitOfWorkMsg(unitOfWorkHandles);
        }
        
        public int MoveSim(string oldName, string newName) {
            return base.Channel.MoveSim(oldName, newName);
        }
        
        public int ReleaseUnitOfWorkName(string key) {
            return base.Channel.ReleaseUnitOfWorkName(key);
        }
        
        public int ReleaseUnitOfWorkHandle(string space, long topObjectId, long objectId) {
            return base.Channel.ReleaseUnitOfWorkHandle(space, topObjectId, objectId);
        }
        
        public void ClearUnitOfWorkResults(int cmdHandle) {
            base.Channel.ClearUnitOfWorkResults(cmdHandle);
        }
        
        public int GetInProgressCommandCount() {
            return base.Channel.GetInProgressCommandCount();
        }
        
        public string ClearSimHandle(int cmdHandle) {
            return base.Channel.ClearSimHandle(cmdHandle);
        }
        
        public void ClearCommandHandle(int cmdHandle) {
            base.Channel.ClearCommandHandle(cmdHandle);
        }
        
        public string ClearCloseSimHandle(int cmdHandle) {
            return base.Channel.ClearCloseSimHandle(cmdHandle);
        }
        
        public int DisconnectClient() {
            return base.Channel.DisconnectClient();
        }
        
        public int UpdateUnitOfWork(UnitOfWorkMsg work) {
            return base.Channel.UpdateUnitOfWork(work);
        }
        
        public int UpdateUndoRedo(UnitOfWorkMsg work) {
            return base.Channel.UpdateUndoRedo(work);
        }
        
        public int CreateLibrary(string name) {
            return base.Channel.CreateLibrary(name);
        }
        
        public int ImportLibrary(string importLibraryName, System.IO.MemoryStream libraryDataStream) {
            return base.Channel.ImportLibrary(importLibraryName, libraryDataStream);
        }
        
        public string CheckAndImportLibrary(string importLibraryName, System.IO.MemoryStream libraryDataStream, bool canForceImport) {
            return base.Channel.CheckAndImportLibrary(importLibraryName, libraryDataStream, canForceImport);
        }
        
        public int ExportLibrary(string libName, string exportFormat) {
            return base.Channel.ExportLibrary(libName, exportFormat);
        }
        
        public int ListVariableTypes() {
            return base.Channel.ListVariableTypes();
        }
        
        public AvailableVariableTypesMsg GetVariableTypes(int cmdHandle) {
            return base.Channel.GetVariableTypes(cmdHandle);
        }
        
        public int ListUomSlatesInfo() {
            return base.Channel.ListUomSlatesInfo();
        }
        
        public AvailableSlatesMsg GetUomSlatesInfo(int cmdHandle) {
            return base.Channel.GetUomSlatesInfo(cmdHandle);
        }
        
        public int UomSlate(string name) {
            return base.Channel.UomSlate(name);
        }
        
        public SlateMsg GetUomSlate(int cmdHandle) {
            return base.Channel.GetUomSlate(cmdHandle);
        }
        
        public int ListRoleInfo() {
            return base.Channel.ListRoleInfo();
        }
        
        public AvailableRolesMsg GetRoleInfo(int cmdHandle) {
            return base.Channel.GetRoleInfo(cmdHandle);
        }
        
        public int CreateUserRole(string name) {
            return base.Channel.CreateUserRole(name);
        }
        
        public RoleMsg GetRole(int cmdHandle) {
            return base.Channel.GetRole(cmdHandle);
        }
        
        public string Ping(string p) {
            return base.Channel.Ping(p);
        }
        
        public async System.Threading.Tasks.Task<string> RequestDirectAccess(string p) {
            string l = await System.Threading.Tasks.Task.Run(() => base.Channel.RequestDirectAccessOnWire(p));
            return l;
        }

        public string RequestDirectAccessOnWire(string p) {
            return base.Channel.RequestDirectAccessOnWire(p);
        }

        public string Diagnostics(string options) {
            return base.Channel.Diagnostics(options);
        }
        
        public int CopyRecords(UnitOfWorkMsg work) {
            return base.Channel.CopyRecords(work);
        }
        
        public CopyRecordsMsg GetCopyRecordsMsg(int cmdHandle) {
            return base.Channel.GetCopyRecordsMsg(cmdHandle);
        }
        
        public int CopySimObject(UnitOfWorkMsg work) {
            return base.Channel.CopySimObject(work);
        }
        
        public int GetCopySimObjectHandle(int cmdHandle) {
            return base.Channel.GetCopySimObjectHandle(cmdHandle);
        }
        
        public int PasteSimObject(UnitOfWorkMsg work) {
            return base.Channel.PasteSimObject(work);
        }
        
        public int PasteRecords(UnitOfWorkMsg work) {
            return base.Channel.PasteRecords(work);
        }
        
        public int LoadHelp(string libraryName, string modelName) {
            return base.Channel.LoadHelp(libraryName, modelName);
        }
        
        public int SaveHelp(string libraryName, string modelName, int version, byte[] helpContent, UnitOfWorkMsg work) {
            return base.Channel.SaveHelp(libraryName, modelName, version, helpContent, work);
        }
        
        public LoadHelpMsg GetLoadHelpMsg(int cmdHandle) {
            return base.Channel.GetLoadHelpMsg(cmdHandle);
        }
        
        public SaveHelpMsg GetSaveHelpMsg(int cmdHandle) {
            return base.Channel.GetSaveHelpMsg(cmdHandle);
        }
        
        public ArchestrAResult CreateEntities(out System.Guid operationId, string securityToken, CreateEntityData[] entityData, string locale) {
            return base.Channel.CreateEntities(out operationId, securityToken, entityData, locale);
        }
        
        public ArchestrAResult DeleteEntities(out System.Guid operationId, string securityToken, DeleteEntityData[] entityData, string locale) {
            return base.Channel.DeleteEntities(out operationId, securityToken, entityData, locale);
        }
        
        public ArchestrAResult OpenEntityData(out System.Guid queryId, string securityToken, SourceHandle[] handles, string[] desiredProperties, EntityDataFormat desiredDataFormat, string locale) {
            return base.Channel.OpenEntityData(out queryId, securityToken, handles, desiredProperties, desiredDataFormat, locale);
        }
        
        public ArchestrAResult RenameEntities(out System.Guid operationId, string securityToken, RenameEntityData[] entityData, string locale) {
            return base.Channel.RenameEntities(out operationId, securityToken, entityData, locale);
        }
        
        public ArchestrAResult DuplicateEntities(out System.Guid operationId, string securityToken, DuplicateEntityData[] entityData, string locale) {
            return base.Channel.DuplicateEntities(out operationId, securityToken, entityData, locale);
        }
        
        public ArchestrAResult GetCreateEntitiesDetail(out CreateEntityStatus status, System.Guid operationId, string locale) {
            return base.Channel.GetCreateEntitiesDetail(out status, operationId, locale);
        }
        
        public ArchestrAResult GetDeleteEntitiesDetail(out DeleteEntityStatus status, System.Guid operationId, string locale) {
            return base.Channel.GetDeleteEntitiesDetail(out status, operationId, locale);
        }
        
        public ArchestrAResult GetEntityData(out EntityData data, string securityToken, System.Guid queryId, int skip, int take, string locale) {
            return base.Channel.GetEntityData(out data, securityToken, queryId, skip, take, locale);
        }
        
        public ArchestrAResult GetRenameEntitiesDetail(out RenameEntityStatus status, System.Guid operationId, string locale) {
            return base.Channel.GetRenameEntitiesDetail(out status, operationId, locale);
        }
        
        public ArchestrAResult GetDuplicateEntitiesDetail(out DuplicateEntityStatus status, System.Guid operationId, string locale) {
            return base.Channel.GetDuplicateEntitiesDetail(out status, operationId, locale);
        }
        
        public ArchestrAResult SetEntityData(out System.Guid operationId, string securityToken, EntityData[] entityData, string locale) {
            return base.Channel.SetEntityData(out operationId, securityToken, entityData, locale);
        }
        
        public int ExportSimObject(string ownerName, string ownerType, long objectId, string objectType, System.Collections.Generic.Dictionary<string, string> options) {
            return base.Channel.ExportSimObject(ownerName, ownerType, objectId, objectType, options);
        }
        
        public ExportSimObjectMsg GetExportSimObjectMsg(int cmdHandle) {
            return base.Channel.GetExportSimObjectMsg(cmdHandle);
        }
        
        public int ImportSimObject(string ownerName, string ownerType, string objectType, long objectId, System.IO.MemoryStream stream) {
            return base.Channel.ImportSimObject(ownerName, ownerType, objectType, objectId, stream);
        }
        
        public ImportSimObjectMsg GetImportSimObjectMsg(int cmdHandle) {
            return base.Channel.GetImportSimObjectMsg(cmdHandle);
        }
    }
}

namespace NextGenServices.Proxy.ISimSessionService {
    public interface ISimSessionServiceReferenceProxyObject : NextGenServices.Proxy.ISimSessionService.SimSessionService.ISimSession {
        System.ServiceModel.CommunicationState State { get; }
    }
}

namespace NextGenServices.Proxy.ISimSessionService.SimSessionService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityDataFormat", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public enum EntityDataFormat : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HandleList = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PropertyList = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PropertyTable = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EntityList = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Json = 4,

        // The client's name for the entity list format.
        Legacy = EntityList,

        // The client's name for the JSON format.
        EDF_JSON_SCRIPT = Json,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HelpType", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/HelpType")]
    public enum HelpType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Model = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Library = 1,
    }
}
