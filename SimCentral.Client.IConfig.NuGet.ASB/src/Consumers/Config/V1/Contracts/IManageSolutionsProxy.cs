/*
 * Declares the client-side calls that start backups and restores of solutions and then track or
 * cancel them. Each operation comes in three forms: a blocking call that returns an
 * ArchestrAResult with its data in out parameters, and a Begin/End pair following the IAsyncResult
 * pattern, where those out parameters move to the End method. Backup and Restore hand back an
 * operation id Guid, which is what the summary, detail and cancel methods take. Only the calls
 * that start or cancel work take a security token.
 */
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    /// <summary>
    /// Extends IArchestrAServiceProxy, so an implementation must also supply that base contract's
    /// members.
    /// </summary>
    public interface IManageSolutionsProxy : IArchestrAServiceProxy
    {
        /// <summary>
        /// The outcome is reported only through the returned ArchestrAResult; there is no out data.
        /// </summary>
        ArchestrAResult CancelOperation(string securityToken,
                                        System.Guid operationId,
                                        string locale);
        System.IAsyncResult BeginCancelOperation(string securityToken,
                                                 System.Guid operationId,
                                                 string locale,
                                                 System.AsyncCallback callback,
                                                 object asyncState);
        /// <summary>
        /// Pass the IAsyncResult returned by BeginCancelOperation to collect the outcome of that
        /// call.
        /// </summary>
        ArchestrAResult EndCancelOperation(System.IAsyncResult result);

        /// <summary>
        /// Unlike cancellation, this status query takes no security token.
        /// </summary>
        ArchestrAResult GetOperationSummary(System.Guid operationId,
                                            string locale,
                                            out OperationSummary status);
        System.IAsyncResult BeginGetOperationSummary(System.Guid operationId,
                                                     string locale,
                                                     System.AsyncCallback callback,
                                                     object asyncState);
        /// <summary>
        /// The OperationSummary is delivered here rather than from the Begin call, because an
        /// asynchronous result exists only once the call completes.
        /// </summary>
        ArchestrAResult EndGetOperationSummary(System.IAsyncResult result,
                                               out OperationSummary status);

        #region Backup

        /// <summary>
        /// filePath names the backup file and options carries extra settings as named values; the
        /// returned operationId is the handle for later status and cancel calls.
        /// </summary>
        ArchestrAResult Backup(string securityToken,
                               string filePath,
                               NamedValueCollection options,
                               string locale,
                               out System.Guid operationId);
        System.IAsyncResult BeginBackup(string securityToken,
                                        string filePath,
                                        NamedValueCollection options,
                                        string locale,
                                        System.AsyncCallback callback,
                                        object asyncState);
        /// <summary>
        /// The operationId becomes available only here, after the started backup call has
        /// completed.
        /// </summary>
        ArchestrAResult EndBackup(System.IAsyncResult result,
                                  out System.Guid operationId);
        #endregion

        #region Restore
        /// <summary>
        /// Takes the same inputs as Backup and also yields an operationId for later tracking.
        /// </summary>
        ArchestrAResult Restore(string securityToken,
                                string filePath,
                                NamedValueCollection options,
                                string locale,
                                out System.Guid operationId);
        System.IAsyncResult BeginRestore(string securityToken,
                                         string filePath,
                                         NamedValueCollection options,
                                         string locale,
                                         System.AsyncCallback callback,
                                         object asyncState);
        ArchestrAResult EndRestore(System.IAsyncResult result,
                                   out System.Guid operationId);
        #endregion

        #region Backup

        /// <summary>
        /// Returns backup-specific status as a BackupStatus for an id obtained from Backup.
        /// </summary>
        ArchestrAResult GetBackupDetails(System.Guid operationId,
                                         string locale,
                                         out BackupStatus status);
        System.IAsyncResult BeginGetBackupDetails(System.Guid operationId,
                                                  string locale,
                                                  System.AsyncCallback callback,
                                                  object asyncState);
        ArchestrAResult EndGetBackupDetails(System.IAsyncResult result,
                                            out BackupStatus status);
        #endregion

        #region Restore
        /// <summary>
        /// Returns restore-specific status as a RestoreStatus for an id obtained from Restore.
        /// </summary>
        ArchestrAResult GetRestoreDetails(System.Guid operationId,
                                          string locale,
                                          out RestoreStatus status);
        System.IAsyncResult BeginGetRestoreDetails(System.Guid operationId,
                                                   string locale,
                                                   System.AsyncCallback callback,
                                                   object asyncState);
        ArchestrAResult EndGetRestoreDetails(System.IAsyncResult result,
                                             out RestoreStatus status);
        #endregion
    }
}
