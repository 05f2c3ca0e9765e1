#region Using directives

using System;
using System.IO;

using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

#endregion // Using directives

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    /// <summary>
    /// Command class which is created as a result of
    /// getting an request to import a Simulation.  This command
    /// imports the requested file through the simulation repository
    /// and opens the imported Simulation.
    /// </summary>
    public class ImportSimulationExtensionCmd : Command
    {
        private readonly string importSimName;
        private readonly MemoryStream importSimStream = new MemoryStream();
        private readonly string creator;
        private readonly ISimulationRepository simulationRepository;
        private readonly IVersionManager versionManager;
        
        public ImportSimulationExtensionCmd(string importSimName, string creator,
            SessionDetail sessionDetail, ISimulationRepository rep, IVersionManager versionManager)
            : base(sessionDetail)
        {
            if (String.IsNullOrEmpty(importSimName))
            {
                throw new ArgumentException("Name of import Simulation file name must not be null or empty");
            }
            // Only versionManager is checked; a null repository would only fail later, in
            // ExecuteTask.
            if (versionManager == null)
            {
                throw new ArgumentNullException("versionManager");
            }
            this.importSimName = importSimName;
            this.creator = creator;
            this.simulationRepository = rep;
            this.versionManager = versionManager;
        }


        /// <summary>
        /// The stream needed to hold the file which will be imported.
        /// </summary>
        /// <param name="stream">
        /// Stream holding file to be imported.  It can be a wrapper
        /// around a .NET Stream object or any other kind of Stream
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Import Simulation stream must not be null
        /// </exception>
        public void ReadImportStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream",
                    "Import Simulation stream must not be null ");
            }
            // Rewinding lets a stream that was already read or written be copied from its start;
            // a stream that cannot seek is copied from its current position. Calling this twice
            // appends a second copy to the buffer.
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            stream.CopyTo(importSimStream);
        }

        public ImportSimulationMsg ResultMsg { get; set; }

        protected override void ExecuteTask(out IResponse response)
        {
            // The repository import must finish before OpenSimulation, which opens the simulation
            // by name and so expects the imported file to already be stored under importSimName.
            simulationRepository.Import(importSimName, creator, importSimStream);
            ISimulation simulation =
                SimulationBuildingFactory.OpenSimulation(SessionDetail.SessionId, importSimName);

            if (simulation != null)
            {
                StashSimulationAndSetResult((ISimulationInternal)simulation);
            }
            else
            {
                // A null result from opening is treated as a failure; ResultMsg stays unset and no
                // response is produced.
                throw new Exception(
                    StringUtilities.FormatWith(
                        "Import simulation command failed for {0}, session id {1}",
                        importSimName,
                        SessionDetail.SessionId)
                );
            }

            // ResultMsg is only set by StashSimulationAndSetResult, so reaching here means the
            // import succeeded.
            response = ResultMsg;
        }

        private void StashSimulationAndSetResult(ISimulationInternal simulation)
        {
            // An existing stash is dropped first so the new snapshot reflects the freshly imported
            // file rather than an earlier one stored under the same simulation name.
            if (versionManager.HasStash(simulation.Name))
            {
                versionManager.DropSimulationStash(simulation.Name);
            }

            versionManager.StashSimulation(simulation.Name);

            ResultMsg = new ImportSimulationMsg()
            {
                Name = simulation.Name,
                ImportStatus = ImportSimulationMsg.ImpStatus.FileImported,
                ImpSimMode = simulation.CurrentSimulationMode,
                ImpSimCurrentSlate = simulation.CurrentSlateName,
                SlatesMsg = simulation.SlateMessages,
                FlowsheetName = simulation.MainIFlowsheet.Name,
                SolveSufficiencyMode = simulation.SolveSufficiencyMode,
                SimObjectId = simulation.ObjectId,
            };

            // Keeps the existing command status and appends to the history, so earlier history
            // lines are kept and only the state changes.
            CommandState = new InternalCommandState(StatusMsg.State.Success,
                                                    CommandState.CommandStatus,
                                                    CommandState.History +
                                                    StringUtilities.FormatWith("File = {0} Imported\n", simulation.Name));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The buffer belongs to this command and is released only on explicit disposal.
                importSimStream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
