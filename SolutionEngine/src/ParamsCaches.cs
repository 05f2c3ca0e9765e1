using System;
using System.Collections.Generic;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine
{
    /// <summary>
    /// What the residual pass needs of one native (formula) equation of a block, gathered once
    /// when the parallel strategy is made.
    /// </summary>
    public class NativeEquationParamsCache
    {
        public int EqnIndexForModelBlock { get; set; }

        public int GlobalEquationIndex { get; set; }

        public Func<double[], int[], double> ResidualFunc { get; set; }

        public List<Tuple<Func<double[], int[], double>, int, int>> ValidDestinations { get; set; }
    }

    /// <summary>
    /// What the residual pass needs of one equation of an external equation set in a block.
    /// </summary>
    public class ExternalEquationParamsCache
    {
        public int LocalEquationIndex { get; set; }

        public int GlobalEquationIndex { get; set; }

        public int ExternalEquationIndex { get; set; }

        public int IncidenceLength { get; set; }

        public IClosedFormSolvableEquationSet ParentEquationSet { get; set; }

        public int[] ExternalVariableIndex { get; set; }
    }
}
