using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;


namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle changes of the group of variables and parameters in Unit of Work dirty item loop.
    /// </summary>
    public class AttributeGroupStrategy : IUnitOfWorkStrategy<ISimObject>
    {
        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            return false;
        }

        public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
        {
            if (simObject.TryGetChildByName(dirtyItemMsg.Name, out ISimObject child))
            {
                // No value is copied; the revision bump and dirty queueing alone make the new
                // group take effect.
                work.AddDirtyItem(child);
                child.Revision++;
            }

            return false;
        }
    }
}
