using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.FrontEnd.Commands;
using SimCentral.Server.FrontEnd.Commands.Utilities;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Services.Config.V1.Common;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IConfigImplementation
{
    /// <summary>
    ///     	Implimentation for the ManageEntityContent
    /// </summary>
    internal class ManageEntitiyContentImplementation : ManageEntityContentImplementationBase<ManageEntitiyContentImplementation>
    {
        #region Fields

        private readonly ITaskStarter taskStarter;
        private readonly ConcurrentDictionary<int, ICommand> commands;
        private readonly ConcurrentDictionary<Guid, int> commandsMaping;
        private readonly ISimulationManager simulationManager;

        private readonly IReadOnlyDictionary<int, IEntityActions> entityUpdateCommandMapping;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for ManageEntitiyContentImplementation
        /// </summary>
        /// <param name="simulationManager"></param>
        /// <param name="entityActions"></param>
        /// <param name="simSessiontaskStarter"></param>
        /// <param name="simSessioncommands"></param>
        /// <param name="commandsMapingWithiConfig"></param>
        /// <param name="simSessioncommandFactory"></param>
        public ManageEntitiyContentImplementation(IEnumerable<IEntityActions> entityActions, ISimulationManager simulationManager, ITaskStarter simSessiontaskStarter, ConcurrentDictionary<int, ICommand> simSessioncommands, ConcurrentDictionary<Guid, int> commandsMapingWithiConfig, ICommandFactory simSessioncommandFactory)
        {
            taskStarter = simSessiontaskStarter;
            commands = simSessioncommands;
            CommandCreator = simSessioncommandFactory;
            commandsMaping = commandsMapingWithiConfig;
            this.simulationManager = simulationManager;
            entityUpdateCommandMapping = entityActions.ToDictionary(a => a.RelatedSourceId);
        }
        #endregion

        #region Properties
        /// <summary>   Gets or sets the command creator. </summary>
        ///
        /// <value> The command creator. </value>
        public ICommandFactory CommandCreator { get; set; }

        /// <summary>   Raised when a command has been added and queued. </summary>
        public event Action<ICommand> CommandCreated;

        /// <summary>   Gets or sets the session detail. </summary>
        ///
        /// <value> The session detail. </value>
        public SessionDetail SessionDetail { get; set; }
        #endregion

        /// <summary>
        ///     Opens a simulation using the desired properties.
        /// </summary>
        /// <param name="securityToken"></param>
        /// <param name="handles"></param>
        /// <param name="desiredProperties"></param>
        /// <param name="desiredDataFormat"></param>
        /// <param name="locale"></param>
        /// <param name="queryId"></param>
        /// <returns></returns>
        public override ArchestrAResult OpenEntityData(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale, out Guid queryId)
        {
            return this.OpenSimulation(desiredProperties, out queryId);
        }

        /// <summary>
        ///     Creates the class that implements the SetEntityData operation.
        /// </summary>
        /// <param name="securityToken"></param>
        /// <param name="entityData"></param>
        /// <param name="locale"></param>
        /// <param name="operationId"></param>
        /// <returns></returns>
        public override ArchestrAResult SetEntityData(string securityToken, EntityDataCollection entityData, string locale, out Guid operationId)
        {
            var result = ArchestrAResult.Create(null);
           
            var setEntityProcessor = new SetEntityProcessor(entityUpdateCommandMapping, -1, simulationManager, entityData);

            //Execute Key value pair that requested alternate behaviour
            if (setEntityProcessor.IsHighPriorityProcessingRequested())
            {
                // Not awaited: this request bypasses the command queue and must return at once;
                // a fault of the started task is logged.
                setEntityProcessor.Process().ContinueWith(
                    t => LogUtilities.LogError(t.Exception, "SetEntityData high priority processing failed"),
                    TaskContinuationOptions.OnlyOnFaulted);
                result.ResultCode = (ulong)0;
                operationId = Guid.Empty;
                return result;
            }

            //Create a command and put it on the main Task Queue

            var command = this.CommandCreator.Create(SimSessionCommand.SetEntityCommand, SessionDetail, entityData);
            var returnValue = AddCommand(command, out operationId);
            result.ResultCode = (ulong)returnValue;
            return result;
        }

        /// <summary>
        ///     Creates a command. Executes the command.
        /// </summary>
        /// <param name="desiredProperties"></param>
        /// <param name="operationId"></param>
        /// <returns></returns>
        private ArchestrAResult OpenSimulation(StringCollection desiredProperties, out Guid operationId)
        {
            LogUtilities.LogInfo("Open Simulation");
            var result = ArchestrAResult.Create(null);
            // control OpenSimulation by overloaded functions
            var returnValue = desiredProperties.Count == 3 ? this.AddCommand(this.CommandCreator.Create(SimSessionCommand.OpenSimulation, this.SessionDetail, desiredProperties[0], desiredProperties[1], desiredProperties[2])) :
                this.AddCommand(this.CommandCreator.Create(SimSessionCommand.OpenSimulation, this.SessionDetail, desiredProperties[0]));
            operationId = Guid.Empty;
            result.ResultCode = (ulong)returnValue;
            return result;
        }
        /// <summary>
        ///     Add the command to the collection and set the status.
        /// </summary>
        /// <param name="command"></param>
        /// <returns>Command Id</returns>
        private int AddCommand(ICommand command)
        {
            int returnValue;

            //add the command to the internal collection
            if (this.commands.TryAdd(command.Id, command))
            {
                command.Queue(this.taskStarter);

                this.CommandCreated?.Invoke(command);
                returnValue = command.Id;
            }
            else
            {
                command.Abort();
                command.Dispose();
                throw new ArgumentException("Unable to add command {0}: {1}.".FormatWith(command.GetType(), command.Id));
            }

            return returnValue;
        }

        private int AddCommand(ICommand command, out Guid operationId)
        {
            int returnValue;

            if (this.commands.TryAdd(command.Id, command)
                && commandsMaping.TryAdd(command.GuidHandle, command.Id))
            {
                // Add the command to the thread task queue
                command.Queue(this.taskStarter);

                this.CommandCreated?.Invoke(command);
                returnValue = command.Id;
                operationId = command.GuidHandle;
            }
            else
            {
                command.Abort();
                command.Dispose();
                throw new ArgumentException("Unable to add command {0}: {1}.".FormatWith(command.GetType(), command.Id));
            }

            return returnValue;
        }
    }
}
