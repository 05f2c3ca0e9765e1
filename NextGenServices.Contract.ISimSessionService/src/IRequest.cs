namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// Marks a message that a client sends to the session service.
    /// </summary>
    public interface IRequest
    {
    }
}
