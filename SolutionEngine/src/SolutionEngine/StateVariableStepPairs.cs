using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// The state variables of a dynamic run paired with the variables that hold their values at
    /// the previous time step: names (keyed in invariant lower case) and, once flattened, the
    /// flat index of each previous-step variable.
    /// </summary>
    public class StateVariableStepPairs
    {
        /// <summary>
        /// What GetPreviousStateVariableIndex returns for a name that is not a previous-step
        /// variable.
        /// </summary>
        public const int NonStateVariableIndex = -1;

        public Dictionary<string, string> StateVariableAndPreviousPair { get; } = new Dictionary<string, string>();

        public Dictionary<string, int> PreviousStateVariableIndexPair { get; } = new Dictionary<string, int>();

        /// <summary>
        /// The state variable names added since the last flatten, as they were given.
        /// </summary>
        public List<string> StateVariablesCache { get; } = new List<string>();

        public void AddStateAndPreviousStateVariablePair(string stateVariableName, string previousVariableName)
        {
            StateVariableAndPreviousPair[stateVariableName.ToLower(CultureInfo.InvariantCulture)] = previousVariableName;
        }

        public void AddPreviousStateVariableIndex(string previousVariableName, int index)
        {
            PreviousStateVariableIndexPair[previousVariableName] = index;
        }

        public int GetPreviousStateVariableIndex(string previousVariableName)
        {
            return PreviousStateVariableIndexPair.TryGetValue(previousVariableName, out int index) ? index : NonStateVariableIndex;
        }

        public string GetPreviousVariableNameFromIndex(int index)
        {
            return PreviousStateVariableIndexPair.Where(p => p.Value == index).Select(p => p.Key).FirstOrDefault();
        }

        public void Clear()
        {
            StateVariableAndPreviousPair.Clear();
            PreviousStateVariableIndexPair.Clear();
            StateVariablesCache.Clear();
        }
    }
}
