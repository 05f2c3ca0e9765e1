/*
 * Run states of a case study, where DeActivate and Update are aliases equal to Stopped and Run.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public enum CaseStudyRunState
    {
        NeverRun,
        Running,
        RunRequested,
        StopRequested,
        Completed,
        Success,
        Stopped,
        DeActivate = Stopped,
        FailedToRun,
        Run,
        Update = Run,
        Stopping,
        RunAllConverged,
        RanSomeConverged,
        ParameterError,
        RuleError
    }
}
