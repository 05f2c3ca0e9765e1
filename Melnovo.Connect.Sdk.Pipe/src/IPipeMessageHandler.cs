namespace Melnovo.Connect.Sdk.Pipe
{
    /// <summary>
    /// Returns the reply to a message, or null when the message is not one this handler takes, so
    /// that the server can offer it to the next handler.
    /// </summary>
    public interface IPipeMessageHandler
    {
        object HandleMessage(PipeMessage message);
    }
}
