/*
 * Holds a case study's run state, an error message and a flag for whether the error came from the
 * solver, all set once in the constructor and read-only after that.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    public class CaseStudyInternalState
    {
        public CaseStudyInternalState (CaseStudyRunState runState, string runErrorMessage, bool isSolverError = false)
        {
            RunState = runState;
            RunErrorMessage = runErrorMessage;
            IsSolverError = isSolverError;
        }

        public CaseStudyRunState RunState { get; }
        public string RunErrorMessage { get; }
        public bool IsSolverError { get; }
    }
}
