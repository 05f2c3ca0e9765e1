/*
 * Records an entity change for undo. A subclass builds the unit-of-work message, and TrackEntity
 * stamps it with the entity's client id and hands it to the simulation's undo service. The
 * returned disposable closes the change: disposing a Tracker notifies clients and commits the
 * tracked changes, so the caller's using block marks where the change ends.
 */
namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    using System.Linq;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    using Ixvoto.Utilities;

    using JetBrains.Annotations;

    public abstract class EntityUndoRedo : IEntityUndoRedo
    {
        #region Public Methods
        [MustUseReturnValue, CanBeNull]
        public System.IDisposable TrackEntity(ISimulation simulation, Entity entity, IModelInstance modelInstance)
        {
            var work = CreateUndoRedoUoW(simulation, entity, modelInstance);
            if (work != null)
            {
                // The ClientID property is matched by name ignoring case; when it is absent the
                // user name stays null.
                var clientId = entity.Properties.FirstOrDefault(
                    b => b.Name != null &&
                    "ClientID".Equals(b.Name, System.StringComparison.OrdinalIgnoreCase));
                work.UserName = clientId?.Value.GetString();
                simulation.UndoRedoService.TrackModel(work, modelInstance);

                // Without dirty items, or when the subclass returns no message, a do-nothing
                // disposable is returned, so disposing it neither notifies clients nor commits.
                if (work.DirtyItems != null)
                {
                    return new Tracker(simulation, work);
                }
            }

            return DisposeNothing.DoNothingOnDispose;
        }
        #endregion Public Methods

        #region Abstract Methods
        [CanBeNull, MustUseReturnValue]
        protected abstract UnitOfWorkMsg CreateUndoRedoUoW(ISimulation simulation, Entity entity, IModelInstance modelInstance);
        #endregion Abstract Methods

        #region Private Types

        internal sealed class Tracker : System.IDisposable
        {
            public Tracker(ISimulation simulation, UnitOfWorkMsg work)
            {
                this.simulation = simulation;
                this.work = work;
            }

            public void Dispose()
            {
                // Dirty items are checked again at dispose time; clients are notified before the
                // tracked changes are committed.
                if (work?.DirtyItems != null)
                {
                    simulation.SimManager.Communication.NotifyClients(simulation, work);
                    simulation.UndoRedoService.CommitTrackChanges();
                }
            }

            readonly ISimulation simulation;
            readonly UnitOfWorkMsg work;
        }
        #endregion Private Types
    }
}
