/*
 * Carries full-solve and abort flags that event handlers set and later steps read during one
 * analyze-and-solve run.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    public class AnalyzeAndSolveEventHandlerContext
    {
        public void RequestFullSolve()
        {
            this.IsFullSolveRequired = true;
        }

        public bool IsFullSolveRequired { get; private set; }

        public bool AnalyzeAndSolveAborted { get; set; }
    }
}
