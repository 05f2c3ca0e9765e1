using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;


namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting of sequence number for variables in Unit of Work dirty item loop.
    /// </summary>
    public class AttributeSequenceStrategy : IUnitOfWorkStrategy<ISimObject>
    {
        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            return false;
        }

        public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
        {
            if (simObject.TryGetChildByName(dirtyItemMsg.Name, out ISimObject child))
            {
                // Throws if the message carries no SequenceId entry.
                child.SequenceId = dirtyItemMsg.Ints["SequenceId"];

                child.Revision++;
                work.AddDirtyItem(child);
            }

            return false;
        }
    }
}
