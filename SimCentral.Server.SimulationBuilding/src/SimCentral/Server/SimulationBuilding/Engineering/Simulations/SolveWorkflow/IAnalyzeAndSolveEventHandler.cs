using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    /// <summary>
    /// Handler for events triggered by the analyze and solve pipeline.
    /// </summary>
    public interface IAnalyzeAndSolveEventHandler
    {
        /// <summary>
        /// Called right before actually solving, after analysis is completed.
        /// </summary>
        void PrepareForSolving(ISimulation simulation, AnalyzeAndSolveEventHandlerContext ctx);

        /// <summary>
        /// Called after the entire analyze and solve process is completed but after simulation is returned to non-solving mode.
        /// </summary>
        void SolveDone(ISimulation simulation, AnalyzeAndSolveResult result, AnalyzeAndSolveEventHandlerContext ctx);
    }
}
