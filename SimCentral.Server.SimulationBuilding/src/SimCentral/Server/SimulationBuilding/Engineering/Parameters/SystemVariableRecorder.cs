/*
 * Extension methods on totalized variables. Recording only reads the declaration's
 * TotalizedVariable and stores nothing, and the recorded check always returns false.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    internal static class SystemVariableRecorder
    {
        internal static void RecordTotalizedVariable(this IVariableInstance variable, bool add = true)
        {
            _ = variable.Declaration.TotalizedVariable;
        }

        internal static bool IsTotalizedVariableRecorded(this IVariableInstance variable)
        {
            return false;
        }
    }
}
