/*
 * Extension tests on VariableStatus: Fixed and Parameter both count as specified by the first
 * test, while only Free satisfies the second.
 */
namespace SimCentral.Server.Solver.Interfaces
{
    public static class AnalyzableUtilities
    {
        public static bool IsFixedOrParameter(this VariableStatus variableStatus)
        {
            return variableStatus == VariableStatus.Fixed || variableStatus == VariableStatus.Parameter;
        }

        public static bool IsFree(this VariableStatus variableStatus)
        {
            return variableStatus == VariableStatus.Free;
        }
    }
}
