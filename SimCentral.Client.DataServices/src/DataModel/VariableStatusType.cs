/*
 * Lists variable status levels; beyond VariableErrorType's three values, it adds ParserError and
 * StaleError.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public enum VariableStatusType
    {
        None,
        Warning,
        Error,
        ParserError,
        StaleError
    }
}
