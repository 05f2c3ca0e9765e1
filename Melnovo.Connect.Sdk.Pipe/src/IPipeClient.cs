namespace Melnovo.Connect.Sdk.Pipe
{
    /// <summary>
    /// Client end of a named pipe: each Send writes one request and blocks until its reply is read.
    /// </summary>
    public interface IPipeClient
    {
        string PipeName { get; }

        /// <summary>
        /// Connects if not yet connected; false when no server answered within the timeout.
        /// </summary>
        bool WaitForConnection(int timeout);

        /// <summary>
        /// Sends the request and returns the reply as T. A reply of another type is converted
        /// member by member; an exception sent back by the server is thrown.
        /// </summary>
        T Send<T>(object request);
    }
}
