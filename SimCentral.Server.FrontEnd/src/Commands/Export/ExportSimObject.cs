#region Using directives

using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixvoto.Utilities;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

#endregion

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    /// <summary>
    /// Export handler for the objects of type <typeparamref name="T"/> a simulation holds: the object with the asked
    /// id in the simulation named by the owner is exported, and its stream goes back deflate-compressed, as the
    /// client reads it.
    /// </summary>
    public abstract class ExportSimObject<T> : IExportSimObjectCmdHandler
        where T : ISimObject
    {
        [NotNull]
        public virtual string OwnerType => SimObjectTypeStrings.Simulation;

        [NotNull]
        public abstract string ObjectType { get; }

        /// <summary>
        /// The simulation's objects of this type.
        /// </summary>
        protected abstract IEnumerable<T> GetSimObjects(ISimulation simulation);

        /// <summary>
        /// The object's export, uncompressed.
        /// </summary>
        protected abstract Stream GetExport(T simObject, IReadOnlyDictionary<string, string> options);

        public IResponse GetExportResponse(ISimulationManager simulationManager, string ownerName, string ownerType, string objectType, long objectId, IReadOnlyDictionary<string, string> options = null)
        {
            var simulation = simulationManager.FindSimulation(ownerName);
            var simObject = simulation == null ? default : this.GetSimObjects(simulation).FirstOrDefault(o => o.ObjectId == objectId);
            if (simObject == null)
            {
                return new ExportSimObjectMsg { CommandStatus = ExportSimObjectMsg.CmdStatus.NoStatus };
            }

            using (var export = this.GetExport(simObject, options))
            {
                DeflateCompressionUtilities.Compress(export, out var compressedStream);
                return new ExportSimObjectMsg { ExportStream = compressedStream, CommandStatus = ExportSimObjectMsg.CmdStatus.Success };
            }
        }
    }

    /// <summary>
    /// Export handler for a thermo diagram: by default its Excel workbook.
    /// </summary>
    public abstract class ExportThermoDiagramAsExcel<T> : ExportSimObject<T>
        where T : ISimObject, IInternalThermoDiagrams
    {
        protected override Stream GetExport(T diagram, IReadOnlyDictionary<string, string> options)
        {
            return diagram.GenerateExcelFile();
        }
    }
}
