using System;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility
{
    /// <summary>
    /// A MEF part that applies one payload type to a simulation.
    /// </summary>
    public interface IUOWPayloadRunner
    {
        Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, object payload, bool canTrackUndoRedo = false);
    }

    /// <summary>
    /// The export metadata of a payload runner: the payload type it runs.
    /// </summary>
    public interface IUOWPayloadRunnerMetadata
    {
        Type PayloadType { get; }
    }
}
