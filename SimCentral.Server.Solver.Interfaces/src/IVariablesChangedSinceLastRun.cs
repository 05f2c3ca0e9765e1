using System.Collections.Generic;

namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// The variables whose values or specs changed since the last run.
    /// </summary>
    public interface IVariablesChangedSinceLastRun
    {
        /// <summary>
        /// Set when the whole model must be solved again, not only the blocks that depend on the
        /// changed variables.
        /// </summary>
        bool NeedsFullSolve { get; set; }

        IList<(int, double)> ChangedValues { get; }

        bool IsHomotopyAllowed { get; }

        void Add(int flattenIndex, double originalValue);

        void Clear();
    }
}
