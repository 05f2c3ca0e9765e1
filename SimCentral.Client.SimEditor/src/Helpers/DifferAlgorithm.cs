namespace SimCentral.Client.SimEditor.Helpers
{
    /// <summary>
    /// Represents the supported implementation for diffing automatic routing connectors
    /// </summary>
    public enum DifferAlgorithm
    {
        /// <summary>
        /// Performs local diffing of current and new connector points. Doesn't involved any server communications.
        /// </summary>
        Canvas,

        /// <summary>
        /// Performs a diffing of current and new connector points using the server. Requires an online or connected session
        /// to the server.
        /// </summary>
        Server
    }
}
