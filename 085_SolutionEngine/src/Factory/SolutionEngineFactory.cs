using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SolutionEngine.Factory
{
    /// <summary>
    /// Makes the solver's variables and equation sets for the models that hand their values and
    /// equations to the solution engine (the library's variables and parameters).
    /// </summary>
    public class SolutionEngineFactory : ISolutionEngineFactory
    {
        public static SolutionEngineFactory Instance { get; } = new SolutionEngineFactory();

        public ISolnVariable GetSolnVariable(string name, double value)
        {
            return new SolnVariable(name, value);
        }

        /// <summary>
        /// A variable holding a text value (an enumeration parameter's choice).
        /// </summary>
        public ISolnVariable GetSolnVariable(string name, string value)
        {
            return new SolnVariable(name, value);
        }

        public ISolnVariable GetSolnVariable(string name, double value, double minValue, double maxValue)
        {
            return new SolnVariable(name, value, minValue, maxValue);
        }

        /// <summary>
        /// Analyses the flattened equation system into its blocks (over-, under-specified and solvable);
        /// an optimisation run also needs the full square block.
        /// </summary>
        public IAnalyzer GetAnalyzer(IAnalyzable analyzable, bool calculateFullSquareBlock)
        {
            return new EquationAnalyzer(analyzable, calculateFullSquareBlock);
        }

        public ISolnEquations GetSolnEquations()
        {
            return new SolnEquations();
        }
    }
}
