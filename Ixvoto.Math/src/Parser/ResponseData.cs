/*
 * Holder for one compiled formula: the expression mapping a double array to a bool, plus the
 * variable name sets and index maps collected while parsing.
 */
using System.Collections.Generic;

namespace Ixvoto.Math.Parser
{
    public class ResponseData
    {
        public System.Linq.Expressions.Expression<System.Func<double[], bool>> Expression;
        public Dictionary<int, string> VariableMaps;
        public HashSet<string> VariableNames;
        public HashSet<string> DerVariableNames;
        public HashSet<string> TearVariableNames;
        public HashSet<string> NonTornVariableNames;
        public Dictionary<int, string> HorizontalVarNamesMap;
        public Dictionary<string, (string, bool)> SetVariablesMap;
        public SetInfo SetInfo;
        public HashSet<string> TotalizedVariableNames;
    }
}
