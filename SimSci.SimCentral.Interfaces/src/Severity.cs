namespace SimSci.SimCentral.Interfaces
{
    /// <summary>
    /// Result of a call through the external equation-set contract. The plug-ins name "no error" in
    /// several ways; all of them are 0, the value a native plug-in returns for success.
    /// </summary>
    public enum Severity
    {
        None = 0,
        Ok = None,
        OK = None,
        Okay = None,
        Success = None,
        Warning = 1,
        Error = 2,
        Fatal = Error,
        Failure = Error,
        ResultInvalid = 3,
    }
}
