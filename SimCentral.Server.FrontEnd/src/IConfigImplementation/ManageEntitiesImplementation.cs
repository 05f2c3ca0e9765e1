/*
 * Turns IConfig entity requests (create, delete, duplicate, rename) into commands and queues them
 * on a task starter. The first element of a request can carry a simulation marker string, which
 * selects a simulation-level command built by the command factory. Otherwise the last element's
 * Name or source id picks a registered entity action, and that action builds the command.
 * AddCommand stores each command in two dictionaries shared with the caller: one maps command id
 * to command, the other maps the operation GUID to the command id. The Get*Detail queries use that
 * chain to report a command's state, and operations the server does not offer return an error
 * result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.FrontEnd.Commands;
using SimCentral.Server.FrontEnd.Commands.Utilities;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Services.Config.V1.Common;
using SimCentral.Server.Shared;
using V3 = SimCentral.Server.IConfig.NuGet.ASB.Base.V3;

namespace SimCentral.Server.FrontEnd.IConfigImplementation
{
    /// <summary>
    /// Manage entities implementation
    /// </summary>
    public class ManageEntitiesImplementation : ManageEntitiesImplementationBase<ManageEntitiesImplementation>
    {
        #region Data

        /// <summary>
        /// Keyed by each name of RelatedType. The key is matched ordinally against
        /// CreateEntityData.Name.
        /// </summary>
        private readonly Dictionary<string, EntityCommand> entityCommands;
        /// <summary>
        /// Keyed by each action's RelatedSourceId; delete and duplicate requests look up the
        /// handle's SourceId cast to int here.
        /// </summary>
        private readonly Dictionary<int, EntityCommand> entitySourceCommands;
        /// <summary>
        /// Handed to each command's Queue call in AddCommand.
        /// </summary>
        private readonly ITaskStarter taskStarter;
        /// <summary>
        /// Shared with the caller and keyed by command Id; the detail queries read commands back
        /// from it.
        /// </summary>
        private readonly ConcurrentDictionary<int, ICommand> commands;
        /// <summary>
        /// Maps the operation GUID given to the client onto a command Id in commands, giving the
        /// two-step lookup used by every Get*Detail method.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, int> commandsMapping;

        #endregion Data

        #region Properties

        /// <summary>
        /// Gets or sets the command factory.
        /// </summary>
        public ICommandFactory CommandCreator { get; set; }

        /// <summary>
        /// Gets or sets the session detail.
        /// </summary>
        public SessionDetail SessionDetail { get; set; }

        #endregion Properties

        #region Events

        /// <summary>
        /// Occurs when a command has been added and queued.
        /// </summary>
        public event Action<ICommand> CommandCreated;

        #endregion Events

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntitiesImplementation" /> class.
        /// </summary>
        public ManageEntitiesImplementation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageEntitiesImplementation" /> class.
        /// </summary>
        /// <param name="simSessionTaskStarter">The sim session task starter.</param>
        /// <param name="simSessionCommands">The sim session commands.</param>
        /// <param name="commandsMappingWithIConfig">The commands mapping with i configuration.</param>
        /// <param name="simSessionCommandFactory">The sim session command factory.</param>
        /// <param name="entityActions">The entity actions.</param>
        public ManageEntitiesImplementation(
            ITaskStarter simSessionTaskStarter,
            ConcurrentDictionary<int, ICommand> simSessionCommands,
            ConcurrentDictionary<Guid, int> commandsMappingWithIConfig,
            ICommandFactory simSessionCommandFactory,
            IEnumerable<IEntityActions> entityActions)
        {
            // Only this constructor sets the fields and the two lookup tables; the request methods
            // below use them.
            this.taskStarter = simSessionTaskStarter;
            // The dictionaries are stored by reference, so commands added here are visible to
            // whoever passed them in, and entries that code adds or removes are seen here.
            this.commands = simSessionCommands;
            this.CommandCreator = simSessionCommandFactory;
            this.commandsMapping = commandsMappingWithIConfig;

            this.entityCommands = new Dictionary<string, EntityCommand>();
            this.entitySourceCommands = new Dictionary<int, EntityCommand>();
            // Each action is wrapped once, and the same EntityCommand instance is shared by all of
            // its name keys and its source-id key.
            foreach (var entity in entityActions)
            {
                // Create requests are matched on the element's Name. An item type with other names
                // (aliases) prints as any one of them, so the action is registered under each.
                EntityCommand command = new EntityCommand(entity, entity.RelatedType.ToString());
                // Enum.GetNames returns every declared name, aliases included; each one is parsed
                // back and compared to RelatedType. If two names share the action's value, both
                // names become keys for the same command.
                foreach (string typeName in Enum.GetNames(typeof(SimObject.ItemTypes)).Where(n => Enum.Parse(typeof(SimObject.ItemTypes), n).Equals(entity.RelatedType)))
                {
                    // The indexer overwrites instead of throwing, so a later action with the same
                    // type name replaces an earlier one.
                    this.entityCommands[typeName] = command;
                }

                // As with the name keys, a later action with the same RelatedSourceId silently
                // replaces the earlier registration.
                this.entitySourceCommands[entity.RelatedSourceId] = command;
            }
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Create entities
        /// </summary>
        /// <param name="securityToken">security token</param>
        /// <param name="entityData">entity data</param>
        /// <param name="locale">locale string</param>
        /// <param name="operationId">asynchronous operation id</param>
        /// <returns>result</returns>
        public override V3.Data.ArchestrAResult CreateEntities(
            string securityToken,
            CreateEntityDataCollection entityData,
            string locale,
            out System.Guid operationId)
        {
            // An empty or unmatched request leaves this result as created, with no error message
            // and operationId Guid.Empty.
            V3.Data.ArchestrAResult result = V3.Data.ArchestrAResult.Create(null);
            operationId = Guid.Empty;

            // A null or empty collection returns at once, before any element is indexed.
            if (entityData == null || entityData.Count == 0)
            {
                return result;
            }

            // The type lookup uses the last element, while the simulation marker check below reads
            // the first.
            CreateEntityData createEntityData = entityData[entityData.Count - 1];

            // The marker is compared ordinally, so it must match in exact case.
            if (string.Equals(entityData[0].AssociationTypeName, "CreateSimulation", StringComparison.Ordinal))
            {
                // CreateSimulation indexes elements 0 to 2, so a simulation create needs at least
                // three elements.
                return this.CreateSimulation(entityData, out operationId);
            }

            // This lookup runs only when the request is not a simulation create. If the last
            // element's Name matches a registered type, the type-specific command is queued.
            EntityCommand command;
            // The empty check comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key. A name with no registered type queues nothing
            // and returns the plain result.
            if (!string.IsNullOrEmpty(createEntityData.Name) &&
                this.entityCommands.TryGetValue(createEntityData.Name, out command))
            {
                // The whole collection, not only the last element, goes to the action. The new
                // command id is also returned in ResultCode, so a command with id 7 gives
                // ResultCode 7.
                int commandId = this.AddCommand(command.GetCreateCommand(this.SessionDetail, entityData), out operationId);
                result.ResultCode = (ulong)commandId;
            }

            return result;
        }

        /// <summary>
        /// Delete entities
        /// </summary>
        /// <param name="securityToken">security token</param>
        /// <param name="entityData">entity data</param>
        /// <param name="locale">locale string</param>
        /// <param name="operationId">asynchronous operation id</param>
        /// <returns>result</returns>
        public override V3.Data.ArchestrAResult DeleteEntities(
            string securityToken,
            DeleteEntityDataCollection entityData,
            string locale,
            out System.Guid operationId)
        {
            V3.Data.ArchestrAResult result = V3.Data.ArchestrAResult.Create(null);
            operationId = Guid.Empty;

            if (entityData == null || entityData.Count == 0)
            {
                return result;
            }

            // For deletes, the simulation marker is carried in the first element's
            // Handle.NamePath, not in a type name.
            if (string.Equals(entityData[0].Handle.NamePath, "DeleteSimulation", StringComparison.Ordinal))
            {
                result = this.DeleteSimulation(entityData, out operationId);
            }
            else
            {
                // Routing uses the last element's Handle.SourceId, cast to int to match the
                // RelatedSourceId keys.
                DeleteEntityData deleteEntityData = entityData[entityData.Count - 1];
                EntityCommand command;
                // An unregistered source id queues nothing; the result stays plain and operationId
                // stays Guid.Empty.
                if (this.entitySourceCommands.TryGetValue((int)deleteEntityData.Handle.SourceId, out command))
                {
                    int commandId = this.AddCommand(command.GetDeleteCommand(this.SessionDetail, entityData), out operationId);
                    result.ResultCode = (ulong)commandId;
                }
            }

            return result;
        }

        /// <summary>
        /// Duplicate entities
        /// </summary>
        /// <param name="securityToken">security token</param>
        /// <param name="entityData">Entity Data.</param>
        /// <param name="locale">locale string</param>
        /// <param name="operationId">asynchronous operation id</param>
        /// <returns>result</returns>
        public override V3.Data.ArchestrAResult DuplicateEntities(
            string securityToken,
            DuplicateEntityDataCollection entityData,
            string locale,
            out System.Guid operationId)
        {
            V3.Data.ArchestrAResult result = V3.Data.ArchestrAResult.Create(null);
            operationId = Guid.Empty;

            if (entityData == null || entityData.Count == 0)
            {
                return result;
            }

            // For duplicates, the marker is the first element's OriginalEntity.NamePath.
            if (string.Equals(entityData[0].OriginalEntity.NamePath, "CopySimulation", StringComparison.Ordinal))
            {
                result = this.CopySimulation(entityData, out operationId);
            }
            else
            {
                DuplicateEntityData deleteEntityData = entityData[entityData.Count - 1];
                EntityCommand command;
                // Same routing rule as delete, but read from OriginalEntity.SourceId of the last
                // element.
                if (this.entitySourceCommands.TryGetValue((int)deleteEntityData.OriginalEntity.SourceId, out command))
                {
                    int commandId = this.AddCommand(command.GetDuplicatedCommand(this.SessionDetail, entityData), out operationId);
                    result.ResultCode = (ulong)commandId;
                }
            }

            return result;
        }

        /// <summary>
        /// Get the create entities detail for an operation
        /// </summary>
        /// <param name="operationId">operation identifier</param>
        /// <param name="locale">language</param>
        /// <param name="status">information on operation.</param>
        /// <returns>result.</returns>
        public override V3.Data.ArchestrAResult GetCreateEntitiesDetail(
            Guid operationId,
            string locale,
            out CreateEntityStatus status)
        {
            V3.Data.ArchestrAResult result;
            ICommand command = null;

            bool mappingSucess;
            int handle;
            // The first step maps the operation GUID to a command id; the second step below maps
            // that id to the command.
            mappingSucess = this.commandsMapping.TryGetValue(operationId, out handle);

            // Both lookups must succeed. The else branch tells the two failures apart: a GUID that
            // was never mapped, or a mapped id with no command left in commands.
            if (mappingSucess && this.commands.TryGetValue(handle, out command))
            {
                result = V3.Data.ArchestrAResult.Create(null);
                // The counters are always zero here; only State carries progress, taken from the
                // command.
                status = new CreateEntityStatus()
                {
                    Details = new CreateEntityDetailStatusCollection()
                };
                status.NumberFailed = 0;
                status.NumberProcessed = 0;
                status.NumberRemaining = 0;
                status.OperationResult = result;
                status.State = command.CommandStatus;
                status.UnitsOfMeasure = string.Empty;
            }
            else
            {
                // Example: an unknown GUID gives "Unrecognized Operation Identifier -
                // GetCreateEntitiesDetail - no such operation : <guid>". A known GUID whose id 12
                // is missing from commands ends in "no such handle : 12".
                result = V3.Data.ArchestrAResult.Create(null);
                string errorMessage = "Unrecognized Operation Identifier - GetCreateEntitiesDetail";
                if (!mappingSucess)
                {
                    errorMessage += " - no such operation : " + operationId;
                }
                else
                {
                    errorMessage += " - no such handle : " + handle;
                }

                result.AddErrorMessage(errorMessage);

                status = new CreateEntityStatus()
                {
                    Details = new CreateEntityDetailStatusCollection()
                };

                status.NumberFailed = 0;
                status.NumberProcessed = 0;
                status.NumberRemaining = 0;
                status.OperationResult = result;
                // When nothing is found, the status reports Unknown, and the same error result is
                // set as its OperationResult.
                status.State = V3.Data.OperationState.Unknown;
                status.UnitsOfMeasure = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Get the delete entities detail for an operation
        /// </summary>
        /// <param name="operationId">operation identifier</param>
        /// <param name="locale">language</param>
        /// <param name="status">information on operation.</param>
        /// <returns>result.</returns>
        public override V3.Data.ArchestrAResult GetDeleteEntitiesDetail(
            Guid operationId,
            string locale,
            out DeleteEntityStatus status)
        {
            V3.Data.ArchestrAResult result;
            ICommand command = null;

            bool mappingSucess;
            int handle;
            // Same GUID-to-id-to-command chain as GetCreateEntitiesDetail; only the status types
            // differ.
            mappingSucess = this.commandsMapping.TryGetValue(operationId, out handle);

            if (mappingSucess && this.commands.TryGetValue(handle, out command))
            {
                result = V3.Data.ArchestrAResult.Create(null);
                status = new DeleteEntityStatus()
                {
                    Details = new DeleteEntityDetailStatusCollection()
                };

                status.NumberFailed = 0;
                status.NumberProcessed = 0;
                status.NumberRemaining = 0;
                status.OperationResult = result;
                status.State = command.CommandStatus;
                status.UnitsOfMeasure = string.Empty;
            }
            else
            {
                result = V3.Data.ArchestrAResult.Create(null);
                string errorMessage = "Unrecognized Operation Identifier - GetDeleteEntitiesDetail";
                if (!mappingSucess)
                {
                    errorMessage += " - no such operation : " + operationId;
                }
                else
                {
                    errorMessage += " - no such handle : " + handle;
                }

                result.AddErrorMessage(errorMessage);
                status = new DeleteEntityStatus()
                {
                    Details = new DeleteEntityDetailStatusCollection()
                };

                status.NumberFailed = 0;
                status.NumberProcessed = 0;
                status.NumberRemaining = 0;
                status.OperationResult = result;
                status.State = V3.Data.OperationState.Unknown;
                status.UnitsOfMeasure = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Get the duplicate details for an operation
        /// </summary>
        /// <param name="operationId">operation identifier</param>
        /// <param name="locale">language</param>
        /// <param name="status">information on operation.</param>
        /// <returns>result.</returns>
        public override V3.Data.ArchestrAResult GetDuplicateEntitiesDetail(
            Guid operationId,
            string locale,
            out DuplicateEntityStatus status)
        {
            V3.Data.ArchestrAResult result;
            ICommand command = null;

            bool mappingSucess;
            int handle;
            // Same two-step lookup and error wording as the other detail queries, with duplicate
            // status types.
            mappingSucess = this.commandsMapping.TryGetValue(operationId, out handle);

            if (mappingSucess && this.commands.TryGetValue(handle, out command))
            {
                result = V3.Data.ArchestrAResult.Create(null);
                status = new DuplicateEntityStatus()
                {
                    Details = new DuplicateEntityDetailStatusCollection()
                };

                status.NumberFailed = 0;
                status.NumberProcessed = 0;
                status.NumberRemaining = 0;
                status.OperationResult = result;
                status.State = command.CommandStatus;
                status.UnitsOfMeasure = string.Empty;
            }
            else
            {
                result = V3.Data.ArchestrAResult.Create(null);
                string errorMessage = "Unrecognized Operation Identifier - GetDuplicateEntitiesDetail";
                if (!mappingSucess)
                {
                    errorMessage += " - no such operation : " + operationId;
                }
                else
                {
                    errorMessage += " - no such handle : " + handle;
                }

                result.AddErrorMessage(errorMessage);

                status = new DuplicateEntityStatus()
                {
                    Details = new DuplicateEntityDetailStatusCollection()
                };
                status.NumberFailed = 0;
                status.NumberProcessed = 0;
                status.NumberRemaining = 0;
                status.OperationResult = result;
                status.State = V3.Data.OperationState.Unknown;
                status.UnitsOfMeasure = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Get the Rename details for an operation
        /// </summary>
        /// <param name="operationId">operation identifier</param>
        /// <param name="locale">language</param>
        /// <param name="status">information on operation.</param>
        /// <returns>result.</returns>
        public override V3.Data.ArchestrAResult GetRenameEntitiesDetail(
            Guid operationId,
            string locale,
            out RenameEntityStatus status)
        {
            V3.Data.ArchestrAResult result;
            ICommand command = null;

            bool mappingSucess;
            int handle;
            mappingSucess = this.commandsMapping.TryGetValue(operationId, out handle);

            if (mappingSucess && this.commands.TryGetValue(handle, out command))
            {
                result = V3.Data.ArchestrAResult.Create(null);
                // Unlike the other detail queries, a found command's History text is added to the
                // result as an error message, so the caller gets it through the result even when
                // the lookup succeeded.
                result.AddErrorMessage(command.History);
                status = new RenameEntityStatus()
                {
                    Details = new RenameEntityDetailStatusCollection()
                };

                status.NumberFailed = 0;
                status.NumberProcessed = 0;
                status.NumberRemaining = 0;
                status.OperationResult = result;
                status.State = command.CommandStatus;
                status.UnitsOfMeasure = string.Empty;
            }
            else
            {
                result = V3.Data.ArchestrAResult.Create(null);
                string errorMessage = "Unrecognized Operation Identifier - GetRenameEntitiesDetail";
                if (!mappingSucess)
                {
                    errorMessage += " - no such operation : " + operationId;
                }
                else
                {
                    errorMessage += " - no such handle : " + handle;
                }
                
                result.AddErrorMessage(errorMessage);

                status = new RenameEntityStatus()
                {
                    Details = new RenameEntityDetailStatusCollection()
                };
                status.NumberFailed = 0;
                status.NumberProcessed = 0;
                status.NumberRemaining = 0;
                status.OperationResult = result;
                status.State = V3.Data.OperationState.Unknown;
                status.UnitsOfMeasure = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Rename entities
        /// </summary>
        /// <param name="securityToken">security token</param>
        /// <param name="entityData">rename data</param>
        /// <param name="locale">locale string</param>
        /// <param name="operationId">asynchronous operation id</param>
        /// <returns>result</returns>
        public override V3.Data.ArchestrAResult RenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, out Guid operationId)
        {
            V3.Data.ArchestrAResult result = V3.Data.ArchestrAResult.Create(null);
            operationId = Guid.Empty; 

            // The null-conditional chain gives null for a null or empty collection, which never
            // equals the marker. Only simulation renames queue a command; any other rename returns
            // the plain result.
            if (string.Equals(entityData?.FirstOrDefault()?.Handle.NamePath, "RenameSimulation", StringComparison.Ordinal))
            {
                result = this.RenameSimulation(entityData, out operationId);
            }

            return result;
        }

        /// <summary>
        /// Handles a create request whose first element carries the CreateSimulation marker.
        /// </summary>
        private V3.Data.ArchestrAResult CreateSimulation(CreateEntityDataCollection entityData, out Guid operationId)
        {
            LogUtilities.LogInfo("Create Simulation");
            V3.Data.ArchestrAResult result = V3.Data.ArchestrAResult.Create(null);
            // Passes the Name of elements 0, 1 and 2 to the factory in that order; a collection
            // with fewer than three elements fails at the indexer.
            int commandId = this.AddCommand(this.CommandCreator.Create(SimSessionCommand.CreateSimulation, this.SessionDetail,  entityData[0].Name, entityData[1].Name, entityData[2].Name), out operationId);
            LogUtilities.LogInfo("Create Simulation Command : {0}, {1}", commandId, operationId);
            result.ResultCode = (ulong)commandId;
            return result;
        }

        /// <summary>
        /// Handles a delete request whose first element's NamePath is the DeleteSimulation marker.
        /// </summary>
        private V3.Data.ArchestrAResult DeleteSimulation(DeleteEntityDataCollection entityData, out Guid operationId)
        {
            LogUtilities.LogInfo("Delete Simulation");
            V3.Data.ArchestrAResult result = V3.Data.ArchestrAResult.Create(null);
            
            // Element 0 holds the marker, so the arguments are the NamePaths of elements 1 and 2;
            // at least three elements are needed.
            var command = this.CommandCreator.Create(SimSessionCommand.DeleteSimulation, this.SessionDetail, entityData[1].Handle.NamePath, entityData[2].Handle.NamePath);

            int commandId = this.AddCommand(command, out operationId);
            LogUtilities.LogInfo("Delete Simulation Command : {0}, {1}", commandId, operationId);
            result.ResultCode = (ulong)commandId;
            return result;
        }

        private V3.Data.ArchestrAResult RenameSimulation(RenameEntityDataCollection entityData, out Guid operationId)
        {
            LogUtilities.LogInfo("Rename Simulation");
            V3.Data.ArchestrAResult result = V3.Data.ArchestrAResult.Create(null);

            // The rename is sent as a unit-of-work update, so it goes through UpdateUnitOfWork
            // rather than a command of its own.
            UnitOfWorkMsg msg = GenerateRenameSimulationUnitOfWork(entityData);

            int commandId = this.AddCommand(this.CommandCreator.Create(SimSessionCommand.UpdateUnitOfWork, this.SessionDetail, msg), out operationId);
            
            LogUtilities.LogInfo("Rename Simulation Command : {0}, {1}", commandId, operationId);
            result.ResultCode = (ulong)commandId;
            return result;
        }


        /// <summary>
        /// Handles a duplicate request whose first element's OriginalEntity.NamePath is the
        /// CopySimulation marker.
        /// </summary>
        private V3.Data.ArchestrAResult CopySimulation(DuplicateEntityDataCollection entityData, out Guid operationId)
        {
            LogUtilities.LogInfo("Copy Simulation");
            V3.Data.ArchestrAResult result = V3.Data.ArchestrAResult.Create(null);

            // Element 0 holds the marker, so the factory gets the OriginalEntity NamePaths of
            // elements 1 and 2.
            int commandId = this.AddCommand(
                this.CommandCreator.Create(SimSessionCommand.CopySimulation, this.SessionDetail, entityData[1].OriginalEntity.NamePath, entityData[2].OriginalEntity.NamePath)
            , out operationId);

            LogUtilities.LogInfo("Copy Simulation Command : {0}, {1}", commandId, operationId);
            result.ResultCode = (ulong)commandId;
            return result;
        }

        /// <summary>
        /// Registers a command in both shared dictionaries, then queues it and raises
        /// CommandCreated. It returns the command id and outputs its GuidHandle as the operation
        /// id.
        /// </summary>
        private int AddCommand(ICommand command, out Guid operationId)
        {
            int commandId;
            // The GUID mapping is tried only after the id is accepted. A duplicate Id or a
            // duplicate GuidHandle sends the command to the failure branch.
            if (this.commands.TryAdd(command.Id, command) && this.commandsMapping.TryAdd(command.GuidHandle, command.Id))
            {
                // Registration happens before queuing, so the command's GUID already resolves
                // through the detail queries once it is queued.
                command.Queue(this.taskStarter);
                // Subscribers are notified only for commands that were registered and queued.
                this.CommandCreated?.Invoke(command);
                commandId = command.Id;
                operationId = command.GuidHandle;
            }
            else
            {
                // A rejected command is aborted and disposed before the throw. No caller in this
                // class catches the ArgumentException, so it leaves the public request method.
                command.Abort();
                command.Dispose();
                string message = StringUtilities.FormatWith("Unable to add command {0}: {1}.", command.GetType(), command.Id);
                LogUtilities.LogError(message);
                throw new ArgumentException(message);
            }

            return commandId;
        }

        /// <summary>
        /// Expected layout: element 1 holds the current name, 2 the new name, 3 the numeric object
        /// id and 4 the client id. Element 0 carries the marker, so at least five elements are
        /// needed.
        /// </summary>
        private static UnitOfWorkMsg GenerateRenameSimulationUnitOfWork(RenameEntityDataCollection entityData)
        {
            // The message covers one dirty item of type Simulation in the Sim namespace.
            UnitOfWorkMsg msg = new UnitOfWorkMsg
            {
                Namespace = NamespaceKey.NamespacePrefix.Sim,
                ItemType = "Simulation",
                DirtyItems = new[]
                                         {
                                             new ItemMsg
                                                 {
                                                     // Parsed with the invariant culture so the result
                                                     // does not depend on the server's locale. Text that
                                                     // is not an integer, or is outside the long range,
                                                     // throws FormatException or OverflowException.
                                                     ObjectId = long.Parse(entityData[3].Handle.NamePath,CultureInfo.InvariantCulture),
                                                     Name = entityData[1].Handle.NamePath,
                                                     ItemType = "Simulation",
                                                     Strings = new Dictionary<string, string>(StringComparer.Ordinal)
                                                                                           {
                                                                                               { "Rename",  entityData[2].Handle.NamePath },
                                                                                               { "ClientID", entityData[4].Handle.NamePath }
                                                                                           }
                                                 }
                                         }
            };
            return msg;
        }

        #endregion

        #region Operations this server does not offer

        // The IConfig operations below (cancel, summary, check-in/out, import/export of entities) are not offered by
        // the simulation server: each reports a failed result naming the operation, with no operation started.

        public override V3.Data.ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale) => NotOffered(nameof(this.CancelOperation));

        /// <summary>
        /// The status output is set by the generic NotOffered overload below.
        /// </summary>
        public override V3.Data.ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status) => NotOffered(nameof(this.GetOperationSummary), out status);

        /// <summary>
        /// Expression-bodied overrides: each passes its own name, taken from nameof, into the error
        /// text.
        /// </summary>
        public override V3.Data.ArchestrAResult CheckOutEntities(string securityToken, CheckOutEntityDataCollection entityData, string locale, out Guid operationId) => NotOffered(nameof(this.CheckOutEntities), out operationId);

        public override V3.Data.ArchestrAResult UndoCheckOutEntities(string securityToken, UndoCheckOutEntityDataCollection entityData, string locale, out Guid operationId) => NotOffered(nameof(this.UndoCheckOutEntities), out operationId);

        public override V3.Data.ArchestrAResult CheckInEntities(string securityToken, CheckInEntityDataCollection entityData, string locale, out Guid operationId) => NotOffered(nameof(this.CheckInEntities), out operationId);

        public override V3.Data.ArchestrAResult ImportEntities(string securityToken, StringCollection importFilePaths, NamedValueCollection options, string locale, out Guid operationId) => NotOffered(nameof(this.ImportEntities), out operationId);

        public override V3.Data.ArchestrAResult ExportEntities(string securityToken, ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale, out Guid operationId) => NotOffered(nameof(this.ExportEntities), out operationId);

        public override V3.Data.ArchestrAResult GetCheckOutEntitiesDetail(Guid operationId, string locale, out CheckOutEntityStatus status) => NotOffered(nameof(this.GetCheckOutEntitiesDetail), out status);

        public override V3.Data.ArchestrAResult GetUndoCheckOutEntitiesDetail(Guid operationId, string locale, out UndoCheckOutEntityStatus status) => NotOffered(nameof(this.GetUndoCheckOutEntitiesDetail), out status);

        public override V3.Data.ArchestrAResult GetCheckInEntitiesDetail(Guid operationId, string locale, out CheckInEntityStatus status) => NotOffered(nameof(this.GetCheckInEntitiesDetail), out status);

        public override V3.Data.ArchestrAResult GetImportEntitiesDetail(Guid operationId, string locale, out ImportEntityStatus status) => NotOffered(nameof(this.GetImportEntitiesDetail), out status);

        public override V3.Data.ArchestrAResult GetExportEntitiesDetail(Guid operationId, string locale, out ExportEntityStatus status) => NotOffered(nameof(this.GetExportEntitiesDetail), out status);

        /// <summary>
        /// Sets the out value to default(T), which is Guid.Empty for operation ids, so callers
        /// still receive a defined value with the error result.
        /// </summary>
        private static V3.Data.ArchestrAResult NotOffered<T>(string operation, out T value)
        {
            value = default;
            return NotOffered(operation);
        }

        /// <summary>
        /// Example: CancelOperation gives the message "The operation 'CancelOperation' is not
        /// offered by this server.", with the name passed as the format argument.
        /// </summary>
        private static V3.Data.ArchestrAResult NotOffered(string operation)
        {
            var result = V3.Data.ArchestrAResult.Create(null);
            result.AddErrorMessage("The operation '{0}' is not offered by this server.", operation);
            return result;
        }

        #endregion
    }
}
