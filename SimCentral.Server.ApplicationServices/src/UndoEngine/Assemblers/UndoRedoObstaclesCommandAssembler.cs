/*
 * Snapshots graphical properties the same way as its base. Because the override does not call the
 * base, a missing Obstacle string defaults to "true" and none of the base's route, arrow or
 * reference defaults are added.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using System.Collections.Generic;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoObstaclesCommandAssembler : UndoRedoGraphicalPropertiesCommandAssembler
    {
        public UndoRedoObstaclesCommandAssembler(ISimObject parentObject, UnitOfWorkMsg uow)
            : base(parentObject, uow)
        {
            AssertUtilities.IsNotNull(uow);
        }

        protected override void AddGraphicalProperty(Dictionary<string, string> strings)
        {
            strings.TryAdd("Obstacle", "true" );
        }
    }
}
