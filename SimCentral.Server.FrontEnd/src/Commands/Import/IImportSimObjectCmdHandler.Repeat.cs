/*
 * Contract for a handler that reads a Stream into an import response for one simulation object,
 * given the simulation manager, owner name and type, object type and id.
 */
using System.IO;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Managers;
using JetBrains.Annotations;

namespace SimCentral.Server.FrontEnd.Commands.Import
{
    public interface IImportSimObjectCmdHandler
    {
        string OwnerType { get; }
        string ObjectType { get; }

        /// <summary>
        /// Unlike the string arguments, stream carries no NotNull annotation.
        /// </summary>
        IResponse GetImportResponse(
            [NotNull] ISimulationManager simulationManager,
            [NotNull] string ownerName, [NotNull] string ownerType, [NotNull] string objectType,
            long objectId, Stream stream
        );
    }
}
