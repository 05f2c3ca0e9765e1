using NewCode;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    public interface IAnalyzeAndSolvePipeline
    {
        /// <summary>
        /// Request to analyze and solve.
        /// </summary>
        /// <returns>A boolean indicating whether or not analyze and solve was reached.</returns>
        bool AnalyzeAndSolve(ISimulation simulation, AnalyzeAndSolveRequest request, IModelBase? model, AnalyzeAndSolveEventHandlerContext ctx);
    }
    
    /// <summary>
    /// Whether the request stops after analysis or goes on to solve.
    /// </summary>
    public enum AnalyzeAndSolveRequest 
    {
        AnalyzeOnly,
        AnalyzeThenSolve,
        Analyze = AnalyzeOnly,
        No = AnalyzeOnly,
        None = AnalyzeOnly,
        NoAnalyzeNoSolve = AnalyzeOnly,
        Solve = AnalyzeThenSolve,
        Yes = AnalyzeThenSolve,
        AnalyzeAndSolve = AnalyzeThenSolve
    }
}
