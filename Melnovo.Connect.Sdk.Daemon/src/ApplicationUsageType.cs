namespace Melnovo.Connect.Sdk.Daemon
{
    /// <summary>
    /// The type of application being authenticated.
    /// </summary>
    public enum ApplicationUsageType
    {
        /// <summary>
        /// The application is running locally on a user machine with a browser session.
        /// </summary>
        InteractiveLocal,
        /// <summary>
        /// The application is running on a virtual or remote machine with a browser session.
        /// </summary>
        InteractiveMachine,
        /// <summary>
        /// The application is running on a virtual or remote machine with only access to a refresh token.
        /// </summary>
        NonInteractive
    }
}
