namespace Melnovo.Connect.Sdk.Pipe
{
    public class PipeServerOptions
    {
        /// <summary>
        /// When false, users logged on over the network are denied access to the pipe (Windows).
        /// </summary>
        public bool AllowNetworkUsers { get; set; }
    }
}
