namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// Marks a message that the session service returns; a command's task yields one.
    /// </summary>
    public interface IResponse
    {
    }
}
