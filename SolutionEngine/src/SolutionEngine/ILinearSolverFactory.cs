using System;
using Ixvoto.Math;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// A plug-in, exported through MEF, that makes linear solvers. SolverFactory asks the factories
    /// in ascending Priority and takes the first linear solver that one returns; null means the
    /// factory does not take this system.
    /// </summary>
    public interface ILinearSolverFactory
    {
        int Priority { get; }

        ILinearSolver CreateLinearSolver(ISolverFactorySettings settings, IEquationSystem equationSystem, Lazy<SparseMatrix> sparseStructure);
    }

    /// <summary>
    /// The linear solver factory that the thermo diagrams use: a dense solver of a given size.
    /// </summary>
    public interface IThermoDiagramLinearSolverFactory : ILinearSolverFactory
    {
        ILinearSolver CreateLinearSolver(int size);
    }
}
