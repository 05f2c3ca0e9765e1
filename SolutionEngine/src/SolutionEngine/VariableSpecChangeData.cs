using SolutionEngine.SolutionEngine;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Helper class to save previous state in case of rapid changes.
    /// </summary>
    public class VariableSpecChangeData
    {
        /// <summary>
        /// Total calls to save spec change data.
        /// </summary>
        public static int SaveSpecChangeDataTotalCalls { get; set; }

        /// <summary>
        /// Every construction bumps a shared static counter. The counter is not synchronized, so
        /// counts from concurrent constructions may be lost.
        /// </summary>
        public VariableSpecChangeData(string varName, int dof, bool isSolved, int squareBlocksCount)
        {
            ++SaveSpecChangeDataTotalCalls;
            SquareBlocksCount = squareBlocksCount;
            DegreesOfFreedom = dof;
            IsSolved = isSolved;
            VariableName = varName;
        }

        /// <summary>
        /// The variable name.
        /// </summary>
        public string VariableName { get; }

        /// <summary>
        /// The degrees of freedom.
        /// </summary>
        public int DegreesOfFreedom;

        /// <summary>
        /// The square blocks count.
        /// </summary>
        public int SquareBlocksCount { get; }

        /// <summary>
        /// Is the variable solved for all modules.
        /// </summary>
        public bool IsSolved;
    }
}
