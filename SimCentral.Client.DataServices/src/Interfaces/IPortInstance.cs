namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The IPortInstance interface.
    /// </summary>
    public interface IPortInstance : IPortGraphicalObject
    {
        /// <summary>
        /// Gets or sets the ConnectionCount.
        /// </summary>
        int ConnectionCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMultiPort.
        /// </summary>
        bool IsMultiPort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsPortElement.
        /// </summary>
        bool IsPortElement { get; set; }

        /// <summary>
        /// Gets or sets the Direction.
        /// </summary>
        string Direction { get; set; }

        /// <summary>
        /// Gets or sets the Orientation.
        /// </summary>
        string Orientation { get; set; }

        /// <summary>
        /// Called when the associated <see cref="PortInstance"/> instance was cleaned up.
        /// </summary>
        void OnCleanupCalled();
    }
}
