using System;
using System.ComponentModel.Composition;
using Ixvoto.Math;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.Windows
{
    /// <summary>
    /// Gives the solution engine its linear solvers through MEF: the dense LAPACK solver when the
    /// Mkl linear algebra is asked for, the sparse CSparse solver otherwise; the thermo diagrams get
    /// the dense solver of the size they ask for.
    /// </summary>
    [Export(typeof(ILinearSolverFactory))]
    [Export(typeof(IThermoDiagramLinearSolverFactory))]
    public class LinearSolverFactory : IThermoDiagramLinearSolverFactory
    {
        public int Priority => 0;

        public ILinearSolver CreateLinearSolver(ISolverFactorySettings settings, IEquationSystem equationSystem, Lazy<SparseMatrix> sparseStructure)
        {
            if (settings.LinearAlgebraType == SparseLinearSolverOption.Mkl)
            {
                return new LAPackLinearSolver(equationSystem.Size, true);
            }

            return new CSparseLinearSolver(sparseStructure.Value);
        }

        public ILinearSolver CreateLinearSolver(int size)
        {
            return new LAPackLinearSolver(size, true);
        }
    }
}
