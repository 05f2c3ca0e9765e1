/*
 * Keeps per-iteration solver data in order, with indexing, Last, Add and ClearAll, plus solved and
 * closed-form flags. It answers convergence questions about the run: slow rate, infinite norms,
 * predicted failure and being stuck at bounds. Active bounds and name lookups are attached
 * separately through SetActiveBounds and AssignNames.
 */
using System;
using System.Collections.Generic;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IIterationHistoryCollection
    {
        int Iterations { get; }

        int TotalLineSearchCalls { get; }

        bool HasConvergenceProblems(double minimumConvergenceRate);

        bool Solved { get; set; }

        bool ClosedFormSolve { get; set; }

        IReadOnlyList<ISolverIterationData> IterationData { get; }

        string Summary(string title, BlockId blockId);

        string SummaryForDetInfo(string title, BlockId blockId);

        ISolverIterationData Last();

        void Add(ISolverIterationData iterData);

        void ClearAll();

        void SetActiveBounds(IBoundInfoCollection activeBounds);

        bool HasInfiniteNorms();

        ISolverIterationData this[int i] { get; }

        /// <summary>
        /// Takes delegates mapping an int index to a variable or equation name rather than a model
        /// object.
        /// </summary>
        void AssignNames(Func<int, string> getVariableName, Func<int, string> getEquationName);

        bool PredictWillFailFastConverge();

        /// <summary>
        /// Tracks if active bounds can't increment in the right direction to make the model converge
        /// </summary>
        bool IsStuckAtBounds(double tolerance, BlockId blockId, bool isDynamic);
    }
}
