/*
 * Exports a stored simulation as a compressed stream. It first force-saves an open simulation when
 * its settings call for it. A zip export wraps the data in an archive holding one entry named
 * after the simulation with a .simx extension, and any other format is deflate-compressed. Any
 * false from the repository's Export becomes a TooLarge response with no stream.
 */
using System;
using System.IO;
using System.IO.Compression;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    public class ExportSimulationCmd : Command
    { 
        private readonly ISimulationRepository simulationRepository;
        private readonly string exportFormat;
        private readonly string simName;

        public ExportSimulationCmd(string simName, string exportFormat, Shared.SessionDetail sessionDetail, ISimulationRepository repository)
            : base(sessionDetail)
        {
            try
            {
                if (string.IsNullOrEmpty(simName))
                {
                    throw new ArgumentException("Name of the Simulation to be exported must not be null or empty");
                }

                if (string.IsNullOrEmpty(exportFormat))
                {
                    throw new ArgumentException("Export format type must not be null or empty");
                }
            }
            catch (Exception)
            {
                this.Dispose();
                throw;
            }

            this.simName = simName;
            this.exportFormat = exportFormat;
            this.simulationRepository = repository;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            this.SaveSimulationIfRequired(this.simName);
            // The format is matched case-insensitively, so .ZIP also qualifies. The zip branch
            // passes int.MaxValue as the limit, while every other format gets the smaller fixed
            // limit.
            if (".zip".Equals(this.exportFormat, StringComparison.OrdinalIgnoreCase))
            {
                MemoryStream bufferStream = new MemoryStream();

                // leaveOpen is true so that bufferStream survives the archive's disposal. The
                // entry stream and the archive are disposed before bufferStream is rewound,
                // because a ZipArchive finishes writing to its buffer only when it is disposed.
                using (ZipArchive archive =
                    new ZipArchive(bufferStream, ZipArchiveMode.Create, true))
                {
                    using (Stream stream = archive.CreateEntry(this.simName + ".simx").Open())
                    {
                        if (this.simulationRepository.Export(
                            this.simName,
                            this.exportFormat,
                            int.MaxValue,
                            stream))
                        {
                            stream.Dispose();
                            archive.Dispose();
                            bufferStream.Position = 0;
                            // bufferStream is handed to the response without being disposed.
                            response = new ExportSimulationMsg()
                            {
                                ExportStream = bufferStream,
                                SimName = this.simName,
                                CommandStatus = ExportSimulationMsg.CmdStatus.Success
                            };
                        }
                        else
                        {
                            stream.Dispose();
                            archive.Dispose();
                            response = this.GetFailedSimulationExportMsg();
                        }
                    }
                }
            }
            else
            {
                // This buffer is disposed when the block ends, so
                // CompressStreamAndExtractResultMsg must finish reading it first.
                using (MemoryStream stream = new MemoryStream())
                {
                    if (this.simulationRepository.Export(this.simName, this.exportFormat, 1610612736, stream))
                    {
                        response = this.CompressStreamAndExtractResultMsg(stream);
                    }
                    else
                    {
                        response = this.GetFailedSimulationExportMsg();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the buffer produced by DeflateCompressionUtilities.Compress; the input stream is
        /// left to the caller.
        /// </summary>
        private ExportSimulationMsg CompressStreamAndExtractResultMsg(Stream stream)
        {
            DiagnosticUtilities.LogCompressionDetailsStart("Export", "Simulation", "Compression", "Started");
            DeflateCompressionUtilities.Compress(stream, out MemoryStream bufferStream);
            return new ExportSimulationMsg()
            {
                ExportStream = bufferStream,
                SimName = this.simName,
                CommandStatus = ExportSimulationMsg.CmdStatus.Success
            };
        }

        /// <summary>
        /// Looks the simulation up through the session's managers. A simulation that is not open
        /// there is not saved, and the export works from what the repository already holds. An open
        /// one is saved unless both UpdateDefaultSnapshot and main-flowsheet auto-save are enabled.
        /// </summary>
        private void SaveSimulationIfRequired(string simulationName)
        {
            ISimulation simulation = ((ISimulationManager)this.SessionDetail.Managers).FindSimulation(simulationName);
            if (simulation != null)
            {
                if (!simulation.SimulationScriptingOptions().UpdateDefaultSnapshot ||
                    !simulation.MainFlowsheet.IsAutoSaveModeEnabled)
                {
                    ((ISimulationInternal)simulation).ForceSaveIgnoringScriptingOptions();
                }
            }
        }

        /// <summary>
        /// Used for every failed Export call, so this message and the TooLarge status are reported
        /// whatever made Export return false.
        /// </summary>
        private ExportSimulationMsg GetFailedSimulationExportMsg()
        {
            LogUtilities.LogError<string>(
                "Export of '{0}' simulation is unsuccessful, as the simulation size is greater than 1.5 GB",
                this.simName);
            return new ExportSimulationMsg()
            {
                ExportStream = null,
                SimName = this.simName,
                CommandStatus =
                    ExportSimulationMsg.CmdStatus.TooLarge
            };
        }
    }
}
