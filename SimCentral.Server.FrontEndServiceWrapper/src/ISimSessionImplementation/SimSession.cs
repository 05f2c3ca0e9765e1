/*
 * Hosts the simulation-session service contract as a per-session service. Each client session gets
 * its own instance, which creates one front-end session object and forwards every contract call to
 * it with unchanged arguments and results. The calls cover simulations and libraries (import,
 * export, move, close), unit-of-work handles, help, roles, unit slates and variable types, and
 * entity create, delete, rename, duplicate and query. Many of them pair a call returning an int
 * with Get…Msg or Clear… calls that take an int cmdHandle. The wrapper keeps no record of those
 * handles or of the Guid operation and query ids; it only owns the delegate's lifetime through
 * Dispose.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IConfig.NuGet;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;

namespace SimCentral.Server.FrontEndServiceWrapper.ISimSessionImplementation
{
	/// <summary>
	/// PerSession makes the service host create one instance per client session, so sessions never
	/// share a front-end delegate. IgnoreExtensionDataObject makes serialization drop unknown data
	/// members instead of round-tripping them. Name and Namespace fix the service's published
	/// identity, so changing them changes the contract clients see.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IgnoreExtensionDataObject = true, Name = "SimSession", Namespace = "http://vendor.example/NextGen-Sim/1.0.38.9/SimSession")]
	public class SimSession : ISimSession, IDisposable
	{
	    /// <summary>
	    /// The field is typed as the service interface itself. Every call below goes to this one
	    /// object, which is created with the instance and released in Dispose.
	    /// </summary>
	    private readonly ISimSession simSession;

		public SimSession()
        {
            // The name is qualified as FrontEnd.SimSession because a bare SimSession here resolves
            // to this wrapper class, and constructing that would recurse without end.
            simSession = new FrontEnd.SimSession();
        }

        public UnitOfWorkMsg CheckCallbackMsg()
        {
            return simSession.CheckCallbackMsg();
        }

        public void ClearUnitOfWorkResults(int cmdHandle)
        {
            simSession.ClearUnitOfWorkResults(cmdHandle);
        }

        public int CloseSim(SimulationMsg simulation)
        {
            return simSession.CloseSim(simulation);
        }

        public CopyRecordsMsg GetCopyRecordsMsg(int cmdHandle)
        {
            return simSession.GetCopyRecordsMsg(cmdHandle);
        }

        public int CopySimObject(UnitOfWorkMsg work)
        {
            return simSession.CopySimObject(work);
        }

        public int CreateLibrary(string name)
        {
            return simSession.CreateLibrary(name);
        }

        public int CreateUserRole(string name)
        {
            return simSession.CreateUserRole(name);
        }

        public int DisconnectClient()
        {
            return simSession.DisconnectClient();
        }

        /// <summary>
        /// Dispose runs the cleanup with disposing set to true. SuppressFinalize then tells the
        /// runtime not to run a finalizer for this object, which matters only if a subclass
        /// declares one.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This is protected virtual so a subclass can extend the cleanup. With disposing false, as
        /// on a finalizer path, the delegate is left alone because it may already have been
        /// finalized. The cast to IDisposable is needed because the field's declared type is the
        /// service interface.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && simSession != null)
            {
                ((IDisposable)simSession).Dispose();
            }
        }

        public int ExportLibrary(string libName, string exportFormat)
        {
            return simSession.ExportLibrary(libName, exportFormat);
        }

        public int ExportSim(string simName, string exportFormat)
        {
            return simSession.ExportSim(simName, exportFormat);
        }

        /// <summary>
        /// options defaults to null and is forwarded as it stands, so a caller that omits it hands
        /// null to the front end. The default applies only to calls compiled against this class,
        /// not to calls made through the interface.
        /// </summary>
        public int ExportSimObject(string ownerName, string ownerType, long objectId, string objectType, Dictionary<string, string> options = null)
        {
            return simSession.ExportSimObject(ownerName, ownerType, objectId, objectType, options);
        }

        public ExportSimObjectMsg GetExportSimObjectMsg(int cmdHandle)
        {
            return simSession.GetExportSimObjectMsg(cmdHandle);
        }

        /// <summary>
        /// FetchUnitOfWorkHandle/ReleaseUnitOfWorkHandle and
        /// FetchUnitOfWorkName/ReleaseUnitOfWorkName take matching arguments. The wrapper keeps no
        /// count, so matching each fetch with a release is up to the caller and the front end.
        /// </summary>
        public int FetchUnitOfWorkHandle(string space, long topObjectId, long objectId)
        {
            return simSession.FetchUnitOfWorkHandle(space, topObjectId, objectId);
        }

        public int FetchUnitOfWorkName(string key)
        {
            return simSession.FetchUnitOfWorkName(key);
        }

        public List<int> FetchUnitOfWorks(FetchUnitOfWorkRequest request)
        {
            return simSession.FetchUnitOfWorks(request);
        }

        /// <summary>
        /// Any cmdHandle is resolved by the front end. The wrapper does not check that the handle
        /// came from an earlier call on this instance.
        /// </summary>
        public StatusMsg GetCmdStatus(int cmdHandle)
        {
            return simSession.GetCmdStatus(cmdHandle);
        }

        public int GetCopySimObjectHandle(int cmdHandle)
        {
            return simSession.GetCopySimObjectHandle(cmdHandle);
        }

        public CopySimulationMsg GetCopySimulationMsg(int cmdHandle)
        {
            return simSession.GetCopySimulationMsg(cmdHandle);
        }

        public ExportLibraryMsg GetExportLibraryMsg(int cmdHandle)
        {
            return simSession.GetExportLibraryMsg(cmdHandle);
        }

        public ExportSimulationMsg GetExportSimulationMsg(int cmdHandle)
        {
            return simSession.GetExportSimulationMsg(cmdHandle);
        }

        public ImportLibraryMsg GetImportLibraryMsg(int cmdHandle)
        {
            return simSession.GetImportLibraryMsg(cmdHandle);
        }

        public ImportSimulationMsg GetImportSimulationMsg(int cmdHandle)
        {
            return simSession.GetImportSimulationMsg(cmdHandle);
        }

        public LoadHelpMsg GetLoadHelpMsg(int cmdHandle)
        {
            return simSession.GetLoadHelpMsg(cmdHandle);
        }

        public MoveSimulationMsg GetMoveSimulationMsg(int cmdHandle)
        {
            return simSession.GetMoveSimulationMsg(cmdHandle);
        }

        public RoleMsg GetRole(int cmdHandle)
        {
            return simSession.GetRole(cmdHandle);
        }

        public AvailableRolesMsg GetRoleInfo(int cmdHandle)
        {
            return simSession.GetRoleInfo(cmdHandle);
        }

        public SaveHelpMsg GetSaveHelpMsg(int cmdHandle)
        {
            return simSession.GetSaveHelpMsg(cmdHandle);
        }

        public ServerInfoMsg GetServerInfo()
        {
            return simSession.GetServerInfo();
        }

        public string GetLicenseExpiryData()
        {
            return simSession.GetLicenseExpiryData();
        }

        public string GetVariablesForSpecSet(string simName, int specSet)
        {
            return simSession.GetVariablesForSpecSet(simName, specSet);
        }

        public SimulationMsg GetSim(string name)
        {
            return simSession.GetSim(name);
        }

        public SimulationMsg GetSimHandle(int cmdHandle)
        {
            return simSession.GetSimHandle(cmdHandle);
        }

        public ThermoInfoMsg GetThermoServerVersion()
        {
            return simSession.GetThermoServerVersion();
        }

        /// <summary>
        /// The array is passed through unchanged, so null or duplicate entries reach the front end
        /// as given. The resulting dictionary is returned here without being copied or filtered.
        /// </summary>
        public Dictionary<int, UnitOfWorkWithStatusMessage> GetUnitOfWorkMsg(int[] unitOfWorkHandles)
        {
            return simSession.GetUnitOfWorkMsg(unitOfWorkHandles);
        }

        public SlateMsg GetUomSlate(int cmdHandle)
        {
            return simSession.GetUomSlate(cmdHandle);
        }

        public AvailableSlatesMsg GetUomSlatesInfo(int cmdHandle)
        {
            return simSession.GetUomSlatesInfo(cmdHandle);
        }

        public AvailableVariableTypesMsg GetVariableTypes(int cmdHandle)
        {
            return simSession.GetVariableTypes(cmdHandle);
        }

        /// <summary>
        /// MemoryStream arguments here and in ImportLibrary, ImportSim and ImportSimObject are
        /// handed over as they are. The wrapper neither reads, rewinds nor disposes them, so the
        /// stream's position and lifetime are whatever the front end leaves.
        /// </summary>
        public string CheckAndImportLibrary(string importLibraryName, MemoryStream libraryDataStream, bool canForceImport)
        {
            return simSession.CheckAndImportLibrary(importLibraryName, libraryDataStream, canForceImport);
        }

        public int ImportLibrary(string importLibraryName, MemoryStream libraryDataStream)
        {
            return simSession.ImportLibrary(importLibraryName, libraryDataStream);
        }

        public int ImportSim(string importSimName, string creator, MemoryStream simDataStream)
        {
            return simSession.ImportSim(importSimName, creator, simDataStream);
        }

        public int ListRoleInfo()
        {
            return simSession.ListRoleInfo();
        }

        public int ListUomSlatesInfo()
        {
            return simSession.ListUomSlatesInfo();
        }

        public int ListVariableTypes()
        {
            return simSession.ListVariableTypes();
        }

        public int LoadHelp(string libraryName, string modelName)
        {
            return simSession.LoadHelp(libraryName, modelName);
        }

        public int MoveSim(string oldName, string newName)
        {
            return simSession.MoveSim(oldName, newName);
        }

        public int PasteSimObject(UnitOfWorkMsg work)
        {
            return simSession.PasteSimObject(work);
        }

        public int PasteRecords(UnitOfWorkMsg work)
        {
            return simSession.PasteRecords(work);
        }

        /// <summary>
        /// Ping has no local logic, so its reply depends entirely on the front-end session.
        /// </summary>
        public string Ping(string p)
        {
            return simSession.Ping(p);
        }

        /// <summary>
        /// The front end's answer, waited for: the operation is synchronous on the wire, since Mono's
        /// WCF does no Task-based operations. The string is returned unchanged.
        /// </summary>
        public string RequestDirectAccess(string request)
        {
            var s = simSession.RequestDirectAccess(request);
            return s;
        }

        public string Diagnostics(string options)
        {
            return simSession.Diagnostics(options);
        }

        public int CopyRecords(UnitOfWorkMsg work)
        {
            return simSession.CopyRecords(work);
        }

        public int ReleaseUnitOfWorkHandle(string space, long topObjectId, long objectId)
        {
            return simSession.ReleaseUnitOfWorkHandle(space, topObjectId, objectId);
        }

        public int ReleaseUnitOfWorkName(string key)
        {
            return simSession.ReleaseUnitOfWorkName(key);
        }

        /// <summary>
        /// helpContent and work are forwarded without any length or null check, so an empty or null
        /// array reaches the front end unchanged.
        /// </summary>
        public int SaveHelp(string libraryName, string modelName, int version, byte[] helpContent, UnitOfWorkMsg work)
        {
            return simSession.SaveHelp(libraryName, modelName, version, helpContent, work);
        }

        public int UomSlate(string name)
        {
            return simSession.UomSlate(name);
        }

        public int UpdateUndoRedo(UnitOfWorkMsg work)
        {
            return simSession.UpdateUndoRedo(work);
        }

        public int UpdateUnitOfWork(UnitOfWorkMsg work)
        {
            return simSession.UpdateUnitOfWork(work);
        }

        public int GetInProgressCommandCount()
        {
            return simSession.GetInProgressCommandCount();
        }

        /// <summary>
        /// ClearSimHandle, ClearCommandHandle and ClearCloseSimHandle only forward the handle, and
        /// the front end decides what an unknown or already-cleared handle means. Of the three,
        /// only ClearCommandHandle returns nothing.
        /// </summary>
        public string ClearSimHandle(int cmdHandle)
        {
            return simSession.ClearSimHandle(cmdHandle);
        }

        public void ClearCommandHandle(int cmdHandle)
        {
            simSession.ClearCommandHandle(cmdHandle);
        }

        public string ClearCloseSimHandle(int cmdHandle)
        {
            return simSession.ClearCloseSimHandle(cmdHandle);
        }

        public int ImportSimObject(string ownerName, string ownerType, string objectType, long objectId, MemoryStream stream)
        {
            return simSession.ImportSimObject(ownerName, ownerType, objectType, objectId, stream);
        }

        public ImportSimObjectMsg GetImportSimObjectMsg(int cmdHandle)
        {
            return simSession.GetImportSimObjectMsg(cmdHandle);
        }

        /// <summary>
        /// Each entity mutation yields an out Guid operationId, which the matching
        /// Get…EntitiesDetail method later takes together with a locale. The delegate assigns the
        /// Guid because the out argument is passed straight through.
        /// </summary>
        public ArchestrAResult CreateEntities(string securityToken, CreateEntityDataCollection entityData, string locale, out Guid operationId)
        {
            return simSession.CreateEntities(securityToken, entityData, locale, out operationId);
        }

        public ArchestrAResult DeleteEntities(string securityToken, DeleteEntityDataCollection entityData, string locale, out Guid operationId)
        {
            return simSession.DeleteEntities(securityToken, entityData, locale, out operationId);
        }

        /// <summary>
        /// The out queryId is what GetEntityData takes along with skip and take. Those two are
        /// forwarded untouched, so any range checking happens in the front end.
        /// </summary>
        public ArchestrAResult OpenEntityData(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale, out Guid queryId)
        {
            return simSession.OpenEntityData(securityToken, handles, desiredProperties, desiredDataFormat, locale, out queryId);
        }

        public ArchestrAResult RenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, out Guid operationId)
        {
            return simSession.RenameEntities(securityToken, entityData, locale, out operationId);
        }

        public ArchestrAResult DuplicateEntities(string securityToken, DuplicateEntityDataCollection entityData, string locale, out Guid operationId)
        {
            return simSession.DuplicateEntities(securityToken, entityData, locale, out operationId);
        }

        public ArchestrAResult GetCreateEntitiesDetail(Guid operationId, string locale, out CreateEntityStatus status)
        {
            return simSession.GetCreateEntitiesDetail(operationId, locale, out status);

        }

        public ArchestrAResult GetDeleteEntitiesDetail(Guid operationId, string locale, out DeleteEntityStatus status)
        {
            return simSession.GetDeleteEntitiesDetail(operationId, locale, out status);
        }

        public ArchestrAResult GetEntityData(string securityToken, Guid queryId, int skip, int take, string locale, out EntityData data)
        {
            return simSession.GetEntityData(securityToken, queryId, skip, take, locale, out data);
        }

        public ArchestrAResult GetRenameEntitiesDetail(Guid operationId, string locale, out RenameEntityStatus status)
        {
            return simSession.GetRenameEntitiesDetail(operationId, locale, out status);
        }

        public ArchestrAResult GetDuplicateEntitiesDetail(Guid operationId, string locale, out DuplicateEntityStatus status)
        {
            return simSession.GetDuplicateEntitiesDetail(operationId, locale, out status);
        }

        /// <summary>
        /// Unlike the other entity calls, the out operationId comes first here. The arguments are
        /// forwarded in this same order, matching the front end's signature.
        /// </summary>
        public ArchestrAResult SetEntityData(out Guid operationId, string securityToken, EntityDataCollection entityData, string locale)
        {
            return simSession.SetEntityData(out operationId, securityToken, entityData, locale);
        }
    }
}
