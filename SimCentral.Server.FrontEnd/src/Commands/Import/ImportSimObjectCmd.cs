/*
 * Command that routes an uploaded import to the handler registered for the requested owner and
 * object type. The handlers are discovered once through the MEF CompositionContainer and cached in
 * a static list shared by all instances. The caller must pass the upload to ReadImportStream
 * before ExecuteTask runs, because the handler receives the command's own in-memory copy rather
 * than the stream given to the constructor. Disposing the command disposes both streams.
 */
#region Using directives
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;

using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
#endregion

namespace SimCentral.Server.FrontEnd.Commands.Import
{
    public class ImportSimObjectCmd : Command
    {
        #region Private fields and read-only properties
        private readonly ISimulationManager simulationManager;

        private readonly string ownerName;

        private readonly string ownerType;

        private readonly string objectType;

        private readonly long objectId;

        /// <summary>
        /// Static cache, filled on the first read of ImportSimObjectCmdHandlers. Assigning the
        /// property replaces it for every command.
        /// </summary>
        private static IReadOnlyList<IImportSimObjectCmdHandler> importSimObjectCmdHandlers;

        /// <summary>
        /// Stream that contains the input file
        /// </summary>
        private readonly Stream stream;

        /// <summary>
        ///  MemoryStream of decompressed input archive file -this makes the input seekable and available for the duration of the session
        /// </summary>
        private readonly MemoryStream importStream = new MemoryStream();

        /// <summary>
        /// Gets the ImportSimObjectCmdHandlers
        /// </summary>
        public static IReadOnlyList<IImportSimObjectCmdHandler> ImportSimObjectCmdHandlers
        {
            get
            {
                if (importSimObjectCmdHandlers == null)
                {
                    var container = ServiceProvider.Instance.GetService<CompositionContainer>();
                    // With no container registered, the cache becomes an empty list, so every
                    // later ExecuteTask throws NotSupportedException until the property is
                    // assigned.
                    importSimObjectCmdHandlers = container == null ? new List<IImportSimObjectCmdHandler>() : new List<IImportSimObjectCmdHandler>(container.GetExportedValues<IImportSimObjectCmdHandler>());
                }

                return importSimObjectCmdHandlers;
            }

            set
            {
                importSimObjectCmdHandlers = value;
            }
        }
        #endregion

        public ImportSimObjectCmd(Shared.SessionDetail sessionDetail, ISimulationManager simulationManager, string ownerName, string ownerType, string objectType, long objectId, Stream stream) : base(sessionDetail)
        {
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(simulationManager, nameof(simulationManager), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(ownerName, nameof(ownerName), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(ownerType, nameof(ownerType), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(objectType, nameof(objectType), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(stream, nameof(stream), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(objectId, nameof(objectId), string.Empty);

            this.simulationManager = simulationManager;
            this.ownerName = ownerName;
            this.ownerType = ownerType;
            this.objectType = objectType;
            this.objectId = objectId;
            this.stream = stream;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            // Both the owner type and the object type must match, ignoring case. When several
            // handlers match, the first in list order wins.
            IImportSimObjectCmdHandler handler = ImportSimObjectCmdHandlers.FirstOrDefault(a => a.OwnerType.Equals(this.ownerType, StringComparison.OrdinalIgnoreCase) && a.ObjectType.Equals(this.objectType, StringComparison.OrdinalIgnoreCase));
            if (handler != null)
            {
                // importStream holds what ReadImportStream copied in; if that method was never
                // called, the handler reads an empty stream.
                response = handler.GetImportResponse(this.simulationManager, this.ownerName, this.ownerType, this.objectType,  this.objectId, this.importStream);
            }
            else
            {
                // response is assigned only to satisfy the out parameter before the exception is
                // thrown.
                response = null;
                throw new NotSupportedException("Unsupported import SimObject command");
            }
        }

        public void ReadImportStream(Stream dataStream)
        {
            if (dataStream == null)
            {
                throw new ArgumentNullException(nameof(dataStream), "Import Object stream must not be null ");
            }

            // Setting Position requires a seekable source. The copy starts at byte 0 wherever the
            // caller left the stream, and rewinding importStream lets the handler read from the
            // beginning.
            dataStream.Position = 0;
            dataStream.CopyTo(importStream);
            importStream.Position = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The command owns the constructor's stream and disposes it together with its own
                // copy.
                stream.Dispose();
                importStream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
