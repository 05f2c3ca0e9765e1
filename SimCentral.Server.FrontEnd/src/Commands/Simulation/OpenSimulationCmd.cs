namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using LibraryManagement.Managers;
    using Repository.Interfaces;
    using Shared;
    using SimulationBuilding.Engineering.Simulations;
    using SimulationBuilding.Factory;
    using SimulationBuilding.Interfaces;
    using SimulationBuilding.Managers;

    /// <summary>
    /// Open Simulation Command extends from Command.
    /// </summary>
    /// <seealso cref="SimCentral.Server.FrontEnd.Commands.Command" />
    public class OpenSimulationCmd : Command
    {
        private readonly string simName;
        private readonly IVersionManager versionManager;
        /// <summary>
        /// These stay empty when the first constructor is used, so the replacement step gets empty
        /// lists.
        /// </summary>
        private readonly string mappedLibraryNames = string.Empty;
        private readonly string missingLibraryNames = string.Empty;
        private SimulationMsg resultMsg;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenSimulationCmd"/> class.
        /// </summary>
        /// <param name="name">Name of the simulation.</param>
        /// <param name="sessionDetail">The session detail.</param>
        /// <param name="versionManager">The version manager.</param>
        /// <exception cref="System.ArgumentException">
        /// Name of Simulation must not be null or empty
        /// </exception>
        public OpenSimulationCmd(string name, SessionDetail sessionDetail, IVersionManager versionManager)
            : base(sessionDetail)
        {
            // As in the other commands, the instance is disposed before an invalid argument is
            // rethrown.
            try
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("Name of Simulation must not be null or empty");
                }

                if (versionManager == null)
                {
                    throw new ArgumentNullException("versionManager");
                }
            }
            catch
            {
                this.Dispose();
                throw;
            }

            this.simName = name;
            this.versionManager = versionManager;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenSimulationCmd" /> class.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="sessionDetail">The session detail.</param>
        /// <param name="missingLibraryNames">Missing library Names</param>
        /// <param name="mappedLibraryNames">Mapped Library Names</param>
        /// <param name="versionManager">The version manager.</param>
        /// <exception cref="System.ArgumentException">
        /// Name of Simulation must not be null or empty
        /// </exception>
        public OpenSimulationCmd(string simulationName, SessionDetail sessionDetail, string missingLibraryNames, string mappedLibraryNames, IVersionManager versionManager)
            : base(sessionDetail)
        {
            // This overload does not check versionManager for null; a null one fails only later
            // when a simulation is opened.
            if (string.IsNullOrEmpty(simulationName))
            {
                throw new ArgumentException("Name of Simulation must not be null or empty");
            }

            this.simName = simulationName;
            this.mappedLibraryNames = mappedLibraryNames;
            this.missingLibraryNames = missingLibraryNames;
            this.versionManager = versionManager;
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="response">The response.</param>
        protected override void ExecuteTask(out IResponse response)
        {
            // The stopwatch is null when debug logging is off; PauseWatchAndLogElapsedTime checks
            // the same flag before using it.
            Stopwatch stopwatch = StartWatch();

            var simulationManager = DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance);

            // Replacement is tried first. Otherwise the simulation opens only when validation
            // reports no missing libraries. If libraries are missing, the reply carries their
            // names instead of an opened simulation.
            if (simulationManager.ReplaceMissingLibrariesWithMappedLibraries(simName, missingLibraryNames, mappedLibraryNames))
            {
                LogUtilities.LogInfo("missing libraries are replaced with specified mapped libraries. Started open simulation");
                this.OpenSimulation();
            }
            else if (!this.ValidateMissingLibraries())
            {
                LogUtilities.LogInfo("No missing libraries found. So proceed with open simulation");
                this.OpenSimulation();
            }

            PauseWatchAndLogElapsedTime(stopwatch, "OpenSimulation");

            response = this.resultMsg;
        }

        private void OpenSimulation()
        {
            // A null simulation marks the command state as an error, and resultMsg stays null.
            ISimulation simulation = SimulationBuildingFactory.OpenSimulation(SessionDetail.SessionId, this.simName);

            if (simulation != null)
            {
                // The session's edits are undone through the undo engine, attached as the browse helper's open does.
                simulation.SimulationUndoRedo = simulation.SimulationUndoRedo ?? new ApplicationServices.UndoEngine.SimulationUndoRedo(simulation);

                // The stash is refreshed only when no other session has the simulation open, so an
                // existing stash is first dropped and then taken again from the current state.
                if (!((ISimulationInternal)simulation).IsSimulationOpenedInAnotherSession(this.SessionDetail.SessionId))
                {
                    if (versionManager.HasStash(simName))
                    {
                        versionManager.DropSimulationStash(simName);
                    }

                    versionManager.StashSimulation(simName);
                }

                this.SetResult(simulation);
                SimManager.LogUserCommand(simulation, "open simulation " + simulation.Name, false);

                return;
            }

            this.CommandState = new InternalCommandState(StatusMsg.State.Error, CommandState.CommandStatus, CommandState.History);
        }

        private bool ValidateMissingLibraries()
        {
            string missingLibraryNames;
            if (!DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).ValidateMissingLibraries(simName, SessionDetail.SimSession, out missingLibraryNames))
            {
                // A false result means nothing is missing, and the caller then proceeds to open.
                return false;
            }

            // The reply carries only the name and the missing library list; the command still
            // reports Success so the client can choose mappings.
            this.resultMsg = new SimulationMsg { Name = simName, MissingLibraryNames = missingLibraryNames };
            this.CommandState = new InternalCommandState(StatusMsg.State.Success, CommandState.CommandStatus, CommandState.History);
            return true;
        }

        private void SetResult(ISimulation simulation)
        {
            // The reply is built under the main simulation lock so the name, mode, slate and
            // flowsheet values come from one consistent state.
            lock (((ISimulationInternal)simulation).SimulationLock.MainSimSync)
            {
                IEnumerable<SlateMsg> slateMessage = GetSlateMessage((ISimulationInternal)simulation);
                this.resultMsg = new SimulationMsg
                {
                    ObjectId = simulation.ObjectId,
                    Name = simulation.Name,
                    Mode = ((ISimulationInternal)simulation).CurrentSimulationMode,
                    CurrentSlateName = simulation.CurrentSlateOwnerName + ((ISimulationInternal)simulation).CurrentSlateName,
                    Fsmsg = new FlowsheetMsg { Name = ((ISimulationInternal)simulation).MainIFlowsheet.Name },
                    SlatesMsg = slateMessage.ToArray(),
                    SolveSufficiencyMode = ((ISimulationInternal)simulation).SolveSufficiencyMode
                };
            }

            // The history line records the open under the wording "created".
            this.CommandState = new InternalCommandState(StatusMsg.State.Success, CommandState.CommandStatus, CommandState.History + StringUtilities.FormatWith("File = {0} created\n", simName));
        }

        private static IEnumerable<SlateMsg> GetSlateMessage(ISimulationInternal simulation)
        {
            return simulation.SlateWithOwnerMessages;
        }

        /// <summary>
        /// Stops the watch and logs the elapsed time when debug logging is enabled.
        /// </summary>
        /// <param name="stopwatch">The stopwatch.</param>
        /// <param name="commandName">Name of the command.</param>
        protected static void PauseWatchAndLogElapsedTime(Stopwatch stopwatch, string commandName)
        {
            if (LogUtilities.IsDebugEnabled)
            {
                stopwatch.Stop();
                LogUtilities.LogDebug("{0} takes: {1} ms", commandName, stopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Starts a watch when debug logging is enabled.
        /// </summary>
        /// <returns>The started stopwatch, or null when debug logging is disabled.</returns>
        protected static Stopwatch StartWatch()
        {
            Stopwatch stopwatch = null;
            if (LogUtilities.IsDebugEnabled)
            {
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            return stopwatch;
        }
    }
}
