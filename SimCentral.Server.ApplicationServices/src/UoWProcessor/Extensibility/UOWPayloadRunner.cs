/*
 * Base adapter for unit-of-work runners. The untyped payload is cast to T, and the typed
 * ProcessUnitOfWork implemented by a subclass runs inside a diagnostic timing block named after T.
 */
using Ixvoto.Utilities.Logging;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Logging.Measure;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility
{
    public abstract class UOWPayloadRunner<T> : IUOWPayloadRunner
        where T : IBaseSimulationData
    {
        public Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, object payload, bool canTrackUndoRedo = false)
        {
            // The timing block closes when the Task is returned, which can be before the Task
            // finishes.
            using (LogUtilities.DiagTimeReport.Measure.Block(typeof(T).Name, nameof(ProcessUnitOfWork)))
            {
                // A payload that is not a T fails this cast with InvalidCastException.
                return ProcessUnitOfWork(work, sessionId, simulationManager, (T)payload, canTrackUndoRedo);
            }
        }

        protected abstract Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, T payload, bool canTrackUndoRedo = false);
    }
}
