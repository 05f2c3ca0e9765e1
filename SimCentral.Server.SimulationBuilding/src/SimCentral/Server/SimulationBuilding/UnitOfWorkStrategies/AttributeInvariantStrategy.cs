using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting of invariant flag for variables in Unit of Work dirty item loop.
    /// </summary>
    public class AttributeInvariantStrategy : IUnitOfWorkStrategy<ISimObject>
    {
        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            return false;
        }

        public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
        {
            if (simObject.TryGetChildByName(dirtyItemMsg.Name, out ISimObject child))
            {
                // Only a variable instance created from the edited object takes its own invariant
                // flag; other children fall through to the parameter path.
                if (child is IVariableInstance variableInstanceChild
                    && variableInstanceChild.SourceObjectId == dirtyItemMsg.ObjectId)
                {
                    //Setting on a instance is an override of the Declaration for this instance only
                    //last I checked (SIMCO-10639), only the IsInvariant attribute comes through to this 
                    //class for changes to existing variable PARAMETER invariant flags
                    variableInstanceChild.IsInvariant = dirtyItemMsg.Bools["IsInvariant"];
                    variableInstanceChild.UpdateRevision();
                }
                else
                {
                    //we don't need a special case for parameters because it has an 
                    //IsInvariant property that is set to override _invariantType
                    if (child is Parameter parameterChild)
                    {
                        // An unparsable or missing value leaves inType at its default, and that
                        // default is still assigned.
                        Enum.TryParse(dirtyItemMsg.Strings["InvariantType"], out InvariantType inType);
                        parameterChild.InvariantType = inType;
                        // Every connected parameter gets a revision bump so all linked copies are
                        // seen as changed; none are queued as dirty items.
                        foreach (Parameter item in parameterChild.GetSelfAndAllConnections())
                            item.Revision = item.Revision + 1;
                    }
                }
            }

            return false;
        }
    }
}
