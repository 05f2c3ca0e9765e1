using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;


namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting of isGlobal for variables in Unit of Work dirty item loop.
    /// </summary>
    public class AttributeGlobalStrategy : IUnitOfWorkStrategy<ISimObject>
    {
        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            return false;
        }

        public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
        {
            if (simObject.TryGetChildByName(dirtyItemMsg.Name, out ISimObject child))
            {
                //call is global value to trigger GlobalVariables refresh
                bool isGlobal = dirtyItemMsg.Bools["IsGlobal"];
                if (child is ITrackable trackable)
                {
                    // Reading IsGlobal is done for its side effect of refreshing the global
                    // variables.
                    _ = trackable.IsGlobal;
                }

                child.Revision++;
                work.AddDirtyItem(child);
            }

            return false;
        }    
    }
}
