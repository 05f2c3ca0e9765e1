using System.Collections.Generic;
using Ixvoto.Math;

namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// The objective and variables of an optimization.
    /// </summary>
    public interface IOptimizationSetData
    {
        /// <summary>
        /// Flat index of the objective variable; -1 when it could not be mapped.
        /// </summary>
        int ObjectiveFunctionId { get; }

        ObjectiveFunctionGoal ObjectiveGoal { get; }

        IReadOnlyList<VariableOptimizationData> VariablesData { get; }
    }
}
