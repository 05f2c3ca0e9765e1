/*
 * Contract for a handler that builds an export response for one simulation object. The object is
 * identified by owner name, owner type, object type and a long id, and OwnerType and ObjectType
 * are exposed next to the method.
 */
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Managers;
using JetBrains.Annotations;

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    public interface IExportSimObjectCmdHandler
    {
        string OwnerType { get; }
        string ObjectType { get; }

        /// <summary>
        /// options defaults to null, so callers may leave it out, while the manager and the three
        /// strings are annotated as required.
        /// </summary>
        IResponse GetExportResponse(
            [NotNull] ISimulationManager simulationManager,
            [NotNull] string ownerName, [NotNull] string ownerType, [NotNull] string objectType,
            long objectId, IReadOnlyDictionary<string, string> options = null
        );
    }
}
