/*
 * Lists variable error levels: None (zero, the default), Warning and Error.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public enum VariableErrorType
    {
        None,
        Warning,
        Error
    }
}
