/*
 * Declares the operations of the session service contract; the entity operations make up the other
 * part of this partial interface. Most operations start work and return an int command handle.
 * GetCmdStatus and the Get...Msg operations take that handle, and the Clear... operations take one
 * to release it. Simulation, library and object data travel as MemoryStream or byte array
 * arguments. Operations that can report a typed failure declare CommandFault, or GroupCommandFault
 * for the batch lookup.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace NextGenServices.Contract.ISimSessionService
{
    /// <summary>
    /// The simulation session service. Most operations start a command and return its handle; the
    /// client polls GetCmdStatus and fetches the result with the matching Get...Msg operation.
    /// WCF derives each action from the namespace, the contract name and the operation name
    /// (".../1.0.46.9/ISimSession/Ping"), which are the actions the client proxy sends. Fault actions
    /// are spelled out because Mono's WCF derives them without the "/" after the namespace.
    /// </summary>
    [ServiceContract(Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9")]
    public partial interface ISimSession
    {
        /// <summary>
        /// Returns its message directly rather than a handle. Each fault action is the namespace,
        /// the contract and operation names, then the fault type name plus "Fault", as in
        /// CheckCallbackMsg + CommandFault + Fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/CheckCallbackMsgCommandFaultFault")]
        UnitOfWorkMsg CheckCallbackMsg();

        [OperationContract]
        int CloseSim(SimulationMsg simulation);

        [OperationContract]
        int ExportSim(string simName, string exportFormat);

        /// <summary>
        /// A unit of work is addressed either by a string key or by a space plus top-object and
        /// object ids; the Release operations take the same two forms.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorkNameCommandFaultFault")]
        int FetchUnitOfWorkName(string key);

        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorkHandleCommandFaultFault")]
        int FetchUnitOfWorkHandle(string space, long topObjectId, long objectId);

        /// <summary>
        /// Takes a request message and returns a list of ints rather than one handle.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/FetchUnitOfWorksCommandFaultFault")]
        List<int> FetchUnitOfWorks(FetchUnitOfWorkRequest request);

        /// <summary>
        /// The Get...Msg operations take the int handle returned by the operation that started the
        /// work.
        /// </summary>
        [OperationContract]
        ImportSimulationMsg GetImportSimulationMsg(int cmdHandle);

        [OperationContract]
        ImportLibraryMsg GetImportLibraryMsg(int cmdHandle);

        [OperationContract]
        ExportLibraryMsg GetExportLibraryMsg(int cmdHandle);

        /// <summary>
        /// The whole simulation is sent as a MemoryStream argument in the request.
        /// </summary>
        [OperationContract]
        int ImportSim(string importSimName, string creator, MemoryStream simDataStream);

        /// <summary>
        /// Takes a handle from any of the int-returning operations.
        /// </summary>
        [OperationContract]
        StatusMsg GetCmdStatus(int cmdHandle);

        [OperationContract]
        CopySimulationMsg GetCopySimulationMsg(int cmdHandle);

        [OperationContract]
        ExportSimulationMsg GetExportSimulationMsg(int cmdHandle);

        [OperationContract]
        MoveSimulationMsg GetMoveSimulationMsg(int cmdHandle);

        [OperationContract]
        ServerInfoMsg GetServerInfo();

        [OperationContract]
        ThermoInfoMsg GetThermoServerVersion();

        [OperationContract]
        string GetLicenseExpiryData();

        [OperationContract]
        string GetVariablesForSpecSet(string simName, int specSet);

        [OperationContract]
        SimulationMsg GetSim(string name);

        /// <summary>
        /// Unlike GetSim, which looks up by name, this takes a command handle and can fail with a
        /// CommandFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetSimHandleCommandFaultFault")]
        SimulationMsg GetSimHandle(int cmdHandle);

        /// <summary>
        /// Looks up many handles in one call and returns a dictionary keyed by handle; its fault
        /// type is GroupCommandFault, not CommandFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GroupCommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/GetUnitOfWorkMsgGroupCommandFaultFault")]
        Dictionary<int, UnitOfWorkWithStatusMessage> GetUnitOfWorkMsg(int[] unitOfWorkHandles);

        [OperationContract]
        int MoveSim(string oldName, string newName);

        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ReleaseUnitOfWorkNameCommandFaultFault")]
        int ReleaseUnitOfWorkName(string key);

        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ReleaseUnitOfWorkHandleCommandFaultFault")]
        int ReleaseUnitOfWorkHandle(string space, long topObjectId, long objectId);

        /// <summary>
        /// Returns nothing, while ClearSimHandle and ClearCloseSimHandle return a string.
        /// </summary>
        [OperationContract]
        void ClearUnitOfWorkResults(int cmdHandle);

        /// <summary>
        /// A plain count, not a command handle.
        /// </summary>
        [OperationContract]
        int GetInProgressCommandCount();

        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearSimHandleCommandFaultFault")]
        string ClearSimHandle(int cmdHandle);

        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearCommandHandleCommandFaultFault")]
        void ClearCommandHandle(int cmdHandle);

        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/ClearCloseSimHandleCommandFaultFault")]
        string ClearCloseSimHandle(int cmdHandle);

        [OperationContract]
        int DisconnectClient();

        /// <summary>
        /// This declares a CommandFault; UpdateUndoRedo, which takes the same message, declares
        /// none.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommandFault), Action = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.46.9/ISimSession/UpdateUnitOfWorkCommandFaultFault")]
        int UpdateUnitOfWork(UnitOfWorkMsg work);

        [OperationContract]
        int UpdateUndoRedo(UnitOfWorkMsg work);

        [OperationContract]
        int CreateLibrary(string name);

        [OperationContract]
        int ImportLibrary(string importLibraryName, MemoryStream libraryDataStream);

        /// <summary>
        /// Returns a string directly instead of a handle; canForceImport is passed on to the
        /// service.
        /// </summary>
        [OperationContract]
        string CheckAndImportLibrary(string importLibraryName, MemoryStream libraryDataStream, bool canForceImport);

        [OperationContract]
        int ExportLibrary(string libName, string exportFormat);

        [OperationContract]
        int ListVariableTypes();

        [OperationContract]
        AvailableVariableTypesMsg GetVariableTypes(int cmdHandle);

        [OperationContract]
        int ListUomSlatesInfo();

        [OperationContract]
        AvailableSlatesMsg GetUomSlatesInfo(int cmdHandle);

        [OperationContract]
        int UomSlate(string name);

        [OperationContract]
        SlateMsg GetUomSlate(int cmdHandle);

        [OperationContract]
        int ListRoleInfo();

        [OperationContract]
        AvailableRolesMsg GetRoleInfo(int cmdHandle);

        [OperationContract]
        int CreateUserRole(string name);

        [OperationContract]
        RoleMsg GetRole(int cmdHandle);

        [OperationContract]
        string Ping(string p);

        // Synchronous on the wire (the same message as a Task-based operation): Mono's WCF does no
        // Task-based operations.
        [OperationContract]
        string RequestDirectAccess(string p);

        /// <summary>
        /// The options go in as one string, and the result comes back as a string.
        /// </summary>
        [OperationContract]
        string Diagnostics(string options);

        [OperationContract]
        int CopyRecords(UnitOfWorkMsg work);

        [OperationContract]
        CopyRecordsMsg GetCopyRecordsMsg(int cmdHandle);

        [OperationContract]
        int CopySimObject(UnitOfWorkMsg work);

        /// <summary>
        /// Reads an int from a command handle, not a message.
        /// </summary>
        [OperationContract]
        int GetCopySimObjectHandle(int cmdHandle);

        [OperationContract]
        int PasteSimObject(UnitOfWorkMsg work);

        [OperationContract]
        int PasteRecords(UnitOfWorkMsg work);

        [OperationContract]
        int LoadHelp(string libraryName, string modelName);

        /// <summary>
        /// The help content travels as a byte array together with its version and a unit of work.
        /// </summary>
        [OperationContract]
        int SaveHelp(string libraryName, string modelName, int version, byte[] helpContent, UnitOfWorkMsg work);

        [OperationContract]
        LoadHelpMsg GetLoadHelpMsg(int cmdHandle);

        [OperationContract]
        SaveHelpMsg GetSaveHelpMsg(int cmdHandle);

        /// <summary>
        /// Options are given as a string dictionary; the result is read through
        /// GetExportSimObjectMsg.
        /// </summary>
        [OperationContract]
        int ExportSimObject(string ownerName, string ownerType, long objectId, string objectType, Dictionary<string, string> options);

        [OperationContract]
        ExportSimObjectMsg GetExportSimObjectMsg(int cmdHandle);

        /// <summary>
        /// objectType and objectId are in the opposite order from ExportSimObject, so positional
        /// callers must follow each signature.
        /// </summary>
        [OperationContract]
        int ImportSimObject(string ownerName, string ownerType, string objectType, long objectId, MemoryStream stream);

        [OperationContract]
        ImportSimObjectMsg GetImportSimObjectMsg(int cmdHandle);
    }
}
