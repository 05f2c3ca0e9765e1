/*
 * Copies a stored simulation under a new name and registers the copy's properties with the
 * simulation manager, reporting the outcome in a CopySimulationMsg. The names are checked when the
 * command is built, and the copy itself happens in ExecuteTask.
 */
using System;

using Ixvoto.Utilities;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    public class CopySimulationCmd : Command
    {
        private readonly ISimulationRepository simulationRepository;
        private readonly string newSimName;
        private readonly string oldSimName;

        /// <summary>
        /// Both names must be non-empty and must differ under ordinal comparison. A copy that
        /// changes only letter case, such as Sim1 to sim1, is therefore accepted. The repository
        /// argument is stored without a null check.
        /// </summary>
        public CopySimulationCmd(string oldSimName, string newSimName, Shared.SessionDetail sessionDetail, ISimulationRepository rep)
            : base(sessionDetail)
        {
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

                if (oldSimName.Equals(newSimName, StringComparison.Ordinal))
                {
                    throw new ArgumentException("The new simulation can't have the same name as the old one");
                }
            }
            catch
            {
                this.Dispose();
                throw;
            }

            this.oldSimName = oldSimName;
            this.newSimName = newSimName;
            this.simulationRepository = rep;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            // The message is filled in one of two fixed ways, either all-success or all-failure,
            // and is always assigned to response.
            CopySimulationMsg copySimMsg = new CopySimulationMsg();

            try
            {
                // Every failure from the copy or the registration is swallowed and reported
                // through the message as SimNotFound on both sides, with no detail of which step
                // failed.
                ISimulationProperties copiedSimulationProperties =
                    this.simulationRepository.Copy(this.oldSimName, this.newSimName);
                // Registration with the manager's SimulationPropertiesRepository comes after the
                // copy. The success flags are set only when both steps complete.
                DependencyContainer.ServiceProvider.GetService<ISimulationManager>().SimulationPropertiesRepository.Add(copiedSimulationProperties);
                copySimMsg.OldSimFound = true;
                copySimMsg.OldSimStatus = CopySimulationMsg.SimStatus.SimFound;
                copySimMsg.NewSimCreated = true;
                copySimMsg.NewSimStatus = CopySimulationMsg.SimStatus.SimCopied;
            }
            catch (Exception)
            {
                copySimMsg.OldSimFound = false;
                copySimMsg.OldSimStatus = CopySimulationMsg.SimStatus.SimNotFound;
                copySimMsg.NewSimCreated = false;
                copySimMsg.NewSimStatus = CopySimulationMsg.SimStatus.SimNotFound;
            }

            response = copySimMsg;
        }
    }
}
