/*
 * Runs an export request by handing it to one handler taken from a process-wide list of MEF
 * exports. The constructor checks and stores the owner, the types, the object id and the options.
 * ExecuteTask then picks the first handler whose owner type and object type match the request,
 * ignoring case, and passes all stored values to it. The handler list is static, so it is built
 * once on first read and shared by every instance.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Managers;
#endregion

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    /// <summary>
    /// Exports a sim object through the export handler registered for its owner and object type (the MEF exports
    /// of <see cref="IExportSimObjectCmdHandler"/>); the response is the handler's <see cref="ExportSimObjectMsg"/>.
    /// </summary>
    public class ExportSimObjectCmd : Command
    {
        private static IReadOnlyList<IExportSimObjectCmdHandler> exportSimObjectCmdHandlers;

        private readonly ISimulationManager simulationManager;
        private readonly string ownerName;
        private readonly string ownerType;
        private readonly string objectType;
        private readonly long objectId;
        private readonly IReadOnlyDictionary<string, string> options;

        public static IReadOnlyList<IExportSimObjectCmdHandler> ExportSimObjectCmdHandlers
        {
            get
            {
                if (exportSimObjectCmdHandlers == null)
                {
                    var container = ServiceProvider.Instance.GetService<CompositionContainer>();
                    // With no container registered the list is empty but not null, so it is never
                    // rebuilt, and every export afterwards fails with NotSupportedException.
                    exportSimObjectCmdHandlers = container == null ? new List<IExportSimObjectCmdHandler>() : new List<IExportSimObjectCmdHandler>(container.GetExportedValues<IExportSimObjectCmdHandler>());
                }

                return exportSimObjectCmdHandlers;
            }

            // Assigning null makes the next read rebuild the list from the container.
            set
            {
                exportSimObjectCmdHandlers = value;
            }
        }

        public ExportSimObjectCmd(Shared.SessionDetail sessionDetail, ISimulationManager simulationManager, string ownerName, string ownerType, string objectType, long objectId, IReadOnlyDictionary<string, string> options) : base(sessionDetail)
        {
            // Only the four references are checked; options may be null and is passed to the
            // handler unchanged, and any objectId is accepted.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(simulationManager, nameof(simulationManager), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(ownerName, nameof(ownerName), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(ownerType, nameof(ownerType), string.Empty);
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(objectType, nameof(objectType), string.Empty);

            this.simulationManager = simulationManager;
            this.ownerName = ownerName;
            this.ownerType = ownerType;
            this.objectType = objectType;
            this.objectId = objectId;
            this.options = options;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            // The first match in export order wins, so a request with owner type "simulation"
            // matches a handler whose OwnerType is "Simulation".
            var handler = ExportSimObjectCmdHandlers.FirstOrDefault(a => a.OwnerType.Equals(this.ownerType, StringComparison.OrdinalIgnoreCase) && a.ObjectType.Equals(this.objectType, StringComparison.OrdinalIgnoreCase));
            if (handler == null)
            {
                response = null;
                throw new NotSupportedException("Unsupported export SimObject command");
            }

            response = handler.GetExportResponse(this.simulationManager, this.ownerName, this.ownerType, this.objectType, this.objectId, this.options);
        }
    }
}
