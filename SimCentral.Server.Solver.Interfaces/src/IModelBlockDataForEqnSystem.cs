/*
 * The block data an equation system needs: equation, assigned, known and in-model variable index
 * lists, parent equation-set indexes, a solvability class and a settable BlockId.
 */
using System.Collections.Generic;
using Ixvoto.Math;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IModelBlockDataForEqnSystem
    {
        IReadOnlyList<int> Equations { get; }

        IReadOnlyList<int> AssignedVariables { get; }

        IReadOnlyList<int> KnownVariables { get; }

        IReadOnlyList<int> VariablesInModel { get; }

        IReadOnlyList<int> UniqueParentEquationSetIndexes { get; }

        SolvabilityClassification SolvabilityClassification { get; }

        BlockId BlockId { get; set; }
    }
}
