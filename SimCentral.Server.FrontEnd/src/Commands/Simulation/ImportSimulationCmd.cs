/*
 * Imports a simulation from a stream the caller supplies through ReadImportStream, then opens and
 * stashes it for the session. ExecuteTask first settles on a usable name, falling back to Sim 1
 * for an invalid name and to the repository's next free name on a clash. It then imports the data
 * and stops early with a list of any missing libraries. Otherwise it opens the simulation and
 * takes a fresh stash. On a failure after the name is chosen, the partly imported simulation is
 * removed and a new exception is thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;

using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    public class ImportSimulationCmd : Command
    {
        private readonly string importSimName;
        private readonly string creator;
        /// <summary>
        /// The command's own copy of the import data, filled by ReadImportStream and disposed with
        /// the command.
        /// </summary>
        private readonly Stream importSimStream = new MemoryStream();
        private readonly ISimulationRepository simulationRepository;
        private readonly IVersionManager versionManager;

        public ImportSimulationCmd(
            string importSimName,
            string creator,
            Shared.SessionDetail sessionDetail,
            ISimulationRepository rep,
            IVersionManager versionManager)
            : base(sessionDetail)
        {
            try
            { 
                if (string.IsNullOrEmpty(importSimName))
                {
                    throw new ArgumentException("Name of import Simulation file name must not be null or empty");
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

            this.importSimName = importSimName;
            this.creator = creator;
            this.simulationRepository = rep;
            // Defaults to the repository's properties store. ExecuteTask checks names against
            // whatever MetadataRepository holds when it runs.
            this.MetadataRepository = this.simulationRepository.SimulationPropertiesRepository;
            this.versionManager = versionManager;
        }

        public ImportSimulationMsg ResultMsg { get; set; }

        public ISimulationPropertiesRepository MetadataRepository { get; set; }

        /// <summary>
        /// Must be called before the command runs, or the buffer is still empty. The source is
        /// rewound to 0 and so must be seekable. Repeated calls append to the data already
        /// buffered.
        /// </summary>
        public void ReadImportStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream), "Import Simulation stream must not be null ");
            }
            stream.Position = 0;
            stream.CopyTo(this.importSimStream);
        }

        protected override void ExecuteTask(out IResponse response)
        {
            ISimulation simulation;
            // Name resolution sits outside the try, so a rejected name throws without any cleanup
            // being attempted.
            string newImportSimName = this.ValidateImportSimName(this.MetadataRepository);
            try
            {
                this.simulationRepository.Import(newImportSimName, this.creator, this.importSimStream);
                LogUtilities.LogInfo("Started validation of missing libraries");

                // When libraries are missing, the command ends here: the imported data stays in
                // the repository and the simulation is not opened.
                if (this.ValidateMissingLibraries(newImportSimName))
                {
                    response = this.ResultMsg;
                    return;
                }

                LogUtilities.LogInfo("No missing libraries were found. Start opening the simulation");
                simulation = this.OpenAndStashSimulation(newImportSimName);

                SimManager.LogUserCommand(simulation, "Import Simulation " + simulation.Name);
            }
            catch (XmlException e)
            {
                this.DeleteSimulation(newImportSimName);
                LogUtilities.LogError(e);
                throw new System.IO.FileLoadException(StringUtilities.FormatWith("Import simulation failed for {0}, file is corrupted.", this.importSimName));
            }
            catch (Exception e)
            {
                this.DeleteSimulation(newImportSimName);
                LogUtilities.LogError(e);
                throw new Exception(StringUtilities.FormatWith("Import simulation command failed for {0}, session id {1}", this.importSimName, this.SessionDetail.SessionId));
            }

            // Reached only after the simulation was opened. GetResultMsg also sets the success
            // state and the history line.
            this.GetResultMsg(simulation);
            response = this.ResultMsg;
        }

        /// <summary>
        /// Any existing stash under the name is dropped first, so the new stash starts from the
        /// state just imported.
        /// </summary>
        private ISimulation OpenAndStashSimulation(string newImportSimName)
        {
            ISimulation simulation = SimulationBuildingFactory.OpenSimulation(this.SessionDetail.SessionId, newImportSimName);

            // The session's edits are undone through the undo engine, attached as Create and Open do.
            simulation.SimulationUndoRedo = simulation.SimulationUndoRedo ?? new ApplicationServices.UndoEngine.SimulationUndoRedo(simulation);

            if (this.versionManager.HasStash(simulation.Name))
            {
                this.versionManager.DropSimulationStash(simulation.Name);
            }

            this.versionManager.StashSimulation(simulation.Name);

            return simulation;
        }

        /// <summary>
        /// Returns true only when the manager's check returns true, which here means libraries are
        /// missing. The message then carries their names, and the command is marked Success even
        /// though nothing is opened.
        /// </summary>
        private bool ValidateMissingLibraries(string simName)
        {
            if (!DependencyContainer.ServiceProvider.GetService<ISimulationManager>().ValidateMissingLibraries(simName, this.SessionDetail.SimSession, out string missingLibraryNames))
            {
                return false;
            }

            this.ResultMsg = new ImportSimulationMsg() { Name = simName, MissingLibraryNames = missingLibraryNames };
            this.CommandState = new InternalCommandState(StatusMsg.State.Success, this.CommandState.CommandStatus, this.CommandState.History);
            return true;
        }

        /// <summary>
        /// Builds the success message from the opened simulation; the current slate joins the owner
        /// and slate names with no separator.
        /// </summary>
        private void GetResultMsg(ISimulation simulation)
        {
            if (simulation != null)
            {
                this.ResultMsg = new ImportSimulationMsg()
                {
                    Name = simulation.Name,
                    ImportStatus = ImportSimulationMsg.ImpStatus.FileImported,
                    ImpSimMode = ((ISimulationInternal)simulation).CurrentSimulationMode,
                    ImpSimCurrentSlate = simulation.CurrentSlateOwnerName + ((ISimulationInternal)simulation).CurrentSlateName,
                    SlatesMsg = ((ISimulationInternal)simulation).SlateMessages,
                    FlowsheetName = ((ISimulationInternal)simulation).MainIFlowsheet.Name,
                    SolveSufficiencyMode = ((ISimulationInternal)simulation).SolveSufficiencyMode,
                    SimObjectId = simulation.ObjectId
                };
                this.CommandState = new InternalCommandState(StatusMsg.State.Success, this.CommandState.CommandStatus, this.CommandState.History + StringUtilities.FormatWith("File = {0} Imported\n", simulation.Name));
            }
            else
            {
                throw new Exception(StringUtilities.FormatWith("Import simulation command failed for {0}, session id {1}", this.importSimName, this.SessionDetail.SessionId));
            }
        }

        /// <summary>
        /// A simulation already loaded in SimSession is deleted through its own Delete. Otherwise
        /// only the stored data and its properties are removed.
        /// </summary>
        private void DeleteSimulation(string newImportSimName)
        {
            ISimulationInternal simulation = SimSession.FindSimulation(newImportSimName);
            if (simulation != null)
            {
                simulation.Delete(this.SessionDetail.SessionId);
            }
            else
            {
                this.DeleteSimulationMetadata(newImportSimName);
            }
        }

        private void DeleteSimulationMetadata(string newImportSimName)
        {
            this.simulationRepository.Delete(newImportSimName);
            this.simulationRepository.SimulationPropertiesRepository.Delete(newImportSimName);
            if (LogUtilities.IsDebugEnabled)
            {
                LogUtilities.LogDebug("Metadata file cleanup successful.");
            }
        }

        /// <summary>
        /// Repeats the constructor's name check, then hands over to the rule-based and clash-based
        /// renaming.
        /// </summary>
        private string ValidateImportSimName(ISimulationPropertiesRepository metaDataRepo)
        {
            if (string.IsNullOrEmpty(this.importSimName))
            {
                throw new ArgumentException("Import Sim name is empty");
            }

            if (this.importSimStream == null)
            {
                throw new ArgumentException("Input Import Sim stream cannot be null");
            }

            return this.ValidateSimulationImportName(importSimName, metaDataRepo);
        }

        /// <summary>
        /// An invalid name is logged with the rule's reason and replaced by Sim 1 before the clash
        /// check. For example, an invalid name becomes Sim 1, or the next free name if Sim 1
        /// already exists.
        /// </summary>
        private string ValidateSimulationImportName(string importSimName, ISimulationPropertiesRepository metaDataRepo)
        {
            Ixvoto.RuleEngine.ValidationResult validationOutcome =
                DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>().GetSimulationNameRule()
                    .Validate(importSimName);
            if (!validationOutcome.IsValid)
            {
                string simNameNotValidReason = validationOutcome.ToString();
                LogUtilities.WriteLine(
                    string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "Simulation Import: Import Simulation name {0}. - {1} ",
                        importSimName,
                        simNameNotValidReason));
                importSimName = "Sim 1";
            }

            importSimName = this.ValidateImportSimNameWithExistingNames(importSimName, metaDataRepo);
            return importSimName;
        }

        private string ValidateImportSimNameWithExistingNames(
            string importSimName,
            ISimulationPropertiesRepository metaDataRepo)
        {
            // Both existing simulation names and library names count as taken.
            ISimulationProperties[] allExistingSimNames = metaDataRepo.All.ToArray();
            var allExistingLibs = SimCentral.Server.LibraryManagement.Repository.LibraryFile.GetLibraries();
            importSimName = this.VerifyAndGetImportSimName(importSimName, allExistingLibs, allExistingSimNames);
            return importSimName;
        }

        private string VerifyAndGetImportSimName(string importSimName, string[] libNames, ISimulationProperties[] simNames)
        {
            // Comparisons are ordinal, so Sim1 and sim1 do not clash. References and Shapes are
            // also replaced, but only when at least one library exists, since those checks run
            // through libNames.Any.
            if ((simNames != null
                 && simNames.Any(t => string.Equals(importSimName, t.Name, StringComparison.Ordinal)))
                || libNames.Any(t => string.Equals(importSimName, t, StringComparison.Ordinal))
                || libNames.Any(_ => string.Equals(importSimName, "References", StringComparison.Ordinal))
                || libNames.Any(_ => string.Equals(importSimName, "Shapes", StringComparison.Ordinal)))
            {
                importSimName = this.simulationRepository.GetNextSimName();
            }

            return importSimName;
        }

        /// <summary>
        /// Disposes the import buffer before the base class cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.importSimStream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
