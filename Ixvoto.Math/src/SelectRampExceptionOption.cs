namespace Ixvoto.Math
{
    /// <summary>
    /// What SimSciMath.Select does when it is called: nothing more, throw
    /// SelectRampExceptionDuringRun on every call whose two branches differ (the solver's
    /// runtime ramp diagnostics), or throw SelectRampExceptionAfterRun (the check after a run).
    /// The solver names the same settings in more than one way.
    /// </summary>
    public enum SelectRampExceptionOption
    {
        None = 0,
        NoException = None,
        EveryCall,
        ThrowException = EveryCall,
        ExceptionAfterRunOnLargeChange = EveryCall,
        EndOfRun
    }
}
