using System;
using System.Collections.Generic;
using Ixvoto.WWTG.Objects;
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
    
        /// <summary>
        /// A variable whose solved values and status go back to the given variable data.
        /// </summary>
        public ISolnVariable GetSolnVariable(string name, double value, double minValue, double maxValue, ISolnVariableData solnVarData)
        {
            return new SolnVariable(name, value, minValue, maxValue, solnVarData);
        }

        public ISolnEquation GetSolnEquation(string prefix, string name, string formula, bool preservedCase)
        {
            return new SolnEquation(prefix, name, formula, preservedCase);
        }

        public ISolnEquation GetSolnEquation(string prefix, string name, ISolnEquation solnEquation)
        {
            return new SolnEquation(prefix, name, solnEquation);
        }

        public ISolnEquation SolnEquationFactory(string prefix, string name, ISolnEquation baseEquation, string indexName, Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            return SolnEquation.SolnEquationFactory(prefix, name, baseEquation, indexName, iteratorVarNames);
        }

        public (SolnEquation modifedSolnEquation, bool modified) SolnEquationFactory(string prefix, string name, ISolnEquation baseEquation, Dictionary<string, IVariableInfo> varData, string indexName, int equationExpansionType, Dictionary<string, List<string>> containerElementsIndexNames, Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            return SolnEquation.SolnEquationFactory(prefix, name, baseEquation, varData, indexName, equationExpansionType, containerElementsIndexNames, iteratorVarNames);
        }

        /// <summary>
        /// The base equation with its totalized variables summed over their sources.
        /// </summary>
        public ISolnEquation SolnEquationFactory(string prefix, ISolnEquation baseEquation, IDictionary<string, IList<string>> totalizedVarNames)
        {
            return SolnEquation.MakeTotalizedSolnEqn(prefix, baseEquation, totalizedVarNames);
        }

        public string EquationFormula(string prefix, ISolnEquation baseEquation, Dictionary<string, IVariableInfo> varData, string indexName, int equationExpansionType, Dictionary<string, List<string>> containerElementsIndexNames)
        {
            return SolnEquation.EquationFormula(prefix, baseEquation, varData, indexName, equationExpansionType, containerElementsIndexNames);
        }
    }
}
