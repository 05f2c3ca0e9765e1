/*
 * Closes a simulation for the requesting session and, on request, reverts it to its stash. The
 * constructor marks the simulation IsClosing when no other session has it open. ExecuteTask later
 * looks the simulation up again by ObjectId and refuses a revert it cannot honour. Otherwise it
 * clears the undo stack, closes the simulation, then reverts or drops the stash. On success the
 * response is the incoming SimulationMsg itself.
 */
using System;

using Ixvoto.Utilities.Logging;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

using Ixvoto.Utilities;


namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    public class CloseSimulationCmd : Command
    {
        private readonly SimulationMsg simulationMessage;

        private readonly IVersionManager versionManager;

        /// <summary>
        /// Takes the IVersionManager from DependencyContainer; if the container gives null, the
        /// other constructor rejects it.
        /// </summary>
        public CloseSimulationCmd(SimulationMsg message, SessionDetail sessionDetail)
            : this(message, sessionDetail, DependencyContainer.ServiceProvider.GetService<IVersionManager>())
        {
        }

        public CloseSimulationCmd(
            SimulationMsg message,
            SessionDetail sessionDetail,
            IVersionManager versionManager)
            : base(sessionDetail)
        {
            // Any failure here, including the argument checks, disposes the half-built command
            // before rethrowing.
            try
            {
                if (message == null)
                {
                    throw new ArgumentNullException("message");
                }

                if (versionManager == null)
                {
                    throw new ArgumentNullException("versionManager");
                }

                this.simulationMessage = message;
                this.versionManager = versionManager;
                LogUtilities.LogDebug("//Conn [{0}] CloseSimulationCmd", sessionDetail.SessionId);
                // IsClosing is set at construction, before the command runs, and only when this
                // session is the sole user. A simulation not found in SimSession is left untouched
                // here.
                ISimulationInternal simulation = SimSession.FindSimulation(this.simulationMessage.ObjectId);

                if (simulation != null)
                {
                    if (!simulation.IsSimulationOpenedInAnotherSession(this.SessionDetail.SessionId))
                    {
                        simulation.IsClosing = true;
                    }
                }
            }
            catch
            {
                this.Dispose();
                throw;
            }
        }

        public long SimObjectId
        {
            get
            {
                return this.simulationMessage.ObjectId;
            }
        }

        public bool IsRevert
        {
            get
            {
                return this.simulationMessage.IsRevert;
            }
        }

        /// <summary>
        /// WeakRefSimDiag.Check sits in the finally, so it runs whether the close succeeds or
        /// throws.
        /// </summary>
        protected override void ExecuteTask(out IResponse response)
        {
            try
            {
                response = this.ExecuteTask();
            }
            finally
            {
                WeakRefSimDiag.Check();
            }
        }

        /// <summary>
        /// A missing simulation is not an error: nothing is closed and the message is still
        /// returned. A revert is allowed only for a simulation that is open in this session alone
        /// and has a stash. For example, IsRevert with another session attached throws even when a
        /// stash exists.
        /// </summary>
        private IResponse ExecuteTask()
        {
            ISimulationInternal simulation = SimSession.FindSimulation(this.simulationMessage.ObjectId);

            if (simulation != null)
            {
                if (this.IsRevert &&
                    (simulation.IsSimulationOpenedInAnotherSession(this.SessionDetail.SessionId) ||
                     !this.versionManager.HasStash(simulation.Name)))
                {
                    this.FailOnDiscardSimulationChanges(simulation.Name);
                }
                else
                {
                    SimManager.LogUserCommand((ISimulation)simulation, "close simulation " + simulation.Name);
                    this.CloseSimulation(simulation);
                }
            }

            return this.simulationMessage;
        }

        private void CloseSimulation(ISimulationInternal simulation)
        {
            LogUtilities.LogDebug("//Conn [{0}] CloseSimulationCmd - CloseSimulation", this.SessionDetail.SessionId);
            IUndoRedoService undoRedoService = simulation.UndoRedoService;

            if (undoRedoService != null)
            {
                undoRedoService.PreDeleteUndoRedoStack();
            }

            // The revert runs whether or not Close reported success. The stash is dropped only
            // after a successful close, so a plain close keeps the stash when Close returns false.
            bool closed = this.Close(simulation);
            if (this.IsRevert)
            {
                LogUtilities.LogDebug("//Conn [{0}] CloseSimulationCmd - RevertSimulation", this.SessionDetail.SessionId);
                this.versionManager.RevertSimulation(simulation.Name);
            }
            else if (closed && this.versionManager.HasStash(simulation.Name))
            {
                LogUtilities.LogDebug("//Conn [{0}] CloseSimulationCmd - DropSimulationStash", this.SessionDetail.SessionId);
                this.versionManager.DropSimulationStash(simulation.Name);
            }

            // History gains a line built from the message's Name, not the simulation's. For
            // example, IsRevert with Name Sim1 appends "File = Reverted and  Sim1 Closed".
            this.CommandState = new InternalCommandState(
                StatusMsg.State.Success,
                this.CommandState.CommandStatus,
                this.CommandState.History + StringUtilities.FormatWith("File = {0} {1} Closed\n", this.IsRevert ? "Reverted and " : string.Empty, this.simulationMessage.Name));
        }

        /// <summary>
        /// This is the only overridable step; it returns whether the simulation reports itself
        /// closed for this session.
        /// </summary>
        internal virtual bool Close(ISimulationInternal simulation)
        {
            return simulation.Close(this.SessionDetail.SessionId);
        }

        /// <summary>
        /// The reason is chosen from the stash: with a stash the discard fails because the
        /// simulation is shared, and without one it is treated as recently created.
        /// </summary>
        private void FailOnDiscardSimulationChanges(string solutionName)
        {
            string reason = this.versionManager.HasStash(solutionName)
                ? "simulation is shared by multiple clients"
                : "simulation was recently created";
            throw new UnauthorizedAccessException(StringUtilities.FormatWith("Discard Changes: Failed to discard changes to simulation {0} since {1}.", solutionName, reason));
        }
    }
}
