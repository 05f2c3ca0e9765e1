/*
 * Deletes a simulation, either through the live instance in SimSession or, when none is loaded,
 * straight from the repository and its properties store. All deletions are serialized on one
 * static lock. A simulation open in another session is refused through FailOnDelete. A live delete
 * waits for pending asynchronous work, then drops any stash the version manager holds.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    public class DeleteSimulationCmd : Command
    {
        /// <summary>
        /// Shared by every DeleteSimulationCmd and exposed through CommandLock, so other code can
        /// take the same lock.
        /// </summary>
        private static readonly object commandLock = new object();
        private readonly ISimulationRepository simulationRepository;
        private readonly IVersionManager versionManager;
        private readonly string simName;
        private readonly long simObjectId;

        /// <summary>
        /// objectId defaults to 0, which makes ExecuteTask look the simulation up by name. Any
        /// positive id is used instead of the name.
        /// </summary>
        public DeleteSimulationCmd(
            string name,
            Shared.SessionDetail sessionDetail,
            ISimulationRepository rep,
            IVersionManager versionManager,
            long objectId = 0)
            : base(sessionDetail)
        {
            try
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("Name of simulation must not be null or empty");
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
            this.simObjectId = objectId;
            this.simulationRepository = rep;
            this.versionManager = versionManager;
        }

        public string SimName => this.simName;

        public long SimObjectId => this.simObjectId;

        public static object CommandLock
        {
            get
            {
                return commandLock;
            }
        }

        protected override void ExecuteTask(out IResponse response)
        {
            lock (CommandLock)
            {
                // With an id lookup, the name is still what the repository fallback deletes. For
                // example, objectId 42 with nothing loaded removes whatever is stored under
                // simName.
                ISimulationInternal sim = this.simObjectId > 0
                    ? SimSession.FindSimulation(this.simObjectId)
                    : SimSession.FindSimulation(this.simName);

                if (sim != null)
                {
                    if (!sim.IsSimulationOpenedInAnotherSession(this.SessionDetail.SessionId))
                    {
                        this.TryDeleteSimulation(sim);
                        // The log entry is written only after the delete returns; a throw from
                        // TryDeleteSimulation skips it.
                        SimManager.LogUserCommand((ISimulation)sim, "delete simulation " + sim.Name);
                    }
                    else
                    {
                        sim.FailOnDelete();
                    }
                }
                else
                {
                    this.simulationRepository.Delete(this.simName);
                    this.simulationRepository.SimulationPropertiesRepository.Delete(this.simName);
                }
            }

            response = null;
        }

        /// <summary>
        /// Waits for the simulation's asynchronous execution before deleting. The warning in the
        /// finally records a failed delete while the exception still propagates to the caller.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Reliability",
            "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "It implements IDisposable Interface")]
        private void TryDeleteSimulation(ISimulationInternal simulation)
        {
            bool deleted = false;

            try
            {
                simulation.SimulationLock.WaitForAsyncExecutionToComplete();
                deleted = this.DeleteSimulation(simulation);
            }
            finally
            {
                if (!deleted)
                {
                    LogUtilities.LogWarning("Failed to delete Simulation {0}", simulation.Name);
                }
            }
        }

        /// <summary>
        /// Returns true whenever Delete does not throw. The stash is dropped after the delete and
        /// only when one exists.
        /// </summary>
        private bool DeleteSimulation(ISimulationInternal simulation)
        {
            simulation.Delete(this.SessionDetail.SessionId);
            if (this.versionManager.HasStash(simulation.Name))
            {
                this.versionManager.DropSimulationStash(simulation.Name);
            }

            return true;
        }
    }
}
