namespace Melnovo.Connect.Sdk.Pipe
{
    /// <summary>
    /// One frame on the pipe. Content keeps its CLR type across the pipe; ClientId is the same for
    /// every message of one client, and a reply carries the RequestId of its request.
    /// </summary>
    public class PipeMessage
    {
        public object Content { get; set; }

        public string ClientId { get; set; }

        public string RequestId { get; set; }
    }
}
