namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// Export Errors
    /// </summary>
    public enum ExportError
    {
        /// <summary>
        /// No error.
        /// </summary>
        None,

        /// <summary>
        /// Export simulation is too large.
        /// </summary>
        TooLarge,
        ExportFailedLargeSimulation = TooLarge,
        Size = TooLarge,

        /// <summary>
        /// The test API's name (049) for <see cref="None"/>.
        /// </summary>
        NONE = None,

        OutOfMemoryWhileExporting = TooLarge,
    }
}
