using System.Collections.Generic;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Solves the blocks of a model in order, each with its own solver. It lives beside ISolver,
    /// whose members it has.
    /// </summary>
    public interface ISystemSolver : ISolver
    {
        IModelBlockCollection SubBlocksToSolve { get; }

        IModelBlockCollection AllModels { get; }

        BlockId LastFailedBlockId { get; }

        ISolver GetSolver(int modelIndex);

        void SetProcessErrors(bool value);

        bool IsVariableFixedInThisContext(int variableGlobalIndex);

        /// <summary>
        /// Replaces the solvers of the blocks an incremental analysis changed, keeping the others.
        /// </summary>
        void UpdateSystemSolver(IAnalyzable fullFlattenedModel, IEnumerable<IModelBlock> incrementalBlocks);
    }
}
