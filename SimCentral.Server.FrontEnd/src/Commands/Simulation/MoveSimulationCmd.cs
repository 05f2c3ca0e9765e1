using System;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.Repository.Interfaces;

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    using SimulationBuilding.Interfaces;
    using SimulationBuilding.Managers;

    /// <summary>
    /// Move Simulation Command extends from Command.
    /// </summary>
    public class MoveSimulationCmd : Command
    {
        private readonly string newSimName;
        private readonly string oldSimName;
        private readonly ISimulationManager simulationManager;
        private readonly IVersionManager versionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveSimulationCmd"/> class.
        /// </summary>
        /// <param name="oldSimName">Name of the old simulation.</param>
        /// <param name="newSimName">Name of the new simulation.</param>
        /// <param name="sessionDetail">Session detail.</param>
        public MoveSimulationCmd(string oldSimName, string newSimName, SessionDetail sessionDetail)
            : this(oldSimName, newSimName, sessionDetail, DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance), DependencyContainer.ServiceProvider.GetService<IVersionManager>(DependencyContainer.ServiceProvider.Instance))
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MoveSimulationCmd"/> class.
        /// </summary>
        /// <param name="oldSimName">Name of the old simulation.</param>
        /// <param name="newSimName">Name of the new simulation.</param>
        /// <param name="sessionDetail">Session detail.</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="versionManager">The version manager.</param>
        /// <exception cref="System.ArgumentException">
        /// Name of the Simulation must not be null or empty
        /// </exception>
        public MoveSimulationCmd(string oldSimName, string newSimName, SessionDetail sessionDetail,
            ISimulationManager simulationManager, IVersionManager versionManager)
            : base(sessionDetail)
        {
            // Any validation failure disposes the partly built command before rethrowing, so the
            // base resources are released even though the caller never receives the instance.
            try
            {
                if (string.IsNullOrEmpty(oldSimName))
                {
                    throw new ArgumentException("Name of the old Simulation must not be null or empty");
                }

                if (string.IsNullOrEmpty(newSimName))
                {
                    throw new ArgumentException("Name of the new Simulation must not be null or empty");
                }

                // The comparison is ordinal, so a rename that changes only letter case passes this
                // check.
                if (oldSimName.Equals(newSimName, StringComparison.Ordinal))
                {
                    throw new ArgumentException("The new simulation can't have the same name as the old one");
                }

                // Only the version manager is checked; the simulation manager is stored as given.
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

            this.oldSimName = oldSimName;
            this.newSimName = newSimName;
            this.simulationManager = simulationManager;
            this.versionManager = versionManager;
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="response">The response.</param>
        protected override void ExecuteTask(out IResponse response)
        {
            Task<AnalyzeAndSolveResult> resultTask = AnalyzeAndSolveResult.CompletedTask;
            // The move is chained onto an already completed result so that it can be queued as one
            // analyze-and-solve task below.
            Task<AnalyzeAndSolveResult> newSimTask = resultTask.With(this.simulationManager.MoveSimulation(SessionDetail.SessionId, this.oldSimName, this.newSimName));

            // The stash follows the simulation to its new name only when one exists under the old
            // name.
            if (versionManager.HasStash(oldSimName))
            {
                versionManager.RenameSimulation(oldSimName, newSimName);
            }

            // The reply is built before the move task finishes, so its fixed status fields do not
            // reflect the task's outcome.
            response = new MoveSimulationMsg
            {
                CommandStatus = MoveSimulationMsg.CmdStatus.Success,
                NewSimCreated = true,
                NewSimStatus = MoveSimulationMsg.SimStatus.SimMoved,
                OldSimFound = true,
                OldSimStatus = MoveSimulationMsg.SimStatus.SimFound
            };

            // The move result is delivered through the task list rather than through the response.
            this.FfTaskItems.AnalyzeAndSolveResultTask.Add(newSimTask);
        }
    }
}
