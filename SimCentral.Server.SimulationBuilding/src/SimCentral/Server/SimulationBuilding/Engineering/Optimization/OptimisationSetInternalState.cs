/*
 * Holds a read-only snapshot of an optimization set run: its run state, an error message, and
 * whether the error came from the solver, all fixed when the object is constructed.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Optimization
{
  using SimCentral.Server.SimulationBuilding.Interfaces;

  public class OptimisationSetInternalState
  {
    public OptimisationSetInternalState(OptimizationSetRunState runState, string runErrorMessage, bool isSolverError)
    {
      this.RunState = runState;
      this.RunErrorMessage = runErrorMessage;
      this.IsSolverError = isSolverError;
    }

    public OptimizationSetRunState RunState { get; }

    public string RunErrorMessage { get; }

    public bool IsSolverError { get; }
  }
}
