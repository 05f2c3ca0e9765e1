/*
 * Applies an IsFavorite flag from a dirty item message to the named child of a sim object. It then
 * raises the child's revision and queues the child as dirty in the current work. It never requests
 * an analyze and solve.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting of isFavorite for variables And isFavoriteOverridden for parameters in Unit of Work dirty item loop.
    /// </summary>
    public class AttributeFavoriteStrategy : IUnitOfWorkStrategy<ISimObject>
    {
        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            return false;
        }

        public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
        {
            // When no child has the message's name, nothing is changed.
            if (simObject.TryGetChildByName(dirtyItemMsg.Name, out ISimObject child))
            {
                bool isFavorite = dirtyItemMsg.Bools["IsFavorite"];
                // For a variable instance, the flag is written to its declaration and a
                // favorite-change notification is raised.
                if (child is IVariableInstance variableChild)
                {
                    variableChild.Declaration.IsFavorite = isFavorite;
                    variableChild.NotifyFavoriteStateChanged();
                }
                else if (child is Parameter parameterChild)
                {
                    // A parameter whose favorite state is overridden keeps its value, but it is
                    // still revised and queued below.
                    if (!parameterChild.IsFavoriteOverridden)
                        parameterChild.IsFavorite = isFavorite;
                }
                
                child.Revision++;
                work.AddDirtyItem(child);
            }

            return false;
        }
    }
}
