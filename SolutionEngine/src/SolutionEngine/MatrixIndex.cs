using System.Collections.Generic;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Used by the classes dealing with singular matrices, to identify the variables and equations that have an
    /// absence of information ie they still need more equations specifying or they are part of a group of entities with a rank issue.
    /// </summary>
    public class MatrixIndex
    {
        /// <summary>
        /// Both lists are stored by reference without copying. The constructor takes equations
        /// first, then variables.
        /// </summary>
        public MatrixIndex(IList<int> equations, IList<int> variables)
        {
            VariableIndices = variables;
            EquationIndices = equations;
        }

        public IList<int> EquationIndices { get; }

        public IList<int> VariableIndices { get; }
    }
}
