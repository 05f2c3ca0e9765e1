using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace NextGenServices.Proxy.ISimSessionService.SimSessionService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9", ConfigurationName="SimSessionService.ISimSession")]
    public interface ISimSession {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CheckCallbackMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CheckCallbackMsgResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CheckCallbackMsgCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        UnitOfWorkMsg CheckCallbackMsg();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CloseSim", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CloseSimResponse")]
        int CloseSim(SimulationMsg simulation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ExportSim", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ExportSimResponse")]
        int ExportSim(string simName, string exportFormat);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorkName", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorkNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorkNameCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        int FetchUnitOfWorkName(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorkHandle", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorkHandleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorkHandleCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        int FetchUnitOfWorkHandle(string space, long topObjectId, long objectId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorks", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorksResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorksCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        int[] FetchUnitOfWorks(FetchUnitOfWorkRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetImportSimulationMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetImportSimulationMsgResponse")]
        ImportSimulationMsg GetImportSimulationMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetImportLibraryMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetImportLibraryMsgResponse")]
        ImportLibraryMsg GetImportLibraryMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetExportLibraryMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetExportLibraryMsgResponse")]
        ExportLibraryMsg GetExportLibraryMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ImportSim", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ImportSimResponse")]
        int ImportSim(string importSimName, string creator, System.IO.MemoryStream simDataStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCmdStatus", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCmdStatusResponse")]
        StatusMsg GetCmdStatus(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCopySimulationMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCopySimulationMsgResponse")]
        CopySimulationMsg GetCopySimulationMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetExportSimulationMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetExportSimulationMsgResponse")]
        ExportSimulationMsg GetExportSimulationMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetMoveSimulationMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetMoveSimulationMsgResponse")]
        MoveSimulationMsg GetMoveSimulationMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetServerInfo", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetServerInfoResponse")]
        ServerInfoMsg GetServerInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetThermoServerVersion", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetThermoServerVersionResponse")]
        ThermoInfoMsg GetThermoServerVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetLicenseExpiryData", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetLicenseExpiryDataResponse")]
        string GetLicenseExpiryData();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetVariablesForSpecSet", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetVariablesForSpecSetResponse")]
        string GetVariablesForSpecSet(string simName, int specSet);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetSim", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetSimResponse")]
        SimulationMsg GetSim(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetSimHandle", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetSimHandleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetSimHandleCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        SimulationMsg GetSimHandle(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetUnitOfWorkMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetUnitOfWorkMsgResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GroupCommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetUnitOfWorkMsgGroupCommandFaultFault", Name="GroupCommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.1/GroupCommandFault")]
        System.Collections.Generic.Dictionary<int, UnitOfWorkWithStatusMessage> GetUnitOfWorkMsg(int[] unitOfWorkHandles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/MoveSim", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/MoveSimResponse")]
        int MoveSim(string oldName, string newName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ReleaseUnitOfWorkName", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ReleaseUnitOfWorkNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ReleaseUnitOfWorkNameCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        int ReleaseUnitOfWorkName(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ReleaseUnitOfWorkHandle", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ReleaseUnitOfWorkHandleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ReleaseUnitOfWorkHandleCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        int ReleaseUnitOfWorkHandle(string space, long topObjectId, long objectId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearUnitOfWorkResults", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearUnitOfWorkResultsResponse")]
        void ClearUnitOfWorkResults(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetInProgressCommandCount", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetInProgressCommandCountResponse")]
        int GetInProgressCommandCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearSimHandle", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearSimHandleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearSimHandleCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        string ClearSimHandle(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearCommandHandle", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearCommandHandleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearCommandHandleCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        void ClearCommandHandle(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearCloseSimHandle", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearCloseSimHandleResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearCloseSimHandleCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        string ClearCloseSimHandle(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/DisconnectClient", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/DisconnectClientResponse")]
        int DisconnectClient();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/UpdateUnitOfWork", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/UpdateUnitOfWorkResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(CommandFault), Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/UpdateUnitOfWorkCommandFaultFault", Name="CommandFault", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.8.2/CommandFault")]
        int UpdateUnitOfWork(UnitOfWorkMsg work);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/UpdateUndoRedo", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/UpdateUndoRedoResponse")]
        int UpdateUndoRedo(UnitOfWorkMsg work);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CreateLibrary", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CreateLibraryResponse")]
        int CreateLibrary(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ImportLibrary", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ImportLibraryResponse")]
        int ImportLibrary(string importLibraryName, System.IO.MemoryStream libraryDataStream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CheckAndImportLibrary", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CheckAndImportLibraryResponse")]
        string CheckAndImportLibrary(string importLibraryName, System.IO.MemoryStream libraryDataStream, bool canForceImport);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ExportLibrary", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ExportLibraryResponse")]
        int ExportLibrary(string libName, string exportFormat);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ListVariableTypes", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ListVariableTypesResponse")]
        int ListVariableTypes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetVariableTypes", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetVariableTypesResponse")]
        AvailableVariableTypesMsg GetVariableTypes(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ListUomSlatesInfo", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ListUomSlatesInfoResponse")]
        int ListUomSlatesInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetUomSlatesInfo", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetUomSlatesInfoResponse")]
        AvailableSlatesMsg GetUomSlatesInfo(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/UomSlate", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/UomSlateResponse")]
        int UomSlate(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetUomSlate", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetUomSlateResponse")]
        SlateMsg GetUomSlate(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ListRoleInfo", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ListRoleInfoResponse")]
        int ListRoleInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetRoleInfo", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetRoleInfoResponse")]
        AvailableRolesMsg GetRoleInfo(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CreateUserRole", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CreateUserRoleResponse")]
        int CreateUserRole(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetRole", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetRoleResponse")]
        RoleMsg GetRole(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/Ping", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/PingResponse")]
        string Ping(string p);
        
        // RequestDirectAccess goes over the wire synchronously (the same message as the Task-based
        // operation), since Mono's WCF does no Task-based operations; SimSessionClient runs it on a task.
        [System.ServiceModel.OperationContractAttribute(Name="RequestDirectAccess", Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/RequestDirectAccess", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/RequestDirectAccessResponse")]
        string RequestDirectAccessOnWire(string p);

        System.Threading.Tasks.Task<string> RequestDirectAccess(string p);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/Diagnostics", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/DiagnosticsResponse")]
        string Diagnostics(string options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CopyRecords", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CopyRecordsResponse")]
        int CopyRecords(UnitOfWorkMsg work);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCopyRecordsMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCopyRecordsMsgResponse")]
        CopyRecordsMsg GetCopyRecordsMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CopySimObject", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CopySimObjectResponse")]
        int CopySimObject(UnitOfWorkMsg work);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCopySimObjectHandle", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCopySimObjectHandleResponse")]
        int GetCopySimObjectHandle(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/PasteSimObject", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/PasteSimObjectResponse")]
        int PasteSimObject(UnitOfWorkMsg work);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/PasteRecords", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/PasteRecordsResponse")]
        int PasteRecords(UnitOfWorkMsg work);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/LoadHelp", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/LoadHelpResponse")]
        int LoadHelp(string libraryName, string modelName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/SaveHelp", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/SaveHelpResponse")]
        int SaveHelp(string libraryName, string modelName, int version, byte[] helpContent, UnitOfWorkMsg work);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetLoadHelpMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetLoadHelpMsgResponse")]
        LoadHelpMsg GetLoadHelpMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetSaveHelpMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetSaveHelpMsgResponse")]
        SaveHelpMsg GetSaveHelpMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CreateEntities", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CreateEntitiesResponse")]
        ArchestrAResult CreateEntities(out System.Guid operationId, string securityToken, CreateEntityData[] entityData, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/DeleteEntities", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/DeleteEntitiesResponse")]
        ArchestrAResult DeleteEntities(out System.Guid operationId, string securityToken, DeleteEntityData[] entityData, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/OpenEntityData", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/OpenEntityDataResponse")]
        ArchestrAResult OpenEntityData(out System.Guid queryId, string securityToken, SourceHandle[] handles, string[] desiredProperties, EntityDataFormat desiredDataFormat, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/RenameEntities", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/RenameEntitiesResponse")]
        ArchestrAResult RenameEntities(out System.Guid operationId, string securityToken, RenameEntityData[] entityData, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/DuplicateEntities", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/DuplicateEntitiesResponse")]
        ArchestrAResult DuplicateEntities(out System.Guid operationId, string securityToken, DuplicateEntityData[] entityData, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCreateEntitiesDetail", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetCreateEntitiesDetailResponse")]
        ArchestrAResult GetCreateEntitiesDetail(out CreateEntityStatus status, System.Guid operationId, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetDeleteEntitiesDetail", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetDeleteEntitiesDetailResponse")]
        ArchestrAResult GetDeleteEntitiesDetail(out DeleteEntityStatus status, System.Guid operationId, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetEntityData", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetEntityDataResponse")]
        ArchestrAResult GetEntityData(out EntityData data, string securityToken, System.Guid queryId, int skip, int take, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetRenameEntitiesDetail", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetRenameEntitiesDetailResponse")]
        ArchestrAResult GetRenameEntitiesDetail(out RenameEntityStatus status, System.Guid operationId, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetDuplicateEntitiesDetail", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetDuplicateEntitiesDetailResponse")]
        ArchestrAResult GetDuplicateEntitiesDetail(out DuplicateEntityStatus status, System.Guid operationId, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/SetEntityData", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/SetEntityDataResponse")]
        ArchestrAResult SetEntityData(out System.Guid operationId, string securityToken, EntityData[] entityData, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ExportSimObject", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ExportSimObjectResponse")]
        int ExportSimObject(string ownerName, string ownerType, long objectId, string objectType, System.Collections.Generic.Dictionary<string, string> options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetExportSimObjectMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetExportSimObjectMsgResponse")]
        ExportSimObjectMsg GetExportSimObjectMsg(int cmdHandle);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ImportSimObject", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ImportSimObjectResponse")]
        int ImportSimObject(string ownerName, string ownerType, string objectType, long objectId, System.IO.MemoryStream stream);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetImportSimObjectMsg", ReplyAction="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetImportSimObjectMsgResponse")]
        ImportSimObjectMsg GetImportSimObjectMsg(int cmdHandle);
    }
}
