namespace SimCentral.Client.DataServices.DataModel
{
    public enum CaseStudyRunState
    {
        /// <summary>
        /// Completed comes before the final outcome. Success or Stopped is set after convergence
        /// reports its result.
        /// </summary>
        NeverRun,
        Running,
        RunRequested,
        StopRequested,
        Completed,      //-- completed during run, stop request, or normally
        Success,        //-- after completed, convergence returned 'success'
        Stopped,        //-- after completed, convergence returned 'stopped' (might be due to terminate-by)
        FailedToRun,
        Run,
        Update,
        DeActivate,
        Edit,
        DynamicSimParamError,

        // The server's names for a run stopping and for its outcome.
        Stopping,
        RunAllConverged,
        RanSomeConverged,
        ParameterError,
        RuleError
    }
}
