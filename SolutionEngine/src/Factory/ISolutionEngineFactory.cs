using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.Factory
{
    /// <summary>
    /// Makes the solver's variables and equations for the simulation's variable and equation data
    /// (SolutionEngineFactory.Instance, or one a test hands in).
    /// </summary>
    public interface ISolutionEngineFactory
    {
        ISolnVariable GetSolnVariable(string name, double value, double minValue, double maxValue, ISolnVariableData solnVarData);

        ISolnEquation GetSolnEquation(string prefix, string name, string formula, bool preservedCase);

        ISolnEquation GetSolnEquation(string prefix, string name, ISolnEquation solnEquation);
    }
}
