using System;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Tracks an entity's change (IConfig SetEntityData) for undo and redo (EntityUndoRedo).
    /// </summary>
    public interface IEntityUndoRedo
    {
        IDisposable TrackEntity(ISimulation simulation, Entity entity, IModelInstance modelInstance);
    }

    /// <summary>
    /// The state of an entity record (EntityRecord.State).
    /// </summary>
    public enum EntityState
    {
    }
}
